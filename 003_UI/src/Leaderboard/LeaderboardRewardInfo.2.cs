/*
 * Reward list for ranks in the range given by from and to.
 */
using System;

namespace Leaderboard
{
    [Serializable]
    public class LeaderboardRewardInfo : LeaderboardReward
    {
        public long to;

        public long from;
    }
}
