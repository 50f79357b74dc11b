using UnityEngine;

/// <summary>
/// A cell of a looping scroll list; the list calls ScrollCellIndex with the cell's index.
/// </summary>
public class ScrollCellCallBack : MonoBehaviour
{
    public virtual void ScrollCellIndex(int idx)
    {
        gameObject.SetActive(true);
    }
}
