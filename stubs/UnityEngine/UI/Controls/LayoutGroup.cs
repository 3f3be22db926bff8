// Stand-in for the Unity engine: UnityEngine.UI.LayoutGroup (children are not arranged).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class LayoutGroup : UIBehaviour
    {
        public TextAnchor childAlignment { get; set; }
    }
}
