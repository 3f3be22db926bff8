// Stand-in for the Unity engine: UnityEngine.UI.ColorBlock, the tints of a Selectable.
namespace UnityEngine.UI
{
    public struct ColorBlock
    {
        public Color normalColor { get; set; }

        public Color highlightedColor { get; set; }

        public Color pressedColor { get; set; }

        public Color disabledColor { get; set; }
    }
}
