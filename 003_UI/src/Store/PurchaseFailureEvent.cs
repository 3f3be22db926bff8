/*
 * Game event carrying the store-kit reason a purchase failed.
 */
using Velvovik.Storekit.api;

namespace Store {
    public class PurchaseFailureEvent : GameEvent {
        public StorekitPurchaseFailure failureReason;

        public PurchaseFailureEvent(StorekitPurchaseFailure failureReason) {
            this.failureReason = failureReason;
        }
    }
}
