/*
 * Sets the Animator's WonLevel bool when StartWinAnimationsEvent fires. The handler unsubscribes
 * after its first run, but only if an Animator was found.
 */
using UnityEngine;

public class WinSequenceListener : MonoBehaviour {
	Animator animator;
	protected void Start() {
		animator = this.GetComponent<Animator>();
		GlobalState.EventService.AddEventHandler<Sequence.StartWinAnimationsEvent>(this.OnStartWinAnimations);
	}

	void OnStartWinAnimations() {
		if (this.animator != null) {
			this.animator.SetBool("WonLevel", true);
			GlobalState.EventService.RemoveEventHandler<Sequence.StartWinAnimationsEvent>(this.OnStartWinAnimations);
		}

	}

	protected void OnDestroy() {
		GlobalState.EventService.RemoveEventHandler<Sequence.StartWinAnimationsEvent>(this.OnStartWinAnimations);
	}
}
