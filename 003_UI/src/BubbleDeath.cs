/*
 * Runs the base death, then plays the death sound and dispatches the score event.
 */
using Sound;
using Service;
using UnityEngine;

public class BubbleDeath : BaseBubbleDeath
{
	protected override void Die(BubbleDeathType type)
	{
        base.Die(type);
        PlayDefinedDeathSound();
        DispatchScoreEvent();
	}
}
