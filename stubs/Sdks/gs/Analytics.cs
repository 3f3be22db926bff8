// Stand-in for the game's backend client (gs): analytics calls are recorded in a list and logged.
using System;
using System.Collections.Generic;
using gs.data;
using gs.log;

namespace gs.analytics
{
    public class Analytics
    {
        private readonly Logger logger;
        private readonly List<IDictionary<string, object>> recorded = new List<IDictionary<string, object>>();
        private int pending;

        public Analytics(Logger logger)
        {
            this.logger = logger;
        }

        /// <summary>Every call, oldest first: "kind", "id", "values" (a copy: callers reuse theirs), "time".</summary>
        public IList<IDictionary<string, object>> Recorded
        {
            get { return this.recorded; }
        }

        public void TrackEvent(string id, IDictionary<string, object> values)
        {
            this.Record("event", id, values);
        }

        public void TrackMTX(MTXTrackingData data, Action<bool> callback)
        {
            this.Record("mtx", data.Sku, data.ToDictionary());
            if (callback != null)
            {
                callback(true);
            }
        }

        /// <summary>Sends what was tracked since the last flush; here it is only counted and logged.</summary>
        public void Flush()
        {
            this.logger.Info("analytics flush: {0} call(s)", this.pending);
            this.pending = 0;
        }

        private void Record(string kind, string id, IDictionary<string, object> values)
        {
            this.recorded.Add(new Dictionary<string, object>
            {
                { "kind", kind },
                { "id", id },
                { "values", values == null ? null : new Dictionary<string, object>(values) },
                { "time", DateTime.UtcNow }
            });
            this.pending++;
            this.logger.Info("analytics {0} {1} {2}", kind, id, JSON.Stringify(values));
        }
    }
}
