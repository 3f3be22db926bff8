// Stand-in for the Unity engine: the UnityEngine.Assertions namespace (the code imports it but calls no member).
namespace UnityEngine.Assertions
{
    public static class Assert
    {
    }
}
