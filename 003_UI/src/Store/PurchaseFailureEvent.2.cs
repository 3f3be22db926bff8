/*
 * Dispatched by the store manager when a purchase fails, carrying the Storekit reason.
 */
using Velvovik.Storekit.api;

namespace Store
{
    public class PurchaseFailureEvent : GameEvent
    {
        public StorekitFailureReason failureReason;

        public PurchaseFailureEvent(StorekitFailureReason failureReason)
        {
            this.failureReason = failureReason;
        }
    }
}
