/*
 * Reward that carries a scoreToBeat value alongside its reward list.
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
