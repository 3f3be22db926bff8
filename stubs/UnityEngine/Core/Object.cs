// Stand-in for the Unity engine (UnityEngine.Object): plain, no rendering.
namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }
    }
}
