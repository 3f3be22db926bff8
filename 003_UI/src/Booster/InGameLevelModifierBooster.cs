/*
 * Base for boosters that apply a level modifier. In Start it checks the level's active modifiers
 * with CheckType; a match marks the booster as activated before the game and toggles it on.
 * Toggling on without a pre-game activation or in-game purchase queues an ActivateBooster popup at
 * the front instead, plays the default sound, and resets the toggle. The popup's confirm path
 * completes the purchase, sets inGamePurchase, and toggles on again, which then passes through to
 * the base activation.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Booster {
    public abstract class InGameLevelModifierBooster : BaseBooster {
        protected bool preGameActivation;
        protected bool inGamePurchase;
        private bool slideComplete;

        protected abstract bool CheckType(Modifiers.LevelModifier modifier);

        public bool boosterPreActivated {
            get {
                return preGameActivation;
            }
        }

        private void OnSlideoutComplete() {
            GlobalState.EventService.RemoveEventHandler<Slideout.SlideoutCompleteEvent>(OnSlideoutComplete);
            slideComplete = true;
        }

        protected override void OnActivate(bool isOn) {
            // Boosters that were pre-activated or already bought re-enable the booster buttons and
            // continue to the base activation.
            if (inGamePurchase || preGameActivation) {
                GlobalState.EventService.Dispatch(new ActivateBoosterButtonsEvent());
                base.OnActivate(isOn);
            } else {
                // Skipped if that popup already exists, so repeated taps do not queue more popups.
                if (!GlobalState.PopupService.Exists(UI.Popup.PopupType.ActivateBooster)) {
                    GlobalState.PopupService.EnqueueInFront(CreateActivePopupConfig());
                    PlayBoosterDefaultSound();
                    GetComponent<Toggle>().isOn = false;
                }
            }
        }

        protected override void Start() {
            // Registered before base.Start; the handler removes itself on the first slideout
            // completion.
            GlobalState.EventService.AddEventHandler<Slideout.SlideoutCompleteEvent>(OnSlideoutComplete);
            base.Start();
            var level = GetComponentInParent<Level>();
            var modifiers = level.GetActiveModifiers();
            for (int index = 0; index < modifiers.Count; index++) {
                var modifier = modifiers[index];
                if (CheckType(modifier)) {
                    preGameActivation = true;
                    Toggle(true);
                }
            }       
        }

        private UI.Popup.BoosterPopupConfig CreateActivePopupConfig() {
            // On confirm, Unblock runs before the purchase completion; closing the popup only
            // unblocks.
            var affirmativeActions = new List<System.Action>
            {
                Unblock,
                OnPurchasedBoosterCompleteAction
            };
            var closeActions = new List<System.Action>{ Unblock };
            return new UI.Popup.BoosterPopupConfig() {
                Type = UI.Popup.PopupType.ActivateBooster,
                booster = definition,
                headerImageSprite = definition.Icon,
                levelID = -1,
                closeActions = closeActions,
                affirmativeActions = affirmativeActions,
            };
        }

        protected override void OnPurchasedBoosterCompleteAction() {
            Util.FrameUtil.AfterDelay(0.1f, () => {
                base.OnPurchasedBoosterCompleteAction();
                // inGamePurchase is set before the toggle flips, so the following OnActivate takes
                // the pass-through branch.
                inGamePurchase = true;
                GetComponent<Toggle>().isOn = true;
            });
        }
    }
}
