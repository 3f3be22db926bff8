/*
 * On state entry, announces the end of the round with EndOfRoundDoneEvent and then sets the
 * Advance trigger.
 */
using UnityEngine;

public sealed class EndOfRoundDone : StateMachineBehaviour
{
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        GlobalState.EventService.Dispatch(new EndOfRoundDoneEvent());
        animator.SetTrigger("Advance");
    }
}
