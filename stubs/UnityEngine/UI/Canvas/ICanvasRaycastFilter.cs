// Stand-in for the Unity engine: UnityEngine.ICanvasRaycastFilter (in the UnityEngine namespace).
namespace UnityEngine
{
    public interface ICanvasRaycastFilter
    {
        bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
    }
}
