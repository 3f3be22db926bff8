// Stand-in for the Unity engine: UnityEngine.RuntimeAnimatorController, an animator's state machine asset.
namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
    }
}
