using System;

namespace Velvovik.Storekit.api.models
{
    /// <summary>
    /// The store's signed receipt as parsed from the receipt JSON.
    /// </summary>
    [Serializable]
    public class StorekitReceiptObject
    {
        public string Store;
        public string TransactionID;
        public string Payload;
    }
}
