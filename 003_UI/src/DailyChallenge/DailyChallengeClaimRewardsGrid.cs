/*
 * Reward grid for the claim screen that merges all prizes won into one entry per reward type,
 * summing the amounts, so a type won in several results appears once.
 */
using System.Collections.Generic;

namespace DailyChallenge
{
    public class DailyChallengeClaimRewardsGrid : DailyChallengeRewardsGrid
    {
        /// <summary>
        /// This override is empty, so unlike the base grid it does not fill itself on Start;
        /// PopulateRewards has to be called explicitly.
        /// </summary>
        protected override void Start()
        {

        }

        protected override List<DailyChallengeRewardInfo.DailyChallengeReward> GetRewardsData()
        {
            DailyChallengeRewardInfo.DailyChallengeReward RewardToAdd;
            Dictionary<string, DailyChallengeRewardInfo.DailyChallengeReward> rewards = new Dictionary<string, DailyChallengeRewardInfo.DailyChallengeReward>();
            var service = GlobalState.DailyChallengeService;
            List<DailyChallengeRewardInfo.DailyChallengeReward> result = new List<DailyChallengeRewardInfo.DailyChallengeReward>();
            if (service.HasWonAnyPrize())
            {
                foreach (DailyChallengeRewardInfo info in service.RewardsWon().Values)
                {
                    foreach(DailyChallengeRewardInfo.DailyChallengeReward reward in info.rewards)
                    {
                        // Amounts of the same type are summed into a fresh copy, e.g. coins 50 and
                        // coins 30 become one coins 80, and the won reward objects are left
                        // unchanged.
                        if (rewards.ContainsKey(reward.type))
                        {
                            rewards[reward.type].amount += reward.amount;
                        }
                        else
                        {
                            RewardToAdd = new DailyChallengeRewardInfo.DailyChallengeReward();
                            RewardToAdd.type = reward.type;
                            RewardToAdd.amount = reward.amount;
                            rewards.Add(reward.type, RewardToAdd);
                        }
                    }
                }
            }
            // With no prize won, the list is empty and the grid shows nothing.
            result.AddRange(rewards.Values);
            return result;
        }
    }
}
