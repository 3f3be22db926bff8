// Stand-in for the Unity engine: UnityEngine.UI.Selectable, the base of controls.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;

        public ColorBlock colors { get; set; }
    }
}
