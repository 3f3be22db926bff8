// Stand-in for the Unity engine: UnityEngine.Rendering.ShadowCastingMode; it makes the namespace that the game's `using UnityEngine.Rendering;` names.
namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode
    {
        Off = 0,
        On = 1
    }
}
