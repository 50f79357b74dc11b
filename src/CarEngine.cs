using UnityEngine;

public class CarEngine : MonoBehaviour
{
    public float totalRunTime;
    /// <summary>
    /// The car's finishing place, 1 for first.
    /// </summary>
    public int rankIdx;
}
