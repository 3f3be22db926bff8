/*
 * Runs the end-of-round activities when its state is entered and blocks input until the animator
 * advances. It dispatches one phase event per configured activity. It then advances at once,
 * unless an EndOfRound blockade is present, in which case it waits for the unblocked event before
 * advancing.
 */
using UnityEngine;
using Registry;

public sealed class EndOfRoundTrigger : StateMachineBehaviour, Blockade
{
    [SerializeField]
    private EndOfRoundActivity[] activities;

    public BlockadeType BlockadeType
    {
        get { return BlockadeType.Input; }
    }

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        GlobalState.Blockade.Add(this);
        foreach (EndOfRoundActivity activity in activities)
        {
            EndOfRoundPhaseEvent.Dispatch(activity);
        }

        // Checked only after all phase events have been dispatched.
        if (GlobalState.Blockade.IsBlocked(BlockadeType.EndOfRound))
        {
            GlobalState.EventService.AddEventHandler<Registry.BlockadeEvent.EndOfRoundUnblocked>(OnEndOfRoundUnblocked(animator));
        }
        else
        {
            Advance(animator);
        }
    }

    /// <summary>
    /// The closure refers to itself so it can unsubscribe on its first call, and it captures the
    /// animator so Advance acts on the right one.
    /// </summary>
    private System.Action OnEndOfRoundUnblocked(Animator animator)
    {
        System.Action done = null;

        done = () => 
        {
            GlobalState.EventService.RemoveEventHandler<Registry.BlockadeEvent.EndOfRoundUnblocked>(done);
            Advance(animator);
        };

        return done;
    }

    /// <summary>
    /// Sets the trigger before lifting the input blockade.
    /// </summary>
    private void Advance(Animator animator)
    {
        animator.SetTrigger("Advance");
        GlobalState.Blockade.Remove(this);
    }
}
