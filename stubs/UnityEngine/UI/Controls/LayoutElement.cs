// Stand-in for the Unity engine: UnityEngine.UI.LayoutElement, holds the sizes a layout group would use.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class LayoutElement : UIBehaviour
    {
        public float preferredWidth { get; set; } = -1f;

        public float preferredHeight { get; set; } = -1f;
    }
}
