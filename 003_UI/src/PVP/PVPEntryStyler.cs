/*
 * Passes a leaderboard place and a flag for the local player's row to the Animator, setting both
 * parameters before firing the Initialize trigger.
 */
using UnityEngine;

namespace PVP
{
	public class PVPEntryStyler : MonoBehaviour
	{
		#region Fields


		[SerializeField] protected Animator animator = null;

		#endregion


		#region Public


		protected void Style(long position, bool isYouPanel)
		{
			animator.SetBool("IsYouPanel", isYouPanel);
			animator.SetInteger("PlaceNumber", (int)position);
			animator.SetTrigger("Initialize");
		}


        #endregion
    }
}
