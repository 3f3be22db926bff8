/*
 * Shifts the animator's object along its local Z axis by a fixed amount while a state is active
 * and puts it back on exit.
 */
using UnityEngine;

// A level animator controller behaviour fo translating on the Z axis while a certain state is active and returns the
// object to its original position when the state is exited.
public class TranslateZDuringState : StateMachineBehaviour {
	private Vector3 originalPosition;

	[SerializeField]
	private float z;
	
	public override void OnStateEnter( Animator animator, AnimatorStateInfo stateInfo, int layerIndex ) {
		// The position is remembered per behaviour instance; with z 0.5 and a local z of 2 the
		// object sits at 2.5 until exit.
		originalPosition = animator.gameObject.transform.localPosition;
		animator.gameObject.transform.localPosition = new Vector3( originalPosition.x, originalPosition.y,
			originalPosition.z + z );
	}

	public override void OnStateExit( Animator animator, AnimatorStateInfo stateInfo, int layerIndex ) {
		// Restores the whole stored position, so X or Y changes made during the state are undone
		// too.
		animator.gameObject.transform.localPosition = originalPosition;
	}
} // TranslateZDuringState
