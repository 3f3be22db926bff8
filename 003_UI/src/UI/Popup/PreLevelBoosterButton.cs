/*
 * Pre-level booster toggle that either shows a locked message for an empty slot or sets up a real
 * booster. A real booster records its activation in the scene's pre-level booster list and
 * refreshes when a popup is displayed or inventory changes.
 */
using System.Linq;
using UI.Callbacks;
using UI.Popup;
using UnityEngine;
using UnityEngine.UI;
using Util;

namespace UI.Popup
{
    public sealed class PreLevelBoosterButton : BoosterToggle
    {
        private const string BOOSTER_LOCKED_KEY = "booster_locked_text_";
        private const string EMPTY_BOOSTER_NAME = "comingsoon";

        [SerializeField] private GameObject buyButton;
        [SerializeField] private Localization.LocalizedText unlockText;

        private Model.Boosters.BoosterType boosterType;
        private int levelID;

        public void SetBoosterType(Model.Boosters.BoosterType type, int boosterSlot, int levelID)
        {
            this.boosterType = type;
            this.levelID = levelID;

            if (this.boosterType == Model.Boosters.BoosterType.None)   // Empty booster slot
            {
                // The slot index maps to an enum value by adding 1: slot 0 gives value 1 and slot
                // 1 gives value 2.
                Model.Boosters.BoosterType boosterTypeTmp = (Model.Boosters.BoosterType)(boosterSlot + 1);
                this.definition = boosterFactory.GetDefinition(boosterTypeTmp);
                GameConfig.BoosterConfig.BoosterPurchaseInfo[] infoArray = GlobalState.Instance.Config.boosters.purchaseInfo;
                // First throws if no purchase info has this booster's name.
                var usage = infoArray.First(b => b.boosterName == definition.BoosterName).isPreLevel;
                // Example: when that booster's usage is PreLevel the key is booster_locked_text_
                // plus its name; otherwise it is booster_locked_text_comingsoon.
                string key = BOOSTER_LOCKED_KEY + (usage == Model.Boosters.BoosterUsage.PreLevel ? definition.BoosterName : EMPTY_BOOSTER_NAME);
                unlockText.SetLocalizedText(key);

            }
            else
            {
                SetupBooster(type);

                // Both subscriptions run CheckItem and are removed again in OnDestroy.
                GlobalState.EventService.AddEventHandler<PopupDisplayedEvent>(CheckItem);
                GlobalState.User.purchasables.boosters.AddListener(OnBoostersChanged);
            }
        }

        public void OnBoosterActivated()
        {
            // PreLevelPopup.Setup clears this list, so it holds only the toggles switched on in
            // the current popup.
            GlobalState.SceneService.PreLevelBoosters.Add(this.boosterType);
        }

        public void OnBoosterDeactivated()
        {
            GlobalState.SceneService.PreLevelBoosters.Remove(this.boosterType);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            GlobalState.EventService.RemoveEventHandler<PopupDisplayedEvent>(CheckItem);
            GlobalState.User.purchasables.boosters.RemoveListener(OnBoostersChanged);
        }

        protected override BoosterPopupConfig CreatePurchasePopupConfig()
        {
            BoosterPopupConfig config = base.CreatePurchasePopupConfig();
            // Carries the level into the purchase popup config built by the base class.
            config.levelID = levelID;
            return config;
        }

        private void OnBoostersChanged(Observable target)
        {
            CheckItem();
        }

        public override Registry.BlockadeType BlockadeType
        {
            get {
                return Registry.BlockadeType.None;
            }
        }
    }
}
