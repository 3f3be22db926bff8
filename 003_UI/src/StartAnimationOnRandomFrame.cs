/*
 * On every enable, replays the Animator's current layer-0 state from a random normalized time
 * between 0 and 1.
 */
using UnityEngine;

public class StartAnimationOnRandomFrame : MonoBehaviour {

	public void OnEnable() {
		var animator = this.GetComponent<Animator>();
		// Skip if Animator does not exist. But if it does, start its current state at a random time
		if (animator != null) {
			var state = animator.GetCurrentAnimatorStateInfo(0);
			var animID = state.fullPathHash;
			animator.Play(animID, -1, Random.Range(0f, 1f));
		}
	}

}
