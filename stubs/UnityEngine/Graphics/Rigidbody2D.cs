// Stand-in for the Unity engine: UnityEngine.Rigidbody2D. The physics step (StandIn.PhysicsStep) moves
// a body that is not kinematic by its velocity, gravity and drag; a kinematic one stays where it is put.
namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }

        public bool isKinematic { get; set; }

        public float drag { get; set; }

        public float gravityScale { get; set; } = 1f;

        /// <summary>Where the step found the body before moving it (its velocity is taken from the move).</summary>
        internal Vector2 previous;
    }
}
