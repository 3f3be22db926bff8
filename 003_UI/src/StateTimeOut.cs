using UnityEngine;
using gs.log;

/// <summary>
/// Logs an error naming the animator and the state it entered, for states that mark a time out.
/// </summary>
public class StateTimeOut : StateMachineBehaviour {
	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {

		string message = string.Format("{0} timed out on state {1}", animator.name, stateInfo.shortNameHash);
		GlobalState.GetLogger(GetType()).Error(message);
	}
}
