/*
 * Shared service for leaderboard events and data: exposes current events with an update
 * notification, forces refreshes, acknowledges rewards, loads profile pictures, and delivers
 * leaderboard data through callbacks.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

namespace Service
{
    public interface LeaderboardService : SharedService
    {
        Leaderboard.LeaderboardEvents Events { get; }
        event Action<Leaderboard.LeaderboardEvents> OnUpdateEvents;

        void GetProfilePicture(Leaderboard.LeaderboardUser user, Action<Sprite> callback);

        void AckUserReward(string leaderboardId, Action<IDictionary<string, object>> callback = null);

        void ForceUpdateEvents();

        void UpdateUserInLeaderboard(string leaderboardId, Action<Leaderboard.LeaderboardData> callback);
        /// <summary>
        /// The top fetch is bounded by leaderboardSize; the users fetch takes an untyped id list.
        /// </summary>
        void FetchTopLeaderboard(string leaderboardId, Action<Leaderboard.LeaderboardData> callback, int leaderboardSize);
        void FetchUsersLeaderboard(string leaderboardId, Action<Leaderboard.LeaderboardData> callback, List<object> ids);
    }
}
