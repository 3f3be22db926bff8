/*
 * Builds the product details for one SKU. It finds the store item in the global config and lists
 * its coins and each bundled item, with every quantity as a string. These are packed together with
 * the user's max level and a scene flag.
 */
using Velvovik.Storekit.api.models;
using System.Collections.Generic;

namespace Store.Details
{
    public class StorekitProductDetailsProvider : IProductDetailsProvider
    {
        public StorekitProductDetails GetProductDetails(string productId)
        {
            // FindStoreItem uses First, so an SKU missing from the config throws here.
            var item = StoreHelper.FindStoreItem(Util.SingletonBehaviour<GlobalState>.Instance.Config.stores, productId);
            var items = new List<StorekitItemDetails>();
            var price = GlobalState.User.purchasables.coins.quantity + item.coins;
            items.Add(new StorekitItemDetails("coins", item.coins.ToString()));

            foreach (var bundledItem in item.bundledItems)
            {
                var quantity = bundledItem.quantity.ToString();
                // An unlimited_lives entry is always reported with quantity "1", whatever amount
                // is configured.
                if (bundledItem.itemID == "unlimited_lives")
                {
                    quantity = "1";
                }
                items.Add(new StorekitItemDetails(bundledItem.itemID, quantity));
            }

            // The second argument is "0" when the active scene is named Map and "1" for any other
            // scene.
            if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Map")
            {
                return new StorekitProductDetails(GlobalState.User.maxLevel.ToString(), 0.ToString(), string.Empty, items);
            }
            else
            {
                return new StorekitProductDetails(GlobalState.User.maxLevel.ToString(), 1.ToString(), string.Empty, items);
            }
        }
    }
}
