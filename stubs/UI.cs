// Plain stand-in for Unity's UI Image (UnityEngine.UI) and TextMeshPro's text and dropdown (TMPro):
// the values src/ sets and reads, with nothing drawn.
using UnityEngine;

namespace UnityEngine.UI
{
    public class Image : Component
    {
        public Color color = new Color(1, 1, 1, 1);
    }
}

namespace TMPro
{
    public class TMP_Text : Component
    {
        public string text = "";
        public float alpha = 1f;
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TMP_Dropdown : Component
    {
        public int value;
    }
}
