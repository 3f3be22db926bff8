/*
 * Reports a sequence item as finished by dispatching a completion event for its animator's game
 * object.
 */
using UnityEngine;

namespace Sequence {
    public sealed class CompleteSequence : SelectableTransitionBehaviour {
        protected override void OnSetTransition(Animator animator) {
            GlobalState.EventService.Dispatch(new SequenceItemCompleteEvent(animator.gameObject));
        }
    }
}
