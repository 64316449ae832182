// Stand-in for Unity's UI components (UnityEngine.UI): plain holders of what the scripts set and read.
namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text = "";
    }

    public class Image : MonoBehaviour
    {
        public Sprite sprite;
    }

    public class InputField : MonoBehaviour
    {
        public string text = "";
    }

    public class Toggle : MonoBehaviour
    {
        public bool isOn;
    }

    public class ToggleGroup : MonoBehaviour
    {
        public bool allowSwitchOff;
    }
}
