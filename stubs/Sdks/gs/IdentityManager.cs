// Stand-in for the game's backend client (gs): stores the player's display name and picture on the server.
using System;
using System.Collections.Generic;
using gs.model;

namespace gs
{
    public class IdentityManager
    {
        private readonly GSClient client;

        public IdentityManager(GSClient client)
        {
            this.client = client;
        }

        public void ChangeDisplayName(string name, Action<IDictionary<string, object>> success, Action<APIError> failure)
        {
            this.Change("name", name, success, failure);
        }

        public void ChangeDisplayImage(string url, Action<IDictionary<string, object>> success, Action<APIError> failure)
        {
            this.Change("img", url, success, failure);
        }

        private void Change(string key, string value, Action<IDictionary<string, object>> success, Action<APIError> failure)
        {
            if (this.client.UserId == null)
            {
                if (failure != null)
                {
                    failure(new APIError("not_initialized", "the client has not started"));
                }
                return;
            }
            // No request is made: the value is written into the in-memory server model, and
            // success receives that stored dictionary before this call returns.
            var display = this.client.Server.DisplayOf(this.client.UserId);
            display[key] = value;
            if (success != null)
            {
                success(display);
            }
        }
    }
}
