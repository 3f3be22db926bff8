// Stand-in for the Unity engine: UnityEngine.AnimatorOverrideController, a controller asset that reuses another.
namespace UnityEngine
{
    public class AnimatorOverrideController : RuntimeAnimatorController
    {
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
    }
}
