/*
 * Reward grid showing the final rewards the current event lists for the inspector-set level,
 * looked up with the level number as a string key.
 */
using System.Collections.Generic;
using UnityEngine;
namespace DailyChallenge
{
    public class DailyChallengeLevelRewardsGrid : DailyChallengeRewardsGrid
    {
        [SerializeField] int level;
        protected override List<DailyChallengeRewardInfo.DailyChallengeReward> GetRewardsData()
        {
            return GlobalState.DailyChallengeService.Event.finalRewards[level.ToString()];
        }
    }
}
