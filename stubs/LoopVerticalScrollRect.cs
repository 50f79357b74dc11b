// Stand-in for the looping scroll list plug-in: its cells are its child objects, and RefreshCells
// shows cell i for each index below totalCount and hides the rest.
namespace UnityEngine.UI;

public class LoopVerticalScrollRect : MonoBehaviour
{
    public int totalCount;

    public void RefreshCells()
    {
        for (int i = 0; i < transform.childCount; ++i)
        {
            GameObject cell = transform.GetChild(i).gameObject;
            cell.SetActive(i < totalCount);
            if (i < totalCount)
            {
                cell.SendMessage("ScrollCellIndex", i);
            }
        }
    }
}
