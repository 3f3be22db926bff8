/*
 * A set of rewards that applies each one through the reward service and reports it to analytics,
 * with or without a reward popup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rewards.Model;
using UI.Popup;

namespace Leaderboard
{
	[Serializable]
	public class LeaderboardReward
	{
		public List<Reward> rewards;

		public void ClaimNoPopup()
		{
			foreach (var reward in rewards)
			{
				GlobalState.RewardService.Create(reward.type).Apply(reward.amount);
				// The analytics name is "event_" followed by the reward type, for example
				// "event_coins".
				GlobalState.EventService.Dispatch(new Analytics.Events.BonusReceivedEvent(string.Format("event_{0}", reward.type), reward.amount, null, null));
			}
		}

		/// <summary>
		/// The default threshold of -1 opens the leaderboard reward popup; any other value opens
		/// the level-up challenge claimed popup and passes the threshold along.
		/// </summary>
		public void Claim(int threshold = -1)
		{
			ClaimNoPopup();
			GlobalState.PopupService.EnqueueInFront(new RewardPopupConfig
			{
				Type = threshold != -1 ? PopupType.LevelUpChallengeRewardClaimed : PopupType.LeaderboardReward,
				threshold = threshold,
				rewards = rewards.Select(reward => reward.Convert()).ToArray()
			});
		}

		[Serializable]
		public class Reward
		{
			public int amount;
			public string type;

			public RewardInfo Convert()
			{
				return new RewardInfo
				{
					reward = type,
					amount = amount
				};
			}
		}
	}
}
