// Stand-in for the Unity engine (UnityEngine.Transform).
namespace UnityEngine
{
    public class Transform : Component
    {
    }
}
