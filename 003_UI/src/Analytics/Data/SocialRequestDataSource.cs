/*
 * Supplies request_id from the event's requestID; the event must derive from SocialRequestEvent,
 * or the as-cast yields null.
 */
using Analytics.Events;

namespace Analytics.Data
{
    public class SocialRequestDataSource : BaseAnalyticsDataSource
    {
        private const string KEY = "request_id";

        [DataProvider(KEY)]
        private object RequestID(GameEvent gameEvent) { return (gameEvent as SocialRequestEvent).requestID; }
    }
}
