/*
 * On each animator state update, a one-in-360 random draw (Range excludes 360 for ints) fires the
 * jiggle trigger.
 */
using UnityEngine;

public class JiggleAction : StateMachineBehaviour {

	public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		var randomUpdate = Random.Range(0, 360);
		if (randomUpdate == 0) {
			animator.SetTrigger("jiggle");
		}
	}

}
