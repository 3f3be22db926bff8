using System;
using System.Collections.Generic;
using Analytics;
using Analytics.Events;
using Questing.Goals;
using UnityEngine;
using Util;

namespace SideContent {
	public class SideContentGoal : QuestGoal {
		private string[] levelList;
		public int Progress { get; private set; }
		/// <summary>
		/// Target is the number of configured levels and is only valid after Initialize.
		/// </summary>
		public int Target { get { return levelList.Length; } }
		private bool shotFired;

		/// <summary>
		/// The arguments are not read; the level list always comes from the side content config.
		/// </summary>
		public void Initialize(List<string> restrictions, int target) {
			levelList = SingletonBehaviour<GlobalState>.Instance.Config.liveEvent.sideContentEventConfig.levels;
		}

		/// <summary>
		/// Adds handlers each time it runs; the bubble handler removes itself after the first shot.
		/// </summary>
		public void Restart() {
			GlobalState.EventService.AddEventHandler<LevelCompleteEvent>(OnLevelEnd);
			GlobalState.EventService.AddEventHandler<BubbleFiredEvent>(OnBubbleFired);
			Progress = 0;
			shotFired = false;
		}

		/*
		 1) A win goes up 1.
		 2) A quit before any shot goes to 0 (no change).
		 3) A loss goes to minus the level's index in the list; a level not in the list sends nothing.
        */
		private void OnLevelEnd(LevelCompleteEvent gameEvent) {
			// Side content levels use negative numbers, so any non-negative level is ignored.
			if(gameEvent.number < 0) {
				int pos = Array.IndexOf(levelList, SideContentHelper.AssetNameForLevel(gameEvent.number));
				if(pos > -1) {
					if(gameEvent.Won) {
						Progress = 1;
					}
					else if(gameEvent.Result == LevelResult.Quit && !shotFired) {
						Progress = 0;
					}
					else {
						Progress = -pos;
					}
				}
			}
		}
	
		private void OnBubbleFired() {
			GlobalState.EventService.RemoveEventHandler<BubbleFiredEvent>(OnBubbleFired);
			shotFired = true;
		}
	}
}
