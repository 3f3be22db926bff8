/*
 * Animator state behaviour that flies the boss to the next point of its path. On entry it advances
 * the path to get a target, then each move step walks the local position toward it and fires
 * "ReachedStart" on arrival.
 */
using UnityEngine;

namespace Caldevan.BossMode.Behaviour {
	
	public sealed class MoveToTrackStart : StateMachineBehaviour {
		
		private Vector3 target;

		//--------------------------------------------------------------------------------------------------------------

		public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
			target = animator.GetComponent<BossController>().Path.Advance(1f);
		}

		//--------------------------------------------------------------------------------------------------------------

		public override void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
			var cachedTransform = animator.transform;
			var from = cachedTransform.localPosition;
			var delta = target - from;

			if (delta.sqrMagnitude > Mathf.Epsilon) {
				var config = GlobalState.Instance.Config;

				// Evaluate speed
				var speed = config.boss.flightSpeed * config.bubbles.size;

				// Speed scales with bubble size: flightSpeed 4 and size 0.5 give 2 units per
				// second. MoveTowards never overshoots, so the last step lands on the target and
				// the check below passes.
				var next = Vector3.MoveTowards(from, target, Time.deltaTime * speed);
				cachedTransform.localPosition = next;
				
				if ((next - target).sqrMagnitude <= Mathf.Epsilon) {
					animator.SetTrigger("ReachedStart");
				}				
			}
		}
	}
}
