/*
 * Opens the global leaderboard popup at the front of the popup queue; the badge entry point does
 * nothing while input is blocked.
 */
using UnityEngine;

using UI.Popup;

public class GlobalLeaderboardPopupLauncher : MonoBehaviour
{
    public void BadgeShowLeaderboard() {
        if (!GlobalState.Blockade.InputBlocked) {
            ShowLeaderboard();
        }
    }

	public void LaunchLeaderboard() {
		ShowLeaderboard();
	}

	private void ShowLeaderboard() {
		PopupHelper.EnqueueInFront(PopupType.GlobalLeaderboard, false);
	}	
}
