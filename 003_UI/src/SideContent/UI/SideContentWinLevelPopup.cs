/*
 * Win popup for side-content levels. When the side-content live event is complete, the close and
 * affirmative actions are each replaced by one action that queues a claim-rewards popup carrying
 * the original action lists. It also registers a one-shot scene-loaded handler that returns to the
 * main map. Otherwise the config passes through unchanged.
 */
using LiveEvents;
using LiveEvents.UI;
using Questing;
using SideContent;
using System;
using System.Collections.Generic;
using UI.Popup;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace SideContent.UI {
	public sealed class SideContentWinLevelPopup : WinLevelPopup {
		public override void Setup(PopupConfig config) {
			// The original lists are read before the config is overwritten, so the reward popup
			// later runs what this popup would have run.
			List<Action> closeActions = config.closeActions;
			List<Action> affirmativeActions = config.affirmativeActions;

			LiveEvent liveEvent = GlobalState.LiveEventService.GetEventByType(QuestType.SideContent);

			if (liveEvent.Complete) {
				config.closeActions = GetAction(closeActions, affirmativeActions, liveEvent);
				config.affirmativeActions = GetAction(closeActions, affirmativeActions, liveEvent);
				GlobalState.SceneService.OnFinishedLoading += GoToMainMap;
			}

			base.Setup(config);
		}

		/// <summary>
		/// Builds a fresh single-action list on each call. Rewards are taken for the event's
		/// current threshold index at the time the action runs.
		/// </summary>
		public List<Action> GetAction(List<Action> closeActions, List<Action> affirmativeActions, LiveEvent liveEvent) {
			return new List<Action> {
				() => {
					GlobalState.PopupService.Enqueue(new RewardPopupConfig {
						Type = PopupType.SideContentClaimRewards,
						rewards = liveEvent.GetRewards(liveEvent.ThresholdIndex),
						closeActions = closeActions,
						affirmativeActions = affirmativeActions,
						headerAssetName = liveEvent.ScheduleData.eventID.Contains("langers") ? 
							"header_langers_win" : string.Empty
					});
				}
			};
		}

		/// <summary>
		/// Unsubscribes itself first, so one registration triggers one return. It then dispatches
		/// the transition event before calling ReturnToMainMap.
		/// </summary>
		public static void GoToMainMap() {
			GlobalState.SceneService.OnFinishedLoading -= GoToMainMap;
			GlobalState.EventService.Dispatch(new TransitionToReturnSceneEvent());
			OpenSideContentMap.ReturnToMainMap();
		}
	}
}
