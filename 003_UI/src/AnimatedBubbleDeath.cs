/*
 * Adds the object to blockingOnDeath, runs the base death, then sets animator trigger "On" plus
 * the type, e.g. "OnCull".
 */
using Util;
using Reaction;
using UnityEngine;

[RequireComponent (typeof(Animator))]
public class AnimatedBubbleDeath : BaseBubbleDeath {

	protected override void Die(BubbleDeathType type){
		blockingOnDeath.Add (gameObject);
		base.Die(type);
		GetComponent<Animator> ().SetTrigger("On" + type);
	}
}
