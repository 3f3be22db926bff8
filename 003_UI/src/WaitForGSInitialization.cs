/*
 * Holds the animator in its state until global initialization completes, then sets Advance once.
 */
using UnityEngine;

public sealed class WaitForGSInitialization : StateMachineBehaviour
{
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        System.Action handler = null;
        // The handler removes itself on its first call, so later initialization events do not
        // advance again.
        handler = () =>
        {
            GlobalState.EventService.RemoveEventHandler<GSInitializedEvent>(handler);
            animator.SetTrigger("Advance");
        };

        GlobalState.EventService.Persistent.AddEventHandler<GSInitializedEvent>(handler);
    }
}
