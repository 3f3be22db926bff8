/*
 * Carries a sent gift: gift and request IDs through SocialGiftEvent, plus the recipient ID.
 */
namespace Analytics.Events
{
    public class SocialSendGiftEvent : SocialGiftEvent
    {
        public readonly string recipientID;

        public SocialSendGiftEvent(string giftID, string recipientID, string requestID) : base (giftID, requestID)
        {
            this.recipientID = recipientID;
        }
    }
}
