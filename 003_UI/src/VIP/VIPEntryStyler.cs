/*
 * Base for leaderboard rows; gives other players' rows a different animated style.
 */
using UnityEngine;

namespace VIP
{
  public class VIPEntryStyler : MonoBehaviour
  {
    [SerializeField]
    protected Animator animator;

    /// <summary>
    /// Only rows that aren't the local player's get the VIP_theirs trigger, so the player's own row
    /// keeps its default style.
    /// </summary>
    protected void Style(bool isYouPanel)
    {
      if (!isYouPanel)
      {
        animator.SetTrigger("VIP_theirs");
      }
    }

  }
}
