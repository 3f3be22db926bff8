// Stand-in for the game's backend client (gs): CRM campaigns from the server model, matched to a placement trigger.
using System.Collections.Generic;
using System.Linq;
using gs.data;
using gs.model;
using gs.popup;

namespace gs.crm
{
    public class CustomerRelationshipManager
    {
        private readonly GSClient client;

        public CustomerRelationshipManager(GSClient client)
        {
            this.client = client;
        }

        /// <summary>
        /// The first campaign for this trigger that has not expired, been completed or been shown
        /// its "times" (default 1), or null.
        /// </summary>
        public CustomerRelationshipEvent checkForEvent(string trigger)
        {
            long now = ServerModel.Now();
            var found = this.client.Server.CrmEvents.OfType<IDictionary<string, object>>().FirstOrDefault(e =>
                e.Opt("trigger", (string)null) == trigger
                && !e.Opt("completed", false)
                && e.Opt("shown", 0L) < e.Opt("times", 1L)
                && (e.Opt("expireAt", 0L) == 0 || e.Opt("expireAt", 0L) > now));
            if (found == null)
            {
                return null;
            }
            var popup = found.Opt("popup", (IDictionary<string, object>)null);
            return new CustomerRelationshipEvent(
                found,
                popup == null ? null : new Popup(popup.Opt("width", 0), popup.Opt("height", 0), popup.Opt("url", (string)null), () => found["shown"] = found.Opt("shown", 0L) + 1));
        }
    }
}
