/*
 * Public entry points that queue the PVP leaderboard, intro or rewards-table popup at the front
 * through PopupHelper, or send the player to their max level.
 */
using UnityEngine;
using UI.Popup;

namespace PVP
{
    public class PVPPopupLauncher : MonoBehaviour
    {
        public void LaunchLeaderboard()
        {
            PopupHelper.EnqueueInFront(PopupType.PVPLeaderboard, false);
        }

        public void LaunchIntro()
        {
            PopupHelper.EnqueueInFront(PopupType.PVPIntro, false);
        }

        public void LaunchRewardsTable()
        {
            PopupHelper.EnqueueInFront(PopupType.PVPRewardsTable, false);
        }

        public void LaunchPreLevel()
        {
            EnterLevelHelper.GoToMaxLevelInFront();
        }
    }
}
