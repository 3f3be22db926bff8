/*
 * Game event carrying the purchased store item and its transaction ID, dispatched by the store
 * manager after a purchase is awarded.
 */
using static GameConfig;

namespace Store {
    public class PurchaseSuccessEvent : GameEvent {
        public StoreConfig.StoreItem storeItem;
        public string transactionID;

        public PurchaseSuccessEvent(StoreConfig.StoreItem storeItem, string transactionID) {
            this.storeItem = storeItem;
            this.transactionID = transactionID;
        }
    }
}
