// Stand-in for TextMeshPro (TMPro): text components that hold their text and colour; nothing is drawn.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Text : Graphic
    {
        public string text = "";
    }

    public class TextMeshPro : TMP_Text { }

    public class TMP_InputField : Behaviour
    {
        public string text = "";
    }
}
