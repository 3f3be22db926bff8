// Stand-in for the Unity engine: UnityEngine.EventSystems.BaseEventData.
namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
    }
}
