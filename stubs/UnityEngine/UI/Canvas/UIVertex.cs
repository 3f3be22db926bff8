// Stand-in for the Unity engine: UnityEngine.UIVertex (in the UnityEngine namespace).
namespace UnityEngine
{
    public struct UIVertex
    {
        public Vector3 position;
    }
}
