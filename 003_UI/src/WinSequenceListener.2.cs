using Sequence;
using UnityEngine;

public class WinSequenceListener : MonoBehaviour {

    private Animator animator;

	protected void Start () {
		animator = GetComponent<Animator>();
		GlobalState.EventService.AddEventHandler<StartWinAnimationsEvent>(OnStartWinAnimations);
	}

    /// <summary>
    /// Unsubscribes only when an Animator was found. Without one, the handler stays registered until the object is destroyed.
    /// </summary>
    private void OnStartWinAnimations() {
		if (animator != null) {
        	animator.SetBool("WonLevel", true);
			GlobalState.EventService.RemoveEventHandler<StartWinAnimationsEvent>(OnStartWinAnimations);
		}
    }

    protected void OnDestroy () {
		GlobalState.EventService.RemoveEventHandler<StartWinAnimationsEvent>(OnStartWinAnimations);
    }

}
