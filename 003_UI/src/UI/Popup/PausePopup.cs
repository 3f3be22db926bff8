/*
 * Fills the pause popup's level label, binds the music and sound toggles to the user's settings,
 * and lets the player leave for the help popup. The label shows the VIP stage in the VIP section;
 * otherwise it shows the daily challenge level, a Roman numeral inside an open side-content map,
 * or the plain level number.
 */
using System.Collections.Generic;
using Localization;
using UnityEngine;
using UI.Popup;
using UnityEngine.UI;
using SideContent;
using Action = System.Action;

namespace UI.Popup
{
	public class PausePopup : Popup
	{
		[SerializeField]
		private LocalizedText levelText;
		[SerializeField]
		private Toggle musicToggle;
		[SerializeField]
		private Toggle sfxToggle;

		public override void Setup(PopupConfig genericConfig)
		{
			base.Setup(genericConfig);

			if (Util.SingletonBehaviour<GlobalState>.Instance.CurrentGameSection == GameSection.Vip)
			{
				levelText.SetLocalizedText(GlobalState.VIPService.StageKey, GlobalState.VIPService.CurrentStage);
			}
			else
			{
				string level;
				if (GlobalState.DailyChallengeService.IsPlayingDailyChallenge)
				{
					level = "" + GlobalState.DailyChallengeService.CurrentLevel;
				}
				else if (OpenSideContentMap.InMap())
				{
					level = RomanLevelNumbers.ToRoman(SideContentHelper.NonOffsetLevelNumber(GlobalState.SceneService.LevelNumber));
				}
				else
				{
					level = SideContentHelper.NonOffsetLevelNumber(GlobalState.SceneService.LevelNumber).ToString();
				}

				levelText.ReformatText(level);
			}

			// Each toggle gets its saved value before its listener is added, so that first
			// assignment does not write back to the settings.
			Util.FrameUtil.AtEndOfFrame(delegate
			{
				musicToggle.isOn = GlobalState.User.settings.musicOn;
				musicToggle.onValueChanged.AddListener(delegate(bool value)
					{
						GlobalState.User.settings.musicOn = value;
					});

				sfxToggle.isOn = GlobalState.User.settings.sfxOn;
				sfxToggle.onValueChanged.AddListener(delegate(bool value)
					{
						GlobalState.User.settings.sfxOn = value;
					});
			});
		}

		public void OpenHelp()
		{
			if (!GlobalState.Blockade.PopupInputBlocked)
			{
				var actions = new List<Action>();
				actions.Add(OpenHelpPopup);

				// This replaces any existing close actions, so closing now only queues the help
				// popup.
				genericConfig.closeActions = actions;

				Close();
			}
		}

		private void OpenHelpPopup()
		{
			PopupHelper.Enqueue(PopupType.Help);
		}
	}
}
