/*
 * Serializable data holder for one store purchase, carrying product, order and receipt strings
 * plus tracking and quantity fields.
 */
using System;
using UnityEngine;

namespace Velvovik.Storekit.api.models {
    [Serializable]
    public class StorekitReceipt {
        public string productId;
        public string orderId;
        public string consumeToken;
        public string receipt;
        public string AnalyticsTransactionId;
        public bool shouldTrack;
        public string receiptObjectJson;
        public StorekitReceiptObject ReceiptObject;
        /// <summary>
        /// Stays one unless a caller or deserialized data sets another value.
        /// </summary>
        public int quantity = 1;
    }
}
