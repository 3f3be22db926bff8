/*
 * Maps the animator's state enter and exit callbacks onto one subclass hook, which is called only
 * when the serialized transition type matches the callback or is EnterAndExit.
 */
using UnityEngine;

public abstract class SelectableTransitionBehaviour : StateMachineBehaviour {
	[SerializeField]
	private StateTransitionType transitionType;

	protected abstract void OnSetTransition( Animator animator );

	public override void OnStateEnter( Animator animator, AnimatorStateInfo stateInfo, int layerIndex ) {
		OnTransition( animator, StateTransitionType.Enter );
	}

	public override void OnStateExit( Animator animator, AnimatorStateInfo stateInfo, int layerIndex ) {
		OnTransition( animator, StateTransitionType.Exit );
	}
	
	protected void OnTransition( Animator animator, StateTransitionType transition ) {
		// With EnterAndExit the hook runs twice per state visit, once on entry and once on exit.
		if( transitionType == transition || transitionType == StateTransitionType.EnterAndExit ) {
			OnSetTransition( animator );
		}
	}
} // SelectableTransitionBehaviour
