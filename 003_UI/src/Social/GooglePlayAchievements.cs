/*
 * Connects the game's level progress to Google Play achievements through Unity's Social API.
 * Nothing is enabled until the GS initialized event arrives. Then, if the user logged in before,
 * authentication runs with no caller callback. A successful authentication subscribes to max-level
 * increases and loads the platform's achievement list, caching each configured achievement's
 * completed flag in achievementCompleted. After that, each level-up reports 100 progress for the
 * matching entry unless the cache already marks it completed.
 */
using static GameConfig;
using Service;
using Util;

using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace Social
{
	/// <summary>
	/// Handles achievements for Google Play.
	/// </summary>
	public class GooglePlayAchievements : GooglePlayGameServices, SharedService
	{
		/// <summary>
		/// Cache keyed by achievement id; OnMaxLevelIncreased treats a missing key as not
		/// completed.
		/// </summary>
		private readonly Dictionary<string, bool> achievementCompleted = new Dictionary<string, bool>();

		public GooglePlayAchievements()
		{
			GlobalState.EventService.Persistent.AddEventHandler<GSInitializedEvent>(InitializeAfterGS);
		}

		public bool Enabled { get; private set; }

		public bool Authenticated => UnityEngine.Social.localUser.authenticated;

		public void Authenticate(System.Action<bool> successAction)
		{
			// Combining with a null successAction yields just OnAuthenticate, which is what lets
			// InitializeAfterGS pass null.
			successAction += OnAuthenticate;
			if (Enabled && !Authenticated)
			{
				UnityEngine.Social.localUser.Authenticate(successAction);
			}
		}

		public void SignOut()
		{
			if (Enabled && Authenticated)
			{
				GlobalState.EventService.RemoveEventHandler<MaxLevelIncreasedEvent>(OnMaxLevelIncreased);
				GlobalState.User.attemptGooglePlayLogin = false;
			}
		}

		public void DisplayAchievements()
		{
			if (Enabled && Authenticated)
			{
				UnityEngine.Social.ShowAchievementsUI();
			}
		}

		private void InitializeAfterGS(GSInitializedEvent gameEvent)
		{
			GlobalState.EventService.RemoveEventHandler<GSInitializedEvent>(InitializeAfterGS);
			Enabled = true;
			if (GlobalState.User.attemptGooglePlayLogin)
			{
				Authenticate(null);
			}
		}

		private void UpdateAchievement(string id, float progress)
		{
			UnityEngine.Social.ReportProgress(id, progress, (success) =>
			{
				// The flag follows the reported progress whatever success says, so the 0f reports
				// from RegisterAchievements store false and a 100f report stores true.
				achievementCompleted[id] = progress > 0f;
			});
		}

		private void RegisterAchievements()
		{
			UnityEngine.Social.LoadAchievements((achievements) =>
			{
				foreach (var achievement in SingletonBehaviour<GlobalState>.Instance.Config.googlePlayAchievements.achievementEntries)
				{
					var platformAchievement = achievements.Where(a => a.id == achievement.id).FirstOrDefault();
					if (platformAchievement == null)
					{
						// Configured entries that the platform does not list are reported at zero
						// progress.
						UpdateAchievement(achievement.id, 0f);
					}
					else
					{
						achievementCompleted[achievement.id] = platformAchievement.completed;
					}
				}
			});
		}

		private void OnMaxLevelIncreased()
		{
			var achievementLevel = GlobalState.User.maxLevel;
			var achievements = SingletonBehaviour<GlobalState>.Instance.Config.googlePlayAchievements.achievementEntries;
			// An entry unlocks one level after its unlockLevel: unlockLevel 4 matches when
			// maxLevel becomes 5, and only the first matching entry is used.
			var achivementToUnlock = achievements.Where(a => (a.unlockLevel + 1) == achievementLevel).FirstOrDefault();

			//If the completed achievement is already reward when the player completes it do nothing
			if (achivementToUnlock != null && !(achievementCompleted.TryGetValue(achivementToUnlock.id, out var alreadyCompleted) && alreadyCompleted))
			{
				UpdateAchievement(achivementToUnlock.id, 100f);
			}
		}

		private void OnAuthenticate(bool success)
		{
			if (success)
			{
				GlobalState.EventService.Persistent.AddEventHandler<MaxLevelIncreasedEvent>(OnMaxLevelIncreased);
				RegisterAchievements();
			}
			GlobalState.User.attemptGooglePlayLogin = success;
		}
	}
}
