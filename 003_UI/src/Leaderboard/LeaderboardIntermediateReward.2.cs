/*
 * Reward list earned by reaching the score held in scoreToBeat.
 */
using System;

namespace Leaderboard
{
    [Serializable]
    public class LeaderboardIntermediateReward : LeaderboardReward
    {
        public long scoreToBeat;
    }
}
