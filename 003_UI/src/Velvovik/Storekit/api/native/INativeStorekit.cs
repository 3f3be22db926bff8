using System.Collections.Generic;
using Velvovik.Core.Context;
using Velvovik.Storekit.api.models;
using UnityEngine;
using System;

namespace Velvovik.Storekit.api.native
{
    public interface INativeStorekit
    {
        /// <summary>
        /// products maps each product id to an int. store is a plain string here, not
        /// StorekitStore.
        /// </summary>
        void Initialize(PluginContext context, IDictionary<string, int> products, string store, string licenseKey, string merchantId);

        bool IsSubscriptionActive(StorekitProduct product);

        /// <summary>
        /// This is void, so its answer can only arrive later through a callback such as
        /// OnSubscriptionChecked.
        /// </summary>
        void IsSubscriptionReallyActive(StorekitProduct product);

        /// <summary>
        /// null or "" is invalid productId throwing ArgumentException
        /// if consume token is null, it will consume only local amount
        /// </summary>
        /// <param name="productId"></param>
        /// <param name="consumeToken"></param>
        void ConsumeProduct(string productId, string consumeToken);

        /// <summary>
        /// null or "" is invalid productId
        /// </summary>
        /// <param name="productId"></param>
        void PurchaseProduct(string productId);

        void RestorePurchases();

        void SetReceiptValidation(bool flag);
    }
}
