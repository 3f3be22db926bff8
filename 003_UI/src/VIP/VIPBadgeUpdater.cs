/*
 * Shows the local VIP user's ordinal position on the badge once, at Start.
 */
using SideContent;
using UnityEngine;
using UnityEngine.UI;

namespace VIP
{
  public class VIPBadgeUpdater : MonoBehaviour
  {
    [SerializeField]
    private Text badgeText;

    private void UpdateText()
    {
      // The text is left blank when the VIP service has no user yet.
      badgeText.text = GlobalState.VIPService.User == null ? string.Empty : GlobalState.VIPService.User.OrdinalPosition;
    }

    private void Start()
    {
      UpdateText();
    }
  }
}
