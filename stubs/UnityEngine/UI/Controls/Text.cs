// Stand-in for the Unity engine: UnityEngine.UI.Text, holds its text and settings; sizes are estimates.
namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        public virtual string text { get; set; } = "";

        public Font font { get; set; }

        public int fontSize { get; set; } = 14;

        public TextAnchor alignment { get; set; }

        public bool resizeTextForBestFit { get; set; }

        public HorizontalWrapMode horizontalOverflow { get; set; }

        public VerticalWrapMode verticalOverflow { get; set; }

        // Plain estimate: each character is half the font size wide.
        public float preferredWidth
        {
            get
            {
                int longest = 0;
                foreach (string line in Lines())
                {
                    longest = Mathf.Max(longest, line.Length);
                }
                return longest * fontSize * 0.5f;
            }
        }

        // Plain estimate: one font size per line, wrapping at the rect's width when wrap is on.
        public float preferredHeight
        {
            get
            {
                float width = rectTransform != null ? rectTransform.rect.width : 0f;
                int lines = 0;
                foreach (string line in Lines())
                {
                    float lineWidth = line.Length * fontSize * 0.5f;
                    bool wraps = horizontalOverflow == HorizontalWrapMode.Wrap && width > 0f;
                    lines += wraps ? Mathf.Max(1, Mathf.CeilToInt(lineWidth / width)) : 1;
                }
                return lines * fontSize;
            }
        }

        private string[] Lines()
        {
            return (text ?? "").Split('\n');
        }
    }
}
