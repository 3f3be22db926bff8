/*
 * Dispatched after a purchase or restore is awarded, with the store item and the processor's last
 * transaction ID.
 */
using static GameConfig;

namespace Store
{
    public class PurchaseSuccessEvent : GameEvent
    {
        public StoreConfig.StoreItem storeItem;
        public string transactionID;

        public PurchaseSuccessEvent(StoreConfig.StoreItem storeItem, string transactionID)
        {
            this.storeItem = storeItem;
            this.transactionID = transactionID;
        }
    }
}
