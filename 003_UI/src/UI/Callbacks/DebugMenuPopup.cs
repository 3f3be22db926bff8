/*
 * Button callbacks for debug tools: three methods open debug popups through one helper, and
 * PressUnlock jumps the user to the configured max level.
 */
namespace UI.Callbacks
{
	using UnityEngine;
	using Popup;
	using Service;

	using Map;

	public class DebugMenuPopup : MonoBehaviour
	{
		public void DisplayDebug()
		{
			DisplayPopup(PopupType.Debug);
		}


		public void DisplayDebugLevel()
		{
			DisplayPopup(PopupType.DebugLevel);
		}
		
		public void DisplayDebugPVP()
		{
			DisplayPopup(PopupType.DebugPVP);
		}
		
		private void DisplayPopup(PopupType type)
		{
			PopupConfig config = new PopupConfig();
			config.title = "Debug";
			config.Type = type;
			
			
			PopupService popupService = GlobalState.PopupService;
			popupService.Enqueue(config);
		}
		
		public void PressUnlock()
		{		
			UserStateService users = GlobalState.User;
			users.maxLevel = GlobalState.Instance.Config.level.maxLevel;
			users.currentLevel = GlobalState.Instance.Config.level.maxLevel;
			
			// Gives the max-level entry a score of 1500, so the levels collection must hold an
			// entry at that index.
			users.levels[(int) users.maxLevel].score = 1500;
			
			// The scene reloads before the leaderboard check and the move to the world of the max
			// level.
			GlobalState.SceneService.ReloadCurrentScene();

			GlobalState.VIPService.CheckForLeaderboards();

			int currentWorldIndex = MapUtil.WorldForLevel((int)GlobalState.User.currentLevel);
			MapTransition.GoToWorld(currentWorldIndex);
		}
	}
}
