/*
 * Logs an error each time its animator state is entered, giving the animator name and the state's
 * short name hash.
 */
using UnityEngine;

public class StateTimeOut : StateMachineBehaviour
{
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        var message = string.Format("{0} timed out on state {1}", animator.name, stateInfo.shortNameHash);
        GlobalState.GetLogger(GetType()).Error(message);
    }
}
