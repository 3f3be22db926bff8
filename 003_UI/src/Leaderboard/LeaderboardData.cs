/*
 * Leaderboard response: a leaderboard id, a single user record and a list of users.
 */
using System;
using System.Collections.Generic;

namespace Leaderboard
{
	[Serializable]
	public class LeaderboardData
	{
		public string leaderboardId;
		public LeaderboardUser user;
		public List<LeaderboardUser> users;
	}
}
