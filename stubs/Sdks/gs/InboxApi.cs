// Stand-in for the game's backend client (gs): player-to-player messages kept by the server model. The game
// writes to friends by their Facebook id and reads a sender's Facebook id in "fromId", so a player linked as
// "fb" + id is addressed by that id.
using System;
using System.Collections.Generic;
using System.Linq;
using gs.data;
using gs.model;

namespace gs.api
{
    public class InboxApi
    {
        private readonly GSClient client;
        private long sent;

        public InboxApi(GSClient client)
        {
            this.client = client;
        }

        public void Send(string id, string type, string subject, Dictionary<string, object> parameters, Action<bool> callback)
        {
            this.Send(new[] { id }, type, subject, parameters, callback);
        }

        public void Send(string[] ids, string type, string subject, Dictionary<string, object> parameters, Action<bool> callback)
        {
            bool ok = this.Address != null && ids != null;
            if (ok)
            {
                foreach (string to in ids)
                {
                    // Messages go into the in-memory server model's inbox list instead of being
                    // sent over a network, and callback runs before Send returns.
                    this.client.Server.Inbox.Add(new Dictionary<string, object>
                    {
                        { "id", this.Address + "-" + ServerModel.Now() + "-" + (++this.sent) },
                        { "to", to },
                        { "fromId", this.Address },
                        { "type", type },
                        { "subject", subject },
                        { "timestamp", ServerModel.Now() },
                        { "data", parameters ?? new Dictionary<string, object>() }
                    });
                }
            }
            if (callback != null)
            {
                callback(ok);
            }
        }

        /// <summary>The player's messages, oldest first (newest first when asked), from offset; count 0 = all.</summary>
        public void List(Action<List<object>> callback, bool newestFirst, int offset, int count)
        {
            var mine = this.Mine().OrderBy(m => m.Opt("timestamp", 0L)).ToList();
            if (newestFirst)
            {
                mine.Reverse();
            }
            var page = mine.Skip(offset).Take(count > 0 ? count : int.MaxValue)
                .Select(m => (object)new Dictionary<string, object>(m)).ToList();
            callback(page);
        }

        public void Del(List<string> messageIds, Action<bool> callback)
        {
            var ids = new HashSet<string>(messageIds);
            // Only the current player's messages can be removed from the in-memory list; the
            // callback gets true when at least one was removed.
            int removed = this.client.Server.Inbox.RemoveAll(m => this.IsMine(m) && ids.Contains(m.Opt("id", string.Empty)));
            if (callback != null)
            {
                callback(removed > 0);
            }
        }

        private string Address
        {
            get
            {
                string social = this.client.SocialId;
                return social != null && social.StartsWith("fb") ? social.Substring(2) : this.client.UserId;
            }
        }

        private IEnumerable<IDictionary<string, object>> Mine()
        {
            return this.client.Server.Inbox.Where(this.IsMine).Cast<IDictionary<string, object>>();
        }

        private bool IsMine(object message)
        {
            string to = message.Opt("to", (string)null);
            return to != null && (to == this.client.ClientId || to == this.client.SocialId || to == this.Address);
        }
    }
}
