/*
 * Carries a received gift: gift and request IDs through SocialGiftEvent, plus the sender ID and
 * amount. SocialRequestDataSource can read its requestID.
 */
namespace Analytics.Events
{
    public sealed class GiftReceivedEvent : SocialGiftEvent
    {
        public readonly string senderID;
        public readonly int amount;

        public GiftReceivedEvent(string giftID, string senderID, int amount, string requestID) : base (giftID, requestID)
        {
            this.senderID = senderID;
            this.amount = amount;
        }
    }
}
