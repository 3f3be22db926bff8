/*
 * Popup that offers one booster for purchase. Setup wires BuyBooster into the affirmative actions,
 * reads the booster's price from the purchase config, and fills the header image, title,
 * description and cost before base setup.
 */
using System;
using System.Linq;
using UI.Callbacks;
using UI.Popup;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Popup
{
    public class PurchaseBoosterPopup : Popup
    {
        private const string KEY_BODY = "popup_pu_purchase_booster_";
        private const string KEY_TITLE = "booster_name_";
        private const string TOP_ICON_KEY = "_powerup";

        [SerializeField] private Localization.LocalizedText titleText;
        [SerializeField] private Localization.LocalizedText descriptionText;
        [SerializeField] private Text buyCostText;
        [SerializeField] private Image topImage;

        public BoosterPopupConfig specificConfig;

        private int cost;

        public override void Setup(PopupConfig genericConfig)
        {
            this.specificConfig = genericConfig as BoosterPopupConfig;

            // specific popup, so always add BuyBooster. But check there's not one already provided
            if (genericConfig.affirmativeActions == null)
            {
                genericConfig.affirmativeActions = new System.Collections.Generic.List<System.Action> { BuyBooster };
            }
            else
            {
                // Matched by method name and replaced, so a reused config triggers a single
                // purchase bound to this instance; SingleOrDefault throws if more than one
                // matches.
                System.Action buyAction = genericConfig.affirmativeActions.SingleOrDefault(r => r.Method.Name == "BuyBooster");
                if (buyAction != null)
                {
                    genericConfig.affirmativeActions.Remove(buyAction);
                }
                genericConfig.affirmativeActions.Add(BuyBooster);
            }

            GameConfig.BoosterConfig.BoosterPurchaseInfo[] infoArray = GlobalState.Instance.Config.boosters.purchaseInfo;
            var boosterName = specificConfig.booster.BoosterName;
            // First throws if the config lists no purchase info for this booster name.
            cost = infoArray.First(b => b.boosterName == boosterName).purchasePrice;

            this.topImage.sprite = specificConfig.headerImageSprite;  
            this.titleText.SetLocalizedText(KEY_TITLE + boosterName);
            this.descriptionText.SetLocalizedText(KEY_BODY + boosterName);
            this.buyCostText.text = this.cost.ToString();

            // Runs last, after the action list is final.
            base.Setup(genericConfig);
        }

        private void BuyBooster()
        {
            // The purchase is handed to PurchaseBoosters with this popup's config.
            PurchaseBoosters.BuyBooster(specificConfig);
        }
    }
}
