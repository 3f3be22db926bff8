// Stand-in for the Unity engine: UnityEngine.DistanceJoint2D between the bodies' centres (anchors are not
// used); the physics step (StandIn.PhysicsStep) holds an enabled joint to its distance.
namespace UnityEngine
{
    public class DistanceJoint2D : Behaviour
    {
        public Rigidbody2D connectedBody { get; set; }

        public bool autoConfigureDistance { get; set; } = true;

        public float distance { get; set; } = 1f;
    }
}
