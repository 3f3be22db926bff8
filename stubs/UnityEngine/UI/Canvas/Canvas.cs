// Stand-in for the Unity engine: UnityEngine.Canvas, holds its settings (nothing is drawn).
namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }

        public Camera worldCamera { get; set; }

        // Layout is not computed, so there is nothing to bring up to date.
        public static void ForceUpdateCanvases()
        {
        }
    }
}
