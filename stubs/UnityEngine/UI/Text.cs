// Stand-in for UnityEngine.UI.Text: holds the text; preferred sizes are estimated from length and font size.
using System.Text.RegularExpressions;

namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        static readonly Regex s_RichTextTags = new Regex("</?(b|i|size|color|material|quad)(=[^>]*)?>");

        string m_Text = string.Empty;

        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = value ?? string.Empty; }
        }

        public Font font { get; set; }

        public int fontSize { get; set; } = 14;

        public TextAnchor alignment { get; set; } = TextAnchor.UpperLeft;

        // An average glyph is taken as half the font size wide, a line as 1.15 of it high.
        float CharWidth => fontSize * 0.5f;

        float LineHeight => fontSize * 1.15f;

        string[] Lines => s_RichTextTags.Replace(m_Text, string.Empty).Split('\n');

        public virtual float preferredWidth
        {
            get
            {
                int longest = 0;
                foreach (string line in Lines)
                {
                    longest = Mathf.Max(longest, line.Length);
                }
                return longest * CharWidth;
            }
        }

        // Lines wrap at the rect's width.
        public virtual float preferredHeight
        {
            get
            {
                if (m_Text.Length == 0)
                {
                    return 0f;
                }
                float width = rectTransform != null ? rectTransform.sizeDelta.x : 0f;
                int lines = 0;
                foreach (string line in Lines)
                {
                    float lineWidth = line.Length * CharWidth;
                    lines += width > 0f && lineWidth > width ? Mathf.CeilToInt(lineWidth / width) : 1;
                }
                return lines * LineHeight;
            }
        }
    }
}
