/*
 * Opens the VIP intro popup from the badge, ignoring clicks while the global input blockade is on.
 */
using SideContent;
using UnityEngine;
using UnityEngine.Events;


namespace VIP
{
  public class VIPBadgeBehaviour : MonoBehaviour
  {
    public void ClickBadge()
    {
      if (!GlobalState.Blockade.InputBlocked)
      {
        VIPPopupLauncher.LaunchIntro();
      }
    }
  }
}
