/*
 * Writes a random integer into the named animator parameter both when its state machine is entered
 * and when its state is entered.
 */
using UnityEngine;

/// Set a random integer
public class SetRandomIntegerParameter : StateMachineBehaviour {
	
	[SerializeField]
	private string parameterName;

	[SerializeField]
	private int minValue;

	[SerializeField]
	private int maxValue;

	public override void OnStateMachineEnter( Animator animator, int stateMachinePathHash ) {
		// Integer Random.Range excludes the maximum: minValue 1 and maxValue 4 yield 1, 2 or 3,
		// and equal bounds always yield minValue.
		animator.SetInteger( parameterName, Random.Range( minValue, maxValue ) );
	}

	public override void OnStateEnter( Animator animator, AnimatorStateInfo stateInfo, int layerIndex ) {
		animator.SetInteger( parameterName, Random.Range( minValue, maxValue ) );
	}
} // SetRandomIntegerParameter
