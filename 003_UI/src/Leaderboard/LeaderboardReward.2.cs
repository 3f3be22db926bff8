/*
 * Holds a list of typed reward amounts that can be granted. ClaimNoPopup applies each reward
 * through the reward service and dispatches a BonusReceivedEvent for it. Claim does the same and
 * then puts a reward popup, built from the Convert results, at the front of the queue.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Service;
using UI.Popup;
using Analytics.Events;

namespace Leaderboard
{
    [Serializable]
    public class LeaderboardReward
    {
        [Serializable]
        public class Reward
        {
            public int amount;
            public string type;

            /// <summary>
            /// Copies type into the reward field and amount into amount.
            /// </summary>
            public Rewards.Model.RewardInfo Convert()
            {
                var reward = new Rewards.Model.RewardInfo();
                reward.reward = type;
                reward.amount = amount;
                return reward;
            }
        }

        public List<Reward> rewards;

        public void ClaimNoPopup()
        {
            foreach (Reward reward in rewards)
            {
                GlobalState.RewardService.Create(reward.type).Apply(reward.amount);
                // The event name is prefixed, so type "coins" with amount 5 dispatches
                // "event_coins" with 5.
                GlobalState.EventService.Dispatch(new BonusReceivedEvent("event_" + reward.type, reward.amount, null, null));
            }
        }

        /// <summary>
        /// The default threshold -1 selects the leaderboard rewards popup; any other value selects
        /// the level-up challenge claimed popup and passes the threshold along. Rewards are applied
        /// before the popup is queued.
        /// </summary>
        public void Claim(int threshold = -1)
        {
            ClaimNoPopup();
            RewardPopupConfig popupConfig = new RewardPopupConfig();
            popupConfig.Type = threshold == -1 ? PopupType.LeaderboardsRewards : PopupType.LevelUpChallengeRewardClaimed;
            popupConfig.threshold = threshold;
            popupConfig.rewards = rewards.Select(reward => reward.Convert()).ToArray();
            // Placed at the front so it shows ahead of popups already waiting.
            GlobalState.PopupService.EnqueueInFront(popupConfig);
        }
    }
}
