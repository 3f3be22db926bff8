/*
 * Holds one leaderboard event's settings: a move percentage, start, end and reward times,
 * rank-range rewards and score-threshold rewards.
 */
using System;
using System.Collections.Generic;

namespace Leaderboard
{
    [Serializable]
    public class LeaderboardEvent
    {
        public float movePercent;

        public long startTime;

        public long endTime;

        public long rewardTime;

        public List<LeaderboardRewardInfo> rewards;

        public List<LeaderboardIntermediateReward> scoreRewards;
    }
}
