/*
 * Shared service exposing the global leaderboard event, its time remaining, the player's entry,
 * and overall and friends-only standings.
 */
using Leaderboard;
using Social;
using Service;

namespace Service
{
    public interface GlobalLeaderboardService : SharedService
    {
        bool Enabled { get; }

        long TimeRemaining { get; }

        LeaderboardData CurrentLeaderboardPositions { get; }
        LeaderboardData CurrentLeaderboardFriendsPositions { get; }

        LeaderboardEvent Event { get; }

        LeaderboardUser User { get; }
    }
}
