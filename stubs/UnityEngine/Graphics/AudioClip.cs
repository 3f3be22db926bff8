// Stand-in for the Unity engine: UnityEngine.AudioClip, a sound asset (no sound is played).
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; set; }
    }
}
