/*
 * Booster button that turns the next shot into a special bubble. Activating registers a shot
 * modifier made of ConvertToBooster, a reusable overlay and optional aim-line colours. It also
 * flags the aim line and re-enables the booster buttons. The button reacts to shot-modifier
 * events: the None type locks it, and removal of its own modifier tears down the overlay and
 * untoggles the button shortly after. Blockade events and power-up activation switch its input off
 * until it is restored.
 */
using System;
using UI;
using UnityEngine;
using UnityEngine.UI;

using Service;
using State;

namespace Booster {
    public class InGameBoosterButton : BaseBooster {
        [SerializeField] protected BubbleDefinition shooterDefinition;
        [SerializeField] private GameObject overlay;
        [SerializeField] private DisableSelectableWhenInputBlocked inputBlocker;
        [SerializeField] private ShotModifierType modifierType;
       
        private GameObject instantiatedOverlay;
        private BubbleModifierController modifiers;

        public override void Activate() {
            base.Activate();
            // The overlay is reused across toggles until ConvertToBooster consumes it; the next
            // activation then creates a new one.
            instantiatedOverlay = instantiatedOverlay
                ?? Instantiate(overlay);
            // GetAimLineColors returns null here; subclasses such as RainbowBooster supply the
            // colours.
            modifiers.Add(ConvertToBooster, modifierType, instantiatedOverlay, GetAimLineColors());
            boosterButtonPopulator.aimLine.isFireworkActive = true;
            GlobalState.EventService.Dispatch(new ActivateBoosterButtonsEvent());
        }

        /// <summary>
        /// Removal of the base firing handler is left to OnRemoveShotModifier rather than done
        /// here.
        /// </summary>
        public override void Deactivate() {
            modifiers.Remove(modifierType);
            boosterButtonPopulator.aimLine.isFireworkActive = false;
        }

        protected override void Start() {
            modifiers = FindObjectOfType<BubbleModifierController>();

            var services = GlobalState.EventService;
            services.AddEventHandler<AddShotModifierEvent>(OnAddShotModifier);
            services.AddEventHandler<RemoveShotModifierEvent>(OnRemoveShotModifier);
            services.AddEventHandler<PowerUps.ActivatePowerUpEvent>(OnActivatePowerUp);

            // While shot modifiers are blocked the selectable is switched off, and unblocking
            // switches it back on.
            services.AddEventHandler<Registry.BlockadeEvent.ShotModifiersBlocked>(() => {
                ToggleInputBlocker(false);
            });
            services.AddEventHandler<Registry.BlockadeEvent.ShotModifiersUnblocked>(() => {
                ToggleInputBlocker(true);
            });
            base.Start();
        }

        private void ToggleInputBlocker(bool status) {
            inputBlocker.SelectableEnabled = status;
        }

        protected virtual void ConvertToBooster(GameObject bubble) {
            var model = bubble.GetComponent<BubbleModelBehaviour>().Model;
            // The model's type and colour are taken from the new definition, so all three match
            // after conversion.
            model.definition = shooterDefinition;                 
            model.type = model.definition.Type;
            model.ChangeColorButNotCounts(model.definition.Color);

            bubble.AddComponent<BreakOnDeactivate>();
            // Clearing the reference means the next Activate creates a new overlay instead of
            // reusing this one.
            instantiatedOverlay = null;
        }

        protected virtual Color[] GetAimLineColors() {
            return null;
        }

        private void OnAddShotModifier(AddShotModifierEvent gameEvent) {
            // Only the None modifier type locks this toggle; modifiers of other types leave it
            // interactable.
            if (gameEvent.type == ShotModifierType.None) {
                toggle.interactable = false;
            }
        }

        private void OnRemoveShotModifier(RemoveShotModifierEvent gameEvent) {
            // The handler acts only for its own modifier type, and only while an overlay is
            // pending.
            if (gameEvent.type == modifierType && instantiatedOverlay) {
                instantiatedOverlay = null;
                gameEvent.animation.SetActive(false);
                Destroy(gameEvent.animation);
                // After 0.1 s the toggle is switched off and the base Deactivate removes the
                // firing handler.
                Util.FrameUtil.AfterDelay(0.1f, () => {
                    Toggle(false);
                    base.Deactivate();
                });
            }
        }

        private void OnActivatePowerUp() {
            // A power-up deactivates and locks this booster. The handler then replaces itself with
            // a one-shot BubbleFiredEvent handler, and OnBubbleFired swaps back and unlocks, so
            // this runs at most once per shot.
            if (inputBlocker != null) {
                Deactivate();
                ToggleInputBlocker(false);
                GlobalState.EventService.RemoveEventHandler<PowerUps.ActivatePowerUpEvent>(OnActivatePowerUp);
                GlobalState.EventService.AddEventHandler<BubbleFiredEvent>(OnBubbleFired);
            }
        }

        private void OnBubbleFired() {
            GlobalState.EventService.RemoveEventHandler<BubbleFiredEvent>(OnBubbleFired);
            GlobalState.EventService.AddEventHandler<PowerUps.ActivatePowerUpEvent>(OnActivatePowerUp);
            ToggleInputBlocker(true);
        }

        protected override void OnPurchasedBoosterCompleteAction() {
            // After a 0.1 s delay the purchase completion runs and the toggle is switched on.
            Util.FrameUtil.AfterDelay(0.1f, () => {
                base.OnPurchasedBoosterCompleteAction();
                GetComponent<Toggle>().isOn = true;
            });
        }
    }
}
