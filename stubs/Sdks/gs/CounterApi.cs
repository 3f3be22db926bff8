// Stand-in for the game's backend client (gs): shared counters that every player adds to.
using System;
using System.Collections.Generic;
using gs.data;
using gs.model;

namespace gs.api
{
    public class CounterApi
    {
        private readonly GSClient client;

        public CounterApi(GSClient client)
        {
            this.client = client;
        }

        /// <summary>
        /// Adds value to the counter under key (seeded from "counters" in the seed file) and answers
        /// the new total as result["a"].
        /// </summary>
        public void Update(string key, long value, Action<AsyncOpResponse> callback)
        {
            var counters = ServerModel.Section(this.client.Server.Seed, "counters");
            long total = counters.Opt(key, 0L) + value;
            counters[key] = total;
            if (callback != null)
            {
                callback(new AsyncOpResponse(true, new Dictionary<string, object> { { "a", total } }));
            }
        }
    }
}
