/*
 * Shows the result of a coin purchase: the formatted coin amount, a banner and, for bundles, one
 * tile per bundled item. The Show overloads fill the content and activate the object.
 * AddStoreItemsToContent destroys tiles from an earlier showing before it creates new ones. Hide
 * dispatches the purchase as a ReceiveCoinsEvent, using the amount stored by Show, and starts one
 * of two coin explosions picked by that amount.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Localization;

namespace UI.Popup
{
    public class CoinsPurchasedPopup : MonoBehaviour
    {
        [SerializeField]
        private LocalizedText bodyLabelField;

        /// <summary>
        /// Coin amounts at or above this value play the larger explosion in Hide.
        /// </summary>
        [SerializeField]
        private int coinThreasholdForMore;

        [SerializeField]
        private GameObject coinExplosion;

        [SerializeField]
        private GameObject coinExplosionMore;

        [SerializeField]
        private GameObject UnlimitedLivesCutout;

        [SerializeField]
        private GameObject purchaseItemPrefab;

        [SerializeField]
        private GameObject purchaseItemContent;

        [SerializeField]
        private Sprite infiniteImageUnlimitedLive;

        [SerializeField]
        private Sprite heartImageUnlimitedLive;

        [SerializeField]
        private LocalizedText bannerText;

        /// <summary>
        /// Kept from the last Show call so Hide can report the same amount.
        /// </summary>
        private int coinAmount;

        private const string BANNER_BUNDLE_RECEIVED = "popup_coinstore_bundle_received";
        private const string POPUP_COIN_RECEIVED = "popup_purchase_success_title";

        /// <summary>
        /// Tiles created for the current showing; PruneStoreItems destroys them before the next
        /// one.
        /// </summary>
        private List<GameObject> storeItems = new List<GameObject>();

        public Animator Animator { get; private set; }

        void Awake()
        {
            this.Animator = GetComponent<Animator>();
        }

        public void Show(int coinAmount)
        {
            // Plain coin purchase without the unlimited-lives cutout.
            Show(coinAmount, false);
        }

        public void Show(int coinAmount, bool hasUnlimtedLives)
        {
            this.coinAmount = coinAmount;
            gameObject.SetActive(true);

            UnlimitedLivesCutout.SetActive(hasUnlimtedLives);
            // N0 adds group separators and drops decimals, e.g. 12500 shows as 12,500 under an
            // English culture.
            bodyLabelField.ReformatText(coinAmount.ToString("N0"));
            purchaseItemContent.SetActive(false);
            bannerText.SetLocalizedText(POPUP_COIN_RECEIVED);
        }

        public void Show(int coinAmount, GameConfig.StoreConfig.BundledItem[] items)
        {
            this.coinAmount = coinAmount;
            gameObject.SetActive(true);
            bodyLabelField.ReformatText(coinAmount.ToString("N0"));

            UnlimitedLivesCutout.SetActive(false);
            purchaseItemContent.SetActive(true);

            // An empty item array hides the content again and keeps the plain coins banner.
            AddStoreItemsToContent(items);

            bannerText.SetLocalizedText(items.Length == 0 ? 
                POPUP_COIN_RECEIVED : 
                BANNER_BUNDLE_RECEIVED);
        }

        private GameConfig.StoreConfig.BundledItem[] RemoveUnlimitedLives(GameConfig.StoreConfig.BundledItem[] items)
        {
            // While lives can still be lost, the items are returned unchanged. Otherwise every
            // unlimited_lives entry is dropped, e.g. [a, unlimited_lives, b] becomes [a, b].
            if (GlobalState.User.purchasables.hearts.CanLoseLives)
            {
                return items;
            }

            var itemsWithoutLives = new List<GameConfig.StoreConfig.BundledItem>();
            foreach (var item in items)
            {
                if (item.itemID != "unlimited_lives")
                {
                    itemsWithoutLives.Add(item);
                }
            }

            return itemsWithoutLives.ToArray();
        }

        private void AddStoreItemsToContent(GameConfig.StoreConfig.BundledItem[] items)
        {
            // Clears tiles from a previous Show so repeated calls do not stack items.
            PruneStoreItems();

            string quantityAsString;
            Sprite spriteToUseInImage = null;
            Sprite infinitySign = null;

            foreach (var i in items)
            {
                var item = i;
                
                if (item.itemID == "unlimited_lives")
                {
                    // The quantity is treated as seconds and truncated to whole hours: 7200 gives
                    // 2HRS and 5400 gives 1HRS.
                    int hours = item.quantity / 3600;

                    spriteToUseInImage = heartImageUnlimitedLive;
                    infinitySign = infiniteImageUnlimitedLive;

                    quantityAsString = hours.ToString() + "HRS";
                }
                else
                {
                    // Other items use an icon asset named after the item ID with an _icon suffix,
                    // and show their count, e.g. x3.
                    spriteToUseInImage = GlobalState.AssetService.LoadAsset<Sprite>(item.itemID + "_icon");
                    quantityAsString = "x" + item.quantity.ToString();
                    // Reset for each item so an infinity sign from an earlier unlimited-lives tile
                    // is not carried onto this one.
                    infinitySign = null;
                }

                // worldPositionStays false keeps the prefab's local layout inside the content
                // container.
                GameObject itemObject = GameObject.Instantiate(purchaseItemPrefab, purchaseItemContent.transform, false);
                PurchaseItemConfig config = itemObject.GetComponent<PurchaseItemConfig>();

                config.Setup(spriteToUseInImage, infinitySign, quantityAsString);

                storeItems.Add(itemObject);
            }

            // Hides the content area when no tile was created.
            if (storeItems.Count == 0)
            {
                purchaseItemContent.SetActive(false);
            }
        }

        private void PruneStoreItems()
        {
            foreach (GameObject go in storeItems)
            {
                GameObject.Destroy(go);
            }

            storeItems.Clear();
        }

        public void Hide()
        {
            // The event carries the amount stored by Show, with source Purchase.
            ReceiveCoinsEvent evt = new ReceiveCoinsEvent(coinAmount, ReceiveCoinsEvent.Source.Purchase);
            GlobalState.EventService.Dispatch<ReceiveCoinsEvent>(evt);

            // E.g. with a threshold of 1000, 1000 coins play the larger explosion and 999 the
            // regular one.
            GameObject explosion = coinAmount >= coinThreasholdForMore ? coinExplosionMore : coinExplosion;
            explosion.SetActive(true);
        }
    }
}
