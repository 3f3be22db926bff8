// Stand-in for the Unity engine: UnityEngine.EventSystems.UIBehaviour, the base of UI components.
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Start()
        {
        }
    }
}
