/*
 * Animator state behaviour that dispatches a SetMapProgressEvent carrying its inspector-set
 * progress each time its state is entered.
 */
using UnityEngine;

namespace SideContent
{
    public class DispatchProgressEvent : StateMachineBehaviour
    {
        [SerializeField] private int progress;
        
        public override void OnStateEnter(Animator animator, AnimatorStateInfo animatorStateInfo, int layerIndex)
        {
            GlobalState.EventService.Dispatch(new SetMapProgressEvent(progress));
        }
    }
}
