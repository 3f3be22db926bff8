// Stand-in for the game's backend client (gs): the game server's data, kept in memory and seeded from a JSON file.
using System;
using System.Collections.Generic;
using System.Linq;
using gs.data;
using gs.data.helpers;

namespace gs.model
{
    /// <summary>
    /// Seed file layout (every part optional):
    /// { "config": {remote config overlay},
    ///   "leaderboards": { id: { "startTime", "endTime", "rewardTime", "rewards", "scoreRewards",
    ///                           "scoreKey": state path, "users": { id: { "score", "display" } } } },
    ///   "pvp": { eventId: { event fields, "scoreKey": state path, "players": { id: { "currentVal", "display", "levelScores": { level: score } } } } },
    ///   "inbox": [ { "id", "to", "fromId", "type", "subject", "timestamp", "data" } ],
    ///   "crm": [ { "eventId", "trigger", "type", "data", "popup": { "width", "height", "url" }, "expireAt", "times" } ],
    ///   "counters": { key: total },
    ///   "accounts": { socialId: {the state saved under that social account} } }
    /// A state path is keys joined by '.', where "{event}" and "{level}" stand for the call's ids.
    /// A pvp group holds a level score per member for each key of the event's "levels".
    /// </summary>
    public class ServerModel
    {
        public ServerModel(IDictionary<string, object> seed)
        {
            seed = seed ?? new Dictionary<string, object>();
            this.Seed = seed;
            this.Config = Section(seed, "config");
            this.Leaderboards = Section(seed, "leaderboards");
            this.PvpEvents = Section(seed, "pvp");
            this.Inbox = seed.Opt("inbox", new List<object>());
            this.CrmEvents = seed.Opt("crm", new List<object>());
            this.Groups = new Dictionary<string, object>();
            this.Profiles = new Dictionary<string, object>();
            this.PlayerState = new Dictionary<string, object>();
        }

        /// <summary>Everything read from the seed file, changed in place as the server works.</summary>
        public IDictionary<string, object> Seed { get; private set; }
        public IDictionary<string, object> Config { get; private set; }
        public IDictionary<string, object> Leaderboards { get; private set; }
        public IDictionary<string, object> PvpEvents { get; private set; }
        public IDictionary<string, object> Groups { get; private set; }
        public IDictionary<string, object> Profiles { get; private set; }
        public List<object> Inbox { get; private set; }
        public List<object> CrmEvents { get; private set; }

        /// <summary>The copy of the player's state last uploaded by the client.</summary>
        public IDictionary<string, object> PlayerState { get; private set; }

        public void StoreState(IDictionary<string, object> state)
        {
            this.PlayerState = (IDictionary<string, object>)JsonValues.Clone(state) ?? new Dictionary<string, object>();
        }

        /// <summary>The number stored in the player's state under path, 0 when absent.</summary>
        public long ScoreOf(string path, string eventId, string levelId)
        {
            if (string.IsNullOrEmpty(path))
            {
                return 0;
            }
            object node = this.PlayerState;
            path = path.Replace("{event}", eventId ?? string.Empty).Replace("{level}", levelId ?? string.Empty);
            foreach (string key in path.Split('.'))
            {
                var dict = node as IDictionary<string, object>;
                if (dict == null || !dict.TryGetValue(key, out node))
                {
                    return 0;
                }
            }
            return node is IConvertible ? System.Convert.ToInt64(node) : 0;
        }

        /// <summary>Files what the server holds under one player id (profile, leaderboard and group entries) under another.</summary>
        public void MoveEntries(string from, string to)
        {
            Move(this.Profiles, from, to);
            foreach (var board in this.Leaderboards.Values.OfType<IDictionary<string, object>>())
            {
                Move(Section(board, "users"), from, to);
            }
            foreach (var group in this.Groups.Values.OfType<IDictionary<string, object>>())
            {
                Move(Section(group, "users"), from, to);
                Move(Section(group, "finalRewards"), from, to);
                foreach (var level in Section(group, "levelScores").Values.OfType<IDictionary<string, object>>())
                {
                    Move(level, from, to);
                }
            }
        }

        private static void Move(IDictionary<string, object> entries, string from, string to)
        {
            object entry;
            if (entries.TryGetValue(from, out entry))
            {
                entries.Remove(from);
                entries[to] = entry;
            }
        }

        public IDictionary<string, object> DisplayOf(string userId)
        {
            return Section(this.Profiles, userId);
        }

        /// <summary>The entry of rewards whose "from".."to" range holds position, else null.</summary>
        public static IDictionary<string, object> PickByPosition(object rewards, long position)
        {
            var list = rewards as IList<object>;
            if (list == null)
            {
                return null;
            }
            return list.OfType<IDictionary<string, object>>()
                .FirstOrDefault(r => r.Opt("from", 0L) <= position && position <= r.Opt("to", long.MaxValue));
        }

        /// <summary>The dictionary under key, made and stored when absent.</summary>
        public static IDictionary<string, object> Section(IDictionary<string, object> parent, string key)
        {
            object value;
            if (!parent.TryGetValue(key, out value) || !(value is IDictionary<string, object>))
            {
                value = new Dictionary<string, object>();
                parent[key] = value;
            }
            return (IDictionary<string, object>)value;
        }

        public static long Now()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        }
    }
}
