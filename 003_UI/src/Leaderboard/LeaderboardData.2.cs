/*
 * Holds one fetched leaderboard: its id, the player's own entry and the listed users.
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
