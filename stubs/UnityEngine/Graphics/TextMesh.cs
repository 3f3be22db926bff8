// Stand-in for the Unity engine: UnityEngine.TextMesh, a world-space text holding its settings.
namespace UnityEngine
{
    public enum TextAlignment
    {
        Left = 0,
        Center = 1,
        Right = 2
    }

    public class TextMesh : Component
    {
        public string text { get; set; } = string.Empty;

        public Color color { get; set; } = Color.white;

        public int fontSize { get; set; }

        public float characterSize { get; set; } = 1f;

        public TextAlignment alignment { get; set; }

        public TextAnchor anchor { get; set; }
    }
}
