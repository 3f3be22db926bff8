/*
 * Reward entry that carries from and to bounds alongside its reward list.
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
