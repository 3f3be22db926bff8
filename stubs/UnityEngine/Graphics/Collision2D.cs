// Stand-in for the Unity engine: UnityEngine.Collision2D, what a collision callback is told of the other body.
namespace UnityEngine
{
    public class Collision2D
    {
        /// <summary>Collisions are not simulated; whoever raises a callback builds one from the other collider.</summary>
        public Collision2D(Collider2D other)
        {
            collider = other;
        }

        public Collider2D collider { get; private set; }

        public Rigidbody2D rigidbody
        {
            get { return collider.attachedRigidbody; }
        }

        public GameObject gameObject
        {
            get { return collider.gameObject; }
        }
    }
}
