/*
 * On state entry it asks BossBubblePlacer to spawn a puzzle, and sets "PuzzleSpawned" once the
 * placer reports completion.
 */
using UnityEngine;

namespace Caldevan.BossMode.Behaviour {
	
	public sealed class SpawnPuzzle : StateMachineBehaviour {
		
		public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
			var placer = animator.GetComponent<BossBubblePlacer>();
			
			System.Action onComplete = null;

			onComplete = () => {
				placer.OnComplete -= onComplete;
				animator.SetTrigger("PuzzleSpawned");
			};

			// Subscribing before the call still catches a completion raised inside SpawnPuzzle.
			placer.OnComplete += onComplete;
			placer.SpawnPuzzle();
		}
	}
}
