using Sound;
using Service;
using UnityEngine;
using Task;

public class BubbleDeath : BaseBubbleDeath
{
	protected override void Die(BubbleDeathType type)
	{
        // Base death handling runs before the sound and the score report.
        base.Die(type);
        PlayDefinedDeathSound();
        DispatchScoreEvent();
	}
}
