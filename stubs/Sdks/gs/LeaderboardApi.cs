// Stand-in for the game's backend client (gs): leaderboards ranked from the scores the server model stores.
using System;
using System.Collections.Generic;
using System.Linq;
using gs.data;
using gs.model;

namespace gs.api
{
    public class LeaderboardApi
    {
        private readonly GSClient client;

        public LeaderboardApi(GSClient client)
        {
            this.client = client;
        }

        private ServerModel Server
        {
            get { return this.client.Server; }
        }

        /// <summary>Every leaderboard's timing and rewards, without its users.</summary>
        public void getLeaderboards(Action<IDictionary<string, object>> success, Action<APIError> failure)
        {
            // Offline is a switch that tests set on the client, not a real connection check; while
            // it is set, this call fails at once with an "offline" error.
            if (this.client.Offline)
            {
                failure(new APIError("offline", "no connection"));
                return;
            }
            var leaderboards = new Dictionary<string, object>();
            foreach (var pair in this.Server.Leaderboards)
            {
                var info = new Dictionary<string, object>((IDictionary<string, object>)pair.Value);
                info.Remove("users");
                info.Remove("scoreKey");
                leaderboards[pair.Key] = info;
            }
            success(new Dictionary<string, object> { { "leaderboards", leaderboards } });
        }

        /// <summary>Files the player's current score (read from the uploaded state) on the board.</summary>
        public void updateUser(string leaderboardId, Action<IDictionary<string, object>> success, Action<APIError> failure)
        {
            var board = this.Find(leaderboardId, failure);
            if (board == null)
            {
                return;
            }
            var entry = ServerModel.Section(ServerModel.Section(board, "users"), this.client.UserId);
            entry["score"] = this.Server.ScoreOf(board.Opt("scoreKey", (string)null), leaderboardId, null);
            entry["display"] = this.Server.DisplayOf(this.client.UserId);
            success(this.Answer(leaderboardId, board, null));
        }

        public void fetchTopUsers(string leaderboardId, int count, int offset, Action<IDictionary<string, object>> success, Action<APIError> failure)
        {
            var board = this.Find(leaderboardId, failure);
            if (board != null)
            {
                success(this.Answer(leaderboardId, board, users => users.Skip(offset).Take(count)));
            }
        }

        public void fetchUsers(string leaderboardId, List<object> ids, Action<IDictionary<string, object>> success, Action<APIError> failure)
        {
            var board = this.Find(leaderboardId, failure);
            if (board != null)
            {
                var wanted = new HashSet<string>(ids.Select(id => Convert.ToString(id)));
                success(this.Answer(leaderboardId, board, users => users.Where(u => wanted.Contains((string)u["id"]))));
            }
        }

        /// <summary>Marks the player's reward as seen and answers the reward for the player's rank.</summary>
        public void ackReward(string leaderboardId, Action<IDictionary<string, object>> success, Action<APIError> failure)
        {
            var board = this.Find(leaderboardId, failure);
            if (board == null)
            {
                return;
            }
            var me = this.Ranked(board).FirstOrDefault(u => (string)u["id"] == this.client.UserId);
            if (me == null)
            {
                failure(new APIError("not_ranked", "the player is not on leaderboard " + leaderboardId));
                return;
            }
            long now = ServerModel.Now();
            ServerModel.Section(ServerModel.Section(board, "users"), this.client.UserId)["ackedAt"] = now;
            success(new Dictionary<string, object>
            {
                { "leaderboardId", leaderboardId },
                { "ackedAt", now },
                { "reward", ServerModel.PickByPosition(board.Opt("rewards", (object)null), (long)me["rank"] + 1) }
            });
        }

        private IDictionary<string, object> Find(string leaderboardId, Action<APIError> failure)
        {
            if (this.client.Offline)
            {
                failure(new APIError("offline", "no connection"));
                return null;
            }
            object board;
            if (leaderboardId != null && this.Server.Leaderboards.TryGetValue(leaderboardId, out board))
            {
                return (IDictionary<string, object>)board;
            }
            failure(new APIError("not_found", "no leaderboard " + leaderboardId));
            return null;
        }

        /// <summary>The board's users by score, highest first; rank 0 is the top.</summary>
        private List<Dictionary<string, object>> Ranked(IDictionary<string, object> board)
        {
            // Ranks are worked out from the in-memory board on each call rather than fetched.
            // Equal scores are ordered by secondaryScore, then by user id in ordinal order. For
            // example, two users on 50 with secondary 0 come out as "a" before "b".
            var users = ServerModel.Section(board, "users")
                .OrderByDescending(pair => pair.Value.Opt("score", 0L))
                .ThenByDescending(pair => pair.Value.Opt("secondaryScore", 0L))
                .ThenBy(pair => pair.Key, StringComparer.Ordinal)
                .ToList();
            return users.Select((pair, rank) => new Dictionary<string, object>
            {
                { "id", pair.Key },
                { "rank", (long)rank },
                { "score", pair.Value.Opt("score", 0L) },
                { "secondaryScore", pair.Value.Opt("secondaryScore", 0L) },
                { "display", pair.Value.Opt("display", (object)new Dictionary<string, object>()) }
            }).ToList();
        }

        private IDictionary<string, object> Answer(string leaderboardId, IDictionary<string, object> board, Func<IEnumerable<Dictionary<string, object>>, IEnumerable<Dictionary<string, object>>> select)
        {
            var ranked = this.Ranked(board);
            var answer = new Dictionary<string, object>
            {
                { "leaderboardId", leaderboardId },
                { "user", ranked.FirstOrDefault(u => (string)u["id"] == this.client.UserId) }
            };
            if (select != null)
            {
                answer["users"] = select(ranked).Cast<object>().ToList();
            }
            return answer;
        }
    }
}
