// Stand-in for TextMesh Pro's text components (TMPro): TMP_Text, TextMeshProUGUI, TextMeshPro, TextAlignmentOptions.
// They keep their text and settings; nothing is drawn. Sizes are measured with a plain model: every character
// (rich-text tags left out) is half the font size wide, a line is 1.2 font sizes tall, and with word wrapping on,
// words wrap at the RectTransform's width less the margins.
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public enum TextAlignmentOptions { TopLeft = 257, Center = 514 }

    public abstract class TMP_Text : MaskableGraphic, ILayoutElement
    {
        const float CharWidth = 0.5f, LineHeight = 1.2f;
        static readonly Regex Tags = new Regex("<[^<>]*>");

        string m_Text = "";

        public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
        public void SetText(string sourceText) { text = sourceText; }

        public TMP_FontAsset font { get; set; }
        public float fontSize { get; set; } = 36f;
        public TextAlignmentOptions alignment { get; set; } = TextAlignmentOptions.TopLeft;
        public bool enableWordWrapping { get; set; } = true;
        // Left, top, right, bottom.
        public Vector4 margin { get; set; }

        public float alpha
        {
            get { return color.a; }
            set { Color c = color; c.a = value; color = c; }
        }

        // The face colour is kept apart from the vertex colour, as in TMP (white by default).
        public Color32 faceColor { get; set; } = new Color32(255, 255, 255, 255);

        // Nothing is drawn, so there is no mesh to rebuild; sizes are always measured from the current text.
        public void ForceMeshUpdate() { }

        public float preferredWidth => Measure(float.PositiveInfinity).x;
        public float preferredHeight => Measure(WrapWidth()).y;
        public Vector2 GetPreferredValues() => new Vector2(preferredWidth, preferredHeight);
        public Vector2 GetRenderedValues() => Measure(WrapWidth());

        float ILayoutElement.minWidth => 0f;
        float ILayoutElement.flexibleWidth => -1f;
        float ILayoutElement.minHeight => 0f;
        float ILayoutElement.flexibleHeight => -1f;

        float WrapWidth()
        {
            if (!enableWordWrapping || rectTransform == null) return float.PositiveInfinity;
            return Mathf.Max(0f, rectTransform.rect.width - margin.x - margin.z);
        }

        // Width of the longest line and height of all lines, for text wrapped at maxWidth.
        Vector2 Measure(float maxWidth)
        {
            string plain = Tags.Replace(m_Text, "");
            if (plain.Length == 0) return Vector2.zero;
            float charWidth = fontSize * CharWidth;
            int maxChars = float.IsPositiveInfinity(maxWidth) ? int.MaxValue : Mathf.Max(1, Mathf.FloorToInt(maxWidth / charWidth));
            int lines = 0, widest = 0;
            foreach (string paragraph in plain.Split('\n'))
            {
                foreach (int length in Wrap(paragraph, maxChars))
                {
                    lines++;
                    if (length > widest) widest = length;
                }
            }
            return new Vector2(widest * charWidth, lines * fontSize * LineHeight);
        }

        // Line lengths of one paragraph, breaking at spaces (or inside a word longer than a line).
        static IEnumerable<int> Wrap(string paragraph, int maxChars)
        {
            int line = 0;
            foreach (string word in paragraph.Split(' '))
            {
                int w = word.Length;
                if (line > 0 && line + 1 + w > maxChars) { yield return line; line = 0; }
                else if (line > 0) line++;
                while (w > maxChars) { yield return maxChars; w -= maxChars; }
                line += w;
            }
            yield return line;
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TextMeshPro : TMP_Text
    {
    }
}
