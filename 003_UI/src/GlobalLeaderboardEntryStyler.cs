/*
 * Fires the VIP_theirs animator trigger only for rows that aren't the player's.
 */
using UnityEngine;

public class GlobalLeaderboardEntryStyler : MonoBehaviour
{		
	[SerializeField] protected Animator animator;

	protected void Style(bool isYouPanel)
	{
		if (!isYouPanel)
			animator.SetTrigger("VIP_theirs");
	}
}
