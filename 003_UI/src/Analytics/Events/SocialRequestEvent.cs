/*
 * Abstract base holding the request ID that SocialRequestDataSource reports as request_id.
 */
namespace Analytics.Events
{
    public abstract class SocialRequestEvent : GameEvent
    {
        public readonly string requestID;

        public SocialRequestEvent(string requestID)
        {
            this.requestID = requestID;
        }
    }
}
