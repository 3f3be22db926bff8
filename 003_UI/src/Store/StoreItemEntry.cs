/*
 * Fills one store row from a StoreItem: coin text, price, labels, icon, and golden heart or
 * unlimited lives displays when those bundled items exist. Exactly one of the green and yellow
 * buttons is shown, according to showYellowButton. A click on the shown button runs onClickAction,
 * then enableBlockAction, then BuySKU, unless popup input is blocked at that moment.
 */
using static GameConfig;
using Localization;
using Service;
using System;
using UnityEngine;
using UnityEngine.UI;


namespace Store
{
    public class StoreItemEntry : MonoBehaviour, IStoreItemEntry
    {
        [SerializeField]
        private Text coinText = null;

        [SerializeField]
        private Text greenButtonText = null;

        [SerializeField]
        private Text yellowButtonText = null;

        [SerializeField]
        private Image coinIcon = null;

        [SerializeField]
        private GameObject popularLabel = null;

        [SerializeField]
        private GameObject bestDealLabel = null;

        [SerializeField]
        private GameObject greenButton;

        [SerializeField]
        private GameObject yellowButton;

		[SerializeField]
        private GameObject goldenHeartDisplay;

        [SerializeField]
        private GameObject unlimitedLivesDisplay;

        public void Initialize(StoreConfig.StoreItem storeItem, StoreService store, string postfix, Action enableBlockAction, Action<string> onClickAction)
        {
            string sku = storeItem.sku;

            coinText.text = string.Format("{0} {1}", storeItem.coins, postfix);
            greenButtonText.text = store.LocalizedPriceStringForSKU(sku);
            // Both texts get the price, so whichever button is shown displays it.
            yellowButtonText.text = store.LocalizedPriceStringForSKU(sku);
            popularLabel.SetActive(storeItem.isMostPopular);
            bestDealLabel.SetActive(storeItem.isBestDeal);
            yellowButton.SetActive(storeItem.showYellowButton);
            greenButton.SetActive(!storeItem.showYellowButton);

            // The coin icon is optional; a row without one skips the sprite load.
            if (coinIcon != null)
            {
                coinIcon.sprite = GlobalState.AssetService.LoadAsset<Sprite>(storeItem.imageName);
            }

			// FindIndex returns the first golden_heart entry, or -1. When the entry is absent, the
			// display keeps whatever active state it already had.
			int goldenHeartIndex = Array.FindIndex(storeItem.bundledItems, x => x.itemID == "golden_heart");

			if (goldenHeartIndex != -1)
            {
                goldenHeartDisplay.SetActive(true);
                var display = goldenHeartDisplay.GetComponent<GoldenHeartStoreEntryDisplay>();
                display.Setup(storeItem.bundledItems[goldenHeartIndex].quantity);
            }

            int unlimitedLivesIndex = Array.FindIndex(storeItem.bundledItems, x => x.itemID == "unlimited_lives");

            if (unlimitedLivesIndex != -1)
            {
                unlimitedLivesDisplay.SetActive(true);
                var display = unlimitedLivesDisplay.GetComponent<UnlimitedLivesStoreEntryDisplay>();
                var quantity = storeItem.bundledItems[unlimitedLivesIndex].quantity;
                // The quantity is passed raw. The unlimited lives display treats it as seconds and
                // shows whole hours, for example 7200 shows as 2.
                display.Setup(quantity);
            }

			// The listener goes on the same button that was made visible above.
			var buttonObj = storeItem.showYellowButton ? yellowButton : greenButton;
			var button = buttonObj.GetComponent<Button>();

			// Each call to Initialize adds a further listener to this button.
			button.onClick.AddListener(() =>
            {
                // The blockade is checked when the click happens, not when the row is set up.
                if (!GlobalState.Blockade.PopupInputBlocked)
                {
                    onClickAction(storeItem.sku);
                    enableBlockAction();

                    // The captured sku is the same value as storeItem.sku.
                    store.BuySKU(sku);
                }
            });
        }
    }
}
