// Stand-in for the Unity engine: UnityEngine.Rigidbody2D, holding its settings (forces are not simulated).
namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }

        public bool isKinematic { get; set; }

        public float drag { get; set; }
    }
}
