/*
 * Fills a booster popup from a BoosterPopupConfig before the base popup setup runs. It sets the
 * header sprite, then builds the title and body localization keys from the booster's name.
 */
using UnityEngine;
using UnityEngine.UI;
using Localization;
using Util;

namespace UI.Popup
{
    public class ActivateBoosterPopup : Popup
    {
        /// <summary>
        /// Each prefix is joined with BoosterName, e.g. a booster named X gives the keys
        /// booster_name_X and popup_pu_purchase_booster_X.
        /// </summary>
        private const string KEY_BODY = "popup_pu_purchase_booster_";
        private const string KEY_TITLE = "booster_name_";
        private const string TOP_ICON_KEY = "_powerup";

        [SerializeField]
        private LocalizedText titleText;

        [SerializeField]
        private LocalizedText descriptionText;

        [SerializeField]
        private Image topImage;

        private BoosterPopupConfig specificConfig;

        public override void Setup(PopupConfig genericConfig)
        {
            // Precondition: the config must be a BoosterPopupConfig, otherwise the as-cast yields
            // null and the next line throws.
            specificConfig = genericConfig as BoosterPopupConfig;

            Model.Boosters.BoosterDefinition booster = specificConfig.booster;
            topImage.sprite = specificConfig.headerImageSprite;
            titleText.SetLocalizedText(KEY_TITLE + booster.BoosterName);
            descriptionText.SetLocalizedText(KEY_BODY + booster.BoosterName);
            
            base.Setup(genericConfig);
        }
    }
}
