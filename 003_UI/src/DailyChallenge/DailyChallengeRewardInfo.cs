/*
 * Serializable list of rewards by type and amount; each reward can convert itself to the reward
 * model's RewardInfo, and Claim grants the whole list.
 */
using System.Collections.Generic;

namespace DailyChallenge
{
    [System.Serializable]
    public class DailyChallengeRewardInfo
    {
        [System.Serializable]
        public class DailyChallengeReward
        {
            public int amount;
            public string type;

            public Rewards.Model.RewardInfo Convert()
            {
                var rewardInfo = new Rewards.Model.RewardInfo();
                rewardInfo.reward = type;
                rewardInfo.amount = amount;
                return rewardInfo;
            }
        }
        public List<DailyChallengeReward> rewards;

        public void Claim()
        {

            // Each reward is applied through the reward service and logged as a bonus analytics
            // event named "event_" plus the type, e.g. "event_coins".
            foreach (var reward in rewards)
            {
                GlobalState.RewardService.Create(reward.type).Apply(reward.amount);
                GlobalState.EventService.Dispatch(new Analytics.Events.BonusReceivedEvent(string.Format("event_{0}", reward.type), reward.amount, null, null));
            }
        }
    }
}
