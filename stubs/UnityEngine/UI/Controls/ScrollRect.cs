// Stand-in for the Unity engine: UnityEngine.UI.ScrollRect, holds its content and settings.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        public RectTransform content { get; set; }

        public bool vertical { get; set; } = true;
    }
}
