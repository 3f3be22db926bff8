/*
 * Carries a gift request to a recipient: gift and request IDs through SocialGiftEvent, plus the
 * recipient ID and amount.
 */
namespace Analytics.Events
{
    public class SocialAskGiftEvent : SocialGiftEvent
    {
        public readonly string recipientID;
        public readonly int amount;

        public SocialAskGiftEvent(string giftID, int amount, string recipientID, string requestID) : base (giftID, requestID)
        {
            this.recipientID = recipientID;
            this.amount = amount;
        }
    }
}
