/*
 * Kills its own game object as a Cull death, ignoring the bubble passed in.
 */
using UnityEngine;

public class BreakOnCull : BubbleCuller
{
	protected override void CullBubble (Bubble bubble)
	{
		BaseBubbleDeath.KillBubble (gameObject, BubbleDeathType.Cull);
	}
}
