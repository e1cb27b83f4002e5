// Stand-in for TextMesh Pro (namespace TMPro): the text components TextMeshPro (world space) and
// TextMeshProUGUI (canvas) with their text, color and measured bounds. Nothing is drawn.
using UnityEngine;

namespace TMPro
{
    public class TMP_Text : MonoBehaviour
    {
        public string text = "";
        public Color color = Color.white;
        public float fontSize = 36f;

        // World units per font-size unit: a canvas text measures in pixels, a world-space text in tenths.
        protected virtual float Units { get { return 1f; } }

        // Single line, left aligned at the pivot: each character is about half the font size wide.
        public Bounds bounds
        {
            get
            {
                int n = text == null ? 0 : text.Length;
                if (n == 0) return new Bounds(Vector3.zero, Vector3.zero);
                float width = n * fontSize * 0.5f * Units;
                return new Bounds(new Vector3(width / 2f, 0f, 0f), new Vector3(width, fontSize * Units, 0f));
            }
        }
    }

    public class TextMeshPro : TMP_Text
    {
        protected override float Units { get { return 0.1f; } }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}
