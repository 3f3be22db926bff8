/*
 * Callbacks from the store kit for purchase, consume, restore and initialize outcomes, each with a
 * success and a fail method, plus store-initiated purchases and subscription checks.
 */
using UnityEngine;
using Velvovik.Storekit.api.models;

namespace Velvovik.Storekit.api
{

    public interface IStorekitListener
    {
        void OnPurchaseSuccess(StorekitProduct product);

        void OnPurchaseFail(StorekitProduct product, StorekitFailure failure);

        void OnConsumeSuccess(StorekitProduct product);

        void OnConsumeFail(StorekitProduct product, StorekitFailure failure);

        void OnPurchasesRestoreSuccess();

        void OnPurchasesRestoreFail(StorekitFailure failure);

        void OnInitializeSuccess();

        void OnInitializeFail(StorekitFailure failure);

        void OnPurchaseInitiatedFromStore(StorekitProduct product);

        /// <summary>
        /// active reports the checked subscription's status for the product.
        /// </summary>
        void OnSubscriptionChecked(StorekitProduct product, bool active);
    }
}
