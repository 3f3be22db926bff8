/*
 * Carries an invite's recipient ID plus the request ID that SocialRequestDataSource reads.
 */
namespace Analytics.Events
{
    public class SocialInviteEvent : SocialRequestEvent
    {
        public readonly string recipientID;

        public SocialInviteEvent(string recipientID, string requestID) : base (requestID)
        {
            this.recipientID = recipientID;
        }
    }
}
