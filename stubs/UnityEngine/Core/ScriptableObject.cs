// Stand-in for the Unity engine (UnityEngine.ScriptableObject).
namespace UnityEngine
{
    public class ScriptableObject : Object
    {
    }
}
