// Stand-in for the Unity engine's UI components: the values they hold, nothing drawn.
namespace UnityEngine.UI;

public class Text : MonoBehaviour
{
    public string text;
}

public class Toggle : MonoBehaviour
{
    public bool isOn;
}

public class Image : MonoBehaviour
{
    public Sprite sprite;
}
