// Stand-in for the game's backend client (gs): race events; groups, ranks and rewards computed from the stored scores.
using System;
using System.Collections.Generic;
using System.Linq;
using gs.data;
using gs.model;

namespace gs.api
{
    public class PvpApi
    {
        private readonly GSClient client;

        public PvpApi(GSClient client)
        {
            this.client = client;
        }

        private ServerModel Server
        {
            get { return this.client.Server; }
        }

        /// <summary>
        /// The events that have not ended yet, answered a frame later as a network would (a claim's reply asks for them);
        /// a race whose final reward this player has claimed is over for the player.
        /// </summary>
        public IDictionary<string, object> getEvents(Action<IDictionary<string, object>> success, Action<APIError> failure)
        {
            if (this.client.Offline)
            {
                failure(new APIError("offline", "no connection"));
                return null;
            }
            long now = ServerModel.Now();
            var events = new Dictionary<string, object>();
            foreach (var pair in this.Server.PvpEvents)
            {
                long end = pair.Value.Opt("endTime", 0L);
                object group;
                bool claimed = this.Server.Groups.TryGetValue(pair.Key, out group) && ((IDictionary<string, object>)group)
                    .Opt("finalRewards", new Dictionary<string, object>()).Opt(this.client.UserId ?? string.Empty, new Dictionary<string, object>()).Opt("claimedAt", 0L) > 0;
                if ((end == 0 || end > now) && !claimed)
                {
                    var info = new Dictionary<string, object>((IDictionary<string, object>)pair.Value);
                    info.Remove("players");
                    info.Remove("scoreKey");
                    events[pair.Key] = info;
                }
            }
            var answer = new Dictionary<string, object> { { "events", events } };
            if (success != null)
            {
                Network.Reply(() => success(answer));
            }
            return answer;
        }

        /// <summary>The player's group, made on first request from the seeded players.</summary>
        public IDictionary<string, object> getGroup(string eventId, Action<IDictionary<string, object>> success, Action<APIError> failure)
        {
            var group = this.Group(eventId, failure);
            return group == null ? null : Answer(this.Response(eventId, group), success);
        }

        /// <summary>Race score: the player's value is read again from the uploaded state.</summary>
        public IDictionary<string, object> updateScore(string eventId, Action<IDictionary<string, object>> success, Action<APIError> failure)
        {
            var group = this.Group(eventId, failure);
            if (group == null)
            {
                return null;
            }
            var me = ServerModel.Section(ServerModel.Section(group, "users"), this.client.UserId);
            long before = me.Opt("currentVal", 0L) - me.Opt("initialVal", 0L);
            me["currentVal"] = this.Score(eventId, null);
            long after = (long)me["currentVal"] - me.Opt("initialVal", 0L);
            var reached = this.Event(eventId).Opt("intermediateRewards", new List<object>())
                .OfType<IDictionary<string, object>>()
                .Where(r => r.Opt("score", 0L) > before && r.Opt("score", 0L) <= after)
                .Cast<object>().ToList();
            var answer = this.Response(eventId, group);
            answer["rewards"] = reached;
            return Answer(answer, success);
        }

        /// <summary>Daily-challenge score of one level, read from the uploaded state.</summary>
        public IDictionary<string, object> updateScore(string eventId, int levelId, Action<IDictionary<string, object>> success, Action<APIError> failure)
        {
            var group = this.Group(eventId, failure);
            if (group == null)
            {
                return null;
            }
            string level = levelId.ToString();
            ServerModel.Section(ServerModel.Section(group, "levelScores"), level)[this.client.UserId] =
                new Dictionary<string, object> { { "score", this.Score(eventId, level) }, { "playedAt", ServerModel.Now() } };
            return Answer(this.Response(eventId, group), success);
        }

        /// <summary>Ranks every level's scores and files the player's reward per level.</summary>
        public IDictionary<string, object> calculateReward(string eventId, Action<IDictionary<string, object>> success, Action<APIError> failure)
        {
            var group = this.Group(eventId, failure);
            if (group == null)
            {
                return null;
            }
            var finalRewards = this.Event(eventId).Opt("finalRewards", new Dictionary<string, object>());
            var levels = new Dictionary<string, object>();
            foreach (var pair in ServerModel.Section(group, "levelScores"))
            {
                var ranking = ((IDictionary<string, object>)pair.Value)
                    .OrderByDescending(p => p.Value.Opt("score", 0L)).Select(p => p.Key).ToList();
                int index = ranking.IndexOf(this.client.UserId);
                var reward = index < 0 ? null : ServerModel.PickByPosition(finalRewards.Opt(pair.Key, (object)null), index + 1);
                if (reward != null)
                {
                    levels[pair.Key] = reward;
                }
            }
            ServerModel.Section(group, "finalRewards")[this.client.UserId] =
                new Dictionary<string, object> { { "claimedAt", 0L }, { "levels", levels } };
            return Answer(this.Response(eventId, group), success);
        }

        /// <summary>Race end: the reward for the player's place by progress.</summary>
        public IDictionary<string, object> claimReward(string eventId, Action<IDictionary<string, object>> success, Action<APIError> failure)
        {
            var group = this.Group(eventId, failure);
            if (group == null)
            {
                return null;
            }
            var ranking = ServerModel.Section(group, "users")
                .OrderByDescending(p => p.Value.Opt("currentVal", 0L) - p.Value.Opt("initialVal", 0L))
                .Select(p => p.Key).ToList();
            long position = ranking.IndexOf(this.client.UserId) + 1;
            var reward = ServerModel.PickByPosition(this.Event(eventId).Opt("finalRewards", (object)null), position);
            if (reward == null)
            {
                failure(new APIError("no_reward", "no reward for position " + position));
                return null;
            }
            long now = ServerModel.Now();
            var final = new Dictionary<string, object>(reward) { { "position", position }, { "claimedAt", now }, { "ackedAt", now } };
            ServerModel.Section(group, "finalRewards")[this.client.UserId] = final;
            var answer = this.Response(eventId, group);
            answer["reward"] = reward;
            answer["ackedAt"] = now;
            return Answer(answer, success);
        }

        public IDictionary<string, object> ackReward(string eventId, Action<IDictionary<string, object>> success, Action<APIError> failure)
        {
            var group = this.Group(eventId, failure);
            if (group == null)
            {
                return null;
            }
            group["ackedAt"] = ServerModel.Now();
            return Answer(this.Response(eventId, group), success);
        }

        private IDictionary<string, object> Event(string eventId)
        {
            return ServerModel.Section(this.Server.PvpEvents, eventId);
        }

        private long Score(string eventId, string level)
        {
            return this.Server.ScoreOf(this.Event(eventId).Opt("scoreKey", (string)null), eventId, level);
        }

        private IDictionary<string, object> Group(string eventId, Action<APIError> failure)
        {
            if (this.client.Offline)
            {
                failure(new APIError("offline", "no connection"));
                return null;
            }
            if (eventId == null || !this.Server.PvpEvents.ContainsKey(eventId) || this.client.UserId == null)
            {
                failure(new APIError("not_found", "no event " + eventId));
                return null;
            }
            object found;
            if (this.Server.Groups.TryGetValue(eventId, out found))
            {
                return (IDictionary<string, object>)found;
            }
            var users = new Dictionary<string, object>();
            long size = this.Event(eventId).Opt("groupSize", long.MaxValue);
            foreach (var player in this.Event(eventId).Opt("players", new Dictionary<string, object>()).Take((int)Math.Min(size - 1, int.MaxValue)))
            {
                long value = player.Value.Opt("currentVal", 0L);
                users[player.Key] = new Dictionary<string, object>
                {
                    { "initialVal", player.Value.Opt("initialVal", 0L) },
                    { "currentVal", value },
                    { "display", player.Value.Opt("display", (object)new Dictionary<string, object>()) }
                };
            }
            long score = this.Score(eventId, null);
            var display = this.Server.DisplayOf(this.client.UserId);
            users[this.client.UserId] = new Dictionary<string, object>
            {
                { "initialVal", score },
                { "currentVal", score },
                { "display", new Dictionary<string, object> { { "name", display.Opt("name", (string)null) }, { "image", display.Opt("img", (string)null) } } }
            };
            var levelScores = new Dictionary<string, object>();
            foreach (string level in this.Event(eventId).Opt("levels", new Dictionary<string, object>()).Keys)
            {
                var scores = new Dictionary<string, object>();
                foreach (string id in users.Keys)
                {
                    var seeded = this.Event(eventId).Opt("players", new Dictionary<string, object>()).Opt(id, new Dictionary<string, object>());
                    long value = id == this.client.UserId ? this.Score(eventId, level) : seeded.Opt("levelScores", new Dictionary<string, object>()).Opt(level, 0L);
                    scores[id] = new Dictionary<string, object> { { "score", value }, { "playedAt", 0L } };
                }
                levelScores[level] = scores;
            }
            var group = new Dictionary<string, object>
            {
                { "id", eventId + "-" + this.client.UserId },
                { "bandId", string.Empty },
                { "createdAt", ServerModel.Now() },
                { "users", users },
                { "finalRewards", new Dictionary<string, object>() },
                { "intermediateRewards", new Dictionary<string, object>() },
                { "levelScores", levelScores },
                { "timezone", "UTC" },
                { "ackedAt", 0L }
            };
            this.Server.Groups[eventId] = group;
            return group;
        }

        private Dictionary<string, object> Response(string eventId, IDictionary<string, object> group)
        {
            return new Dictionary<string, object>
            {
                { "group", group },
                { "savedAt", ServerModel.Now() },
                { "ackedAt", group.Opt("ackedAt", 0L) }
            };
        }

        /// <summary>A hidden engine object that delivers a reply a frame after the call.</summary>
        private sealed class Network : UnityEngine.MonoBehaviour
        {
            private static Network instance;

            public static void Reply(Action reply)
            {
                if (instance == null)
                {
                    instance = new UnityEngine.GameObject("gs network").AddComponent<Network>();
                    DontDestroyOnLoad(instance.gameObject);
                }
                instance.StartCoroutine(Later(reply));
            }

            private static System.Collections.IEnumerator Later(Action reply)
            {
                yield return null;
                reply();
            }
        }

        private static IDictionary<string, object> Answer(IDictionary<string, object> answer, Action<IDictionary<string, object>> success)
        {
            if (success != null)
            {
                success(answer);
            }
            return answer;
        }
    }
}
