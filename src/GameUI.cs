using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The race HUD, present only during a race: the run's time and trick counters.
/// </summary>
public class GameUI : MonoBehaviour
{
    public static GameUI instance;

    public Text totalTime;
    public float totalFlyTime;
    public float totalDriftDis;
    public int perfectDrift;
    public int perfectNitroCount;
    public int cityBreakCount;
    public int safeDriveCount;
    public int brushPastCount;
    public int reduceMaintainNum;

    private void Awake()
    {
        instance = this;
    }
}
