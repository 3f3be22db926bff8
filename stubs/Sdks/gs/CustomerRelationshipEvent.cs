// Stand-in for the game's backend client (gs): one CRM campaign as handed to the game.
using System.Collections.Generic;
using gs.data;
using gs.popup;

namespace gs.crm
{
    public class CustomerRelationshipEvent
    {
        private readonly IDictionary<string, object> stored;

        public CustomerRelationshipEvent(IDictionary<string, object> stored, Popup popup)
        {
            this.stored = stored;
            this.popup = popup;
            this.eventId = stored.Opt("eventId", (string)null);
            this.type = stored.Opt("type", (string)null);
            this.expireAt = stored.Opt("expireAt", 0L);
            this.data = stored.Opt("data", new Dictionary<string, object>());
        }

        public string eventId;
        public string type;
        public long expireAt;
        public Dictionary<string, object> data;
        public Popup popup;

        private bool taken;

        /// <summary>
        /// Moves on to the campaign's next popup: true once for its one popup (while not completed),
        /// then false, so a caller that cannot show the popup goes on to its next trigger.
        /// </summary>
        public bool hasNext()
        {
            bool next = this.popup != null && !this.taken && !this.stored.Opt("completed", false);
            this.taken = true;
            return next;
        }

        /// <summary>Marks the campaign done on the server, so it is not offered again.</summary>
        public void complete()
        {
            this.stored["completed"] = true;
        }
    }
}
