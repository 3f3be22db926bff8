/*
 * Moves the animated object along a parabola from its current position to a registered target
 * transform while its state plays, and snaps it to the target on exit.
 */
using UnityEngine;
using Registry;

public class ParabolicTranslator : StateMachineBehaviour
{
    [SerializeField]
    private TransformUsage usage;

    private Transform transform;

    private Vector3 start;

    private Vector3 end;

    private Vector3 origin;

    private float coefficient;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        transform = animator.gameObject.transform;
        Transform endTransform = Util.SingletonBehaviour<GlobalState>.Instance.Services.Get<Service.TransformService>().Get(usage); 

        start = transform.position; 
        end = endTransform.position;
        // The two roots are the vertex x positions for which a parabola with vertex height originY
        // passes through both start and end. Example: start (0,0) and end (2,2) give originY -1
        // and roots -2.73 and 0.73; 0.73 is kept, and coefficient 1.87 reaches y 2 at x 2.
        float rightStep = ((6 * start.x) - (2 * end.x));
        float eqMiddle = (Mathf.Sqrt(12) * (start.x - end.x));
        float right = (rightStep + eqMiddle) / 4f;
        float left = (rightStep - eqMiddle) / 4f;

        float originX = right > Mathf.Min(start.x, end.x) ? right : left;
        // The vertex lies half the rise away from start, on the side opposite end, so the rise
        // from vertex to end is three times the rise from vertex to start.
        float originY = start.y - ((end.y - start.y) / 2f);
        origin = new Vector3(originX, originY);

        coefficient = (start.y - originY) / ((start.x - originX) * (start.x - originX));
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Snaps to the exact end position on exit.
        transform.position = end;
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Wraps a looping state's time into 0..1; x moves linearly, y follows the curve, and z is
        // set to 0.
        float time = stateInfo.normalizedTime % 1;
        float x = start.x + ((end.x - start.x) * time);
        transform.position = new Vector3(x, origin.y + (coefficient * (x - origin.x) * (x - origin.x)));
    }
}
