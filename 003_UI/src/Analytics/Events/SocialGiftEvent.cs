/*
 * Abstract base adding a gift ID to the request ID held by SocialRequestEvent.
 */
namespace Analytics.Events
{
    public abstract class SocialGiftEvent : SocialRequestEvent
    {
        public readonly string giftID;

        public SocialGiftEvent(string giftID, string requestID) : base (requestID)
        {
            this.giftID = giftID;
        }
    }
}
