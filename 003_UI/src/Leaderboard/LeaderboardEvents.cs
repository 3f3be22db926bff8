/*
 * Current leaderboard events keyed by leaderboard id, as filtered by the handler.
 */
using System;
using System.Collections.Generic;

namespace Leaderboard
{
	[Serializable]
	public class LeaderboardEvents
	{
		public Dictionary<string, LeaderboardEvent> leaderboards;
	}
}
