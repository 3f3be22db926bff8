/*
 * Maps leaderboard keys to their event settings after LeaderboardHandler filters them.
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
