// Stand-in for the Unity engine: UnityEngine.DistanceJoint2D, holding its settings (the joint is not simulated).
namespace UnityEngine
{
    public class DistanceJoint2D : Behaviour
    {
        public Rigidbody2D connectedBody { get; set; }

        public bool autoConfigureDistance { get; set; } = true;

        public float distance { get; set; } = 1f;
    }
}
