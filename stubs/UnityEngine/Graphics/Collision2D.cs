// Stand-in for the Unity engine: UnityEngine.Collision2D, what a collision callback is told of the other body.
namespace UnityEngine
{
    public class Collision2D
    {
        /// <summary>The physics step builds one from the other collider for each collision message.</summary>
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
