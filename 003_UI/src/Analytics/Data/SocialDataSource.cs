/*
 * Supplies social_ref from the event's socialRef; the event must be a SocialEvent, or the as-cast
 * yields null.
 */
using Analytics.Events;

namespace Analytics.Data
{
    public class SocialDataSource : BaseAnalyticsDataSource
    {
        private const string REF = "social_ref";

        [DataProvider(REF)]
        private object SocialRef(GameEvent gameEvent) { return (gameEvent as SocialEvent).socialRef; }
    }
}
