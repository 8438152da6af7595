// Stand-in for the engine's UI components (UnityEngine.UI): an image's colour and a clickable button.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        public Color color = new Color(1f, 1f, 1f);
    }

    public class Button : MonoBehaviour
    {
        public UnityEvent onClick = new UnityEvent();
    }
}
