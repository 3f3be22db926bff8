/*
 * Fills one V2 store row: a translated upper-case title, the price, the bundle image, and discount
 * and multiplier badges that appear only for positive values. It also creates one container per
 * bundled item. The purchase click follows the same blocked-input check and call order as the
 * older store row.
 */
using static GameConfig;
using Localization;
using Service;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Store
{
    public class StoreItemV2Entry : MonoBehaviour, IStoreItemEntry
    {
        [SerializeField]
        private Text titleText;

        [SerializeField]
        private Text discountText;


        [SerializeField]
        private Text multiplierText;

        [SerializeField]
        private Text multiplierMoreText;

        [SerializeField]
        private Text coinText = null;

        [SerializeField]
        private Text buttonText = null;

        [SerializeField]
        private GameObject button;

        [SerializeField]
        private Image bundleImage;

        [SerializeField]
        private Transform verticalContainer = null;

		[SerializeField]
		private Transform groupContainer = null;

		[SerializeField]
		private GameObject StoreItemContainerPrefab = null;

		[SerializeField]
		private GameObject StoreItemContainerSmallPrefab = null;

		[SerializeField]
		private GameObject discountBadge;

		[SerializeField]
		private GameObject multiplierBadge;

		private const string DISCOUNT_PERSENTAGE_KEY = "popup_coinstore_discount";
		private const string MULTIPLIER_MORE_KEY = "popup_coinstore_more";

		public void Initialize(StoreConfig.StoreItem storeItem, StoreService store, string postfix, Action enableBlockAction, Action<string> onClickAction)
		{
			string sku = storeItem.sku;

			coinText.text = string.Format("{0} {1}", storeItem.coins, postfix);

			titleText.text = GlobalState.TranslationService.GetTranslationForKey(storeItem.titleKey).ToUpper();
			buttonText.text = store.LocalizedPriceStringForSKU(sku);

			bundleImage.sprite = GlobalState.AssetService.LoadAsset<Sprite>(storeItem.imageName);

            discountBadge.SetActive(storeItem.discountPercentage > 0);
            string localzitionDiscount = GlobalState.TranslationService.GetTranslationForKey(DISCOUNT_PERSENTAGE_KEY);
            // The translated text is used as the format string with the percentage as its first
            // argument. It is set even when the badge is hidden.
            discountText.text = string.Format(localzitionDiscount, storeItem.discountPercentage);

			multiplierBadge.SetActive(storeItem.multiplierCountBadge > 0);
			// For example, a badge count of 3 gives "3X".
			multiplierText.text = storeItem.multiplierCountBadge.ToString() + "X";

            multiplierMoreText.text = GlobalState.TranslationService.GetTranslationForKey(MULTIPLIER_MORE_KEY).ToUpper();

			GameObject containerPrefab = this.StoreItemContainerPrefab;
			Transform container = verticalContainer;

			// More than three bundled items switches to the small prefab in the group container.
			// For example, 4 items use the small layout and 3 items use the vertical one.
			if(storeItem.bundledItems.Length > 3)
			{
				containerPrefab = this.StoreItemContainerSmallPrefab;
				container = groupContainer;
			}

			foreach (var item in storeItem.bundledItems)
			{
				// Passing false places the instance by its local transform under the container.
				// Every call to Initialize adds new children.
				GameObject obj = Instantiate(containerPrefab, container, false);

				StoreSingleItemContainer storeElement = obj.GetComponent<StoreSingleItemContainer>();
				storeElement.SetIconImage(item.itemID);
				
				if (item.itemID == "unlimited_lives")
				{
					// The unlimited lives quantity is in seconds, and integer division yields
					// whole hours. For example, 5400 becomes 1.
					int hourCount = item.quantity / 3600;
					storeElement.SetQuantity(hourCount);
				}
				else
				{
					storeElement.SetQuantity(item.quantity);
				}
			}
			
            // Each call to Initialize adds a further click listener.
            var buttonComp = button.GetComponent<Button>();

            buttonComp.onClick.AddListener(() =>
            {
                if (!GlobalState.Blockade.PopupInputBlocked)
                {
                    onClickAction(storeItem.sku);
                    enableBlockAction();

                    store.BuySKU(sku);
                }
            });
        }

        private void OnEnable()
        {
        }
	}
}
