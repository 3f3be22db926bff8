/*
 * Leaderboard event timing and rewards; the handler compares rewardTime with the current Unix time
 * in milliseconds.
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
