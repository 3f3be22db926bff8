/*
 * Sets the named animator trigger whenever the transition type chosen in the base class occurs, so
 * entering or leaving a state can fire another parameter.
 */
using UnityEngine;

/// @file TriggerParameterOnTransition.cs
/// ===
/// This file contains the implementation of the TriggerParameterOnTransition level animator behaviour class.
/// ===

/// @ingroup Level
/// This level animator behaviour triggers an animation parameter when a certain transition is occuring.
public class TriggerParameterOnTransition : SelectableTransitionBehaviour {
	[SerializeField]
	private string parameterName;

	protected override void OnSetTransition( Animator animator ) {
		animator.SetTrigger( parameterName );
	}
} // TriggerParameterOnTransition
