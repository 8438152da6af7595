// Stand-in for TextMeshPro (TMPro): a text with its colour, and an input field that reports the end of an edit.
using UnityEngine;
using UnityEngine.Events;

namespace TMPro
{
    public class TMP_Text : MonoBehaviour
    {
        public string text = "";
        public Color color = new Color(1f, 1f, 1f);
    }

    public class TMP_InputField : MonoBehaviour
    {
        public string text = "";
        public UnityEvent<string> onEndEdit = new UnityEvent<string>();
    }
}
