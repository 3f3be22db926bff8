/*
 * Holds a PVP reward list that can be claimed: Claim applies each reward's amount through the
 * reward service created from its type and dispatches a bonus-received event named "event_" plus
 * the type, then puts one high-priority reward popup at the front of the queue, listing every
 * reward converted to the rewards model type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Analytics.Events;
using Rewards.Model;
using UI.Popup;
using Util;

namespace PVP {
    [Serializable]
    public class RewardInfo
    {
        [Serializable]
        public class Reward
        {
            public int amount;
            public string type;
	        /// <summary>
	        /// Maps type to the model's reward field and copies amount; Claim uses it to build the
	        /// popup's reward array.
	        /// </summary>
	        public Rewards.Model.RewardInfo Convert() {
                var rewardInfo = new Rewards.Model.RewardInfo
		        {
			        reward = type,
			        amount = amount
		        };
		        return rewardInfo;
            }
        }

        public List<Reward> rewards;

        public void Claim()
        {
            foreach (var reward in rewards)
            {
                GlobalState.RewardService.Create(reward.type).Apply(reward.amount);
                GlobalState.EventService.Dispatch(
                    new BonusReceivedEvent(String.Format("event_{0}", reward.type), reward.amount, null, null));
            }
	        // Queued once after the loop, so an empty list still queues a popup, just with an
	        // empty reward array.
	        GlobalState.PopupService.EnqueueInFront(new RewardPopupConfig {
				Type = PopupType.Reward,
				Priority = PopupPriority.High,
				rewards = rewards.Select(reward => reward.Convert()).ToArray()
			});
        }

    }

}
