/*
 * Sets a named animator trigger after a random delay whenever its state or state machine is
 * entered, the delay being the curve evaluated at a uniformly random point between 0 and 1.
 */
using System;
using Util;
using UnityEngine;

/// @file TriggerAfterTime.cs
/// ===
/// This file contains the TriggerAfterTime level animator behaviour.
/// ===

/// @ingroup Animation
/// This animator behaviour will set the specified trigger of the animator after a specified amount of time.
/// The delay is determined from an animation curve set by the designer.
[SharedBetweenAnimatorsAttribute]
public class TriggerAfterTime : StateMachineBehaviour {
	[SerializeField]
	private string parameterName;

	/// <summary>
	/// The default curve runs linearly from 15 at time 0 to 60 at time 1, so a random value of 0.5
	/// gives a delay of 37.5.
	/// </summary>
	[SerializeField]
	[CurveRange(minTime = 0f, maxTime = 1f, minValue = 0f, maxValue = 100f)]
	private AnimationCurve chanceCurve = AnimationCurve.Linear( 0f, 15f, 1f, 60f );

	public override void OnStateMachineEnter( Animator animator, int stateMachinePathHash ) {
		SetTrigger( animator );
	}

	public override void OnStateEnter( Animator animator, AnimatorStateInfo info, int layerIndex ) {
		SetTrigger( animator );
	}

	// Sets the trigger after a random delay taken from the curve
	private void SetTrigger( Animator animator ) {
		float chance = UnityEngine.Random.value;
		FrameUtil.AfterDelay( chanceCurve.Evaluate( chance ), () => {
			// The animator may be destroyed before the delay ends; Unity's null comparison then
			// skips the trigger.
			if( animator != null ) {
				animator.SetTrigger( parameterName );
			}
		} );
	}
} // TriggerAfterTime
