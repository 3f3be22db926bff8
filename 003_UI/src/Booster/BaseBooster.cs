/*
 * Base for booster buttons. Activation plays the equip sound, announces the equip, and waits for
 * the next bubble firing. On that firing it spends one of the user's boosters, resets the toggle,
 * and waits for the bubble to settle. After that it dispatches BoosterActivatedEvent with a count
 * of one. The button state is refreshed whenever the user's booster inventory changes; that
 * listener is added in Start and removed in OnDestroy.
 */
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

using Analytics.Events;
using Service;
using State;
using UI;


namespace Booster {
    public abstract class BaseBooster : BoosterToggle {
        [SerializeField] protected AudioClip equipSound;
        [SerializeField] protected Toggle toggle;
        [SerializeField] private Model.Boosters.BoosterType boosterType;
        [SerializeField] public BoosterButtonPopulator boosterButtonPopulator;

        public virtual void Activate() {
            GlobalState.EventService.AddEventHandler<BubbleFiringEvent>(OnBubbleFiring);
            Sound.PlaySoundEvent.Dispatch(equipSound, Sound.SoundCategory.General);
            GlobalState.EventService.Dispatch(new BoosterEquippedEvent(definition.BoosterName));
        }

        /// <summary>
        /// Removing the firing handler is what keeps the booster from being spent when it is turned
        /// off before a shot.
        /// </summary>
        public virtual void Deactivate() {
            GlobalState.EventService.RemoveEventHandler<BubbleFiringEvent>(OnBubbleFiring);
        }

        protected override void Start() {
            base.Start();
            SetupBooster(boosterType);
            GlobalState.User.purchasables.boosters.AddListener(OnBoostersChanged);
        }

        protected override void OnDestroy() {
            base.OnDestroy();
            GlobalState.User.purchasables.boosters.RemoveListener(OnBoostersChanged);
        }

        protected virtual void ResetButton() {
            toggle.isOn = false;
            UpdateButtonState();
        }

        /// <summary>
        /// Destroying DisableSelectableWhenInputBlocked stops later input unblocking from making
        /// the toggle interactable again.
        /// </summary>
        protected void DisableForLevel() {
            toggle.interactable = false;
            Destroy(GetComponent<DisableSelectableWhenInputBlocked>());
        }

        private void OnBubbleFiring() {
            // Each handler in this chain removes itself first, so one activation spends exactly
            // one booster and reports once.
            GlobalState.EventService.RemoveEventHandler<BubbleFiringEvent>(OnBubbleFiring);
            GlobalState.User.purchasables.boosters[definition.BoosterName]--;
            textUpdater.Offset = 0;
            ResetButton();
            GlobalState.EventService.AddEventHandler<BubbleSettledEvent>(OnBubbleSettled);
        }

        private void OnBubbleSettled() {
            GlobalState.EventService.RemoveEventHandler<BubbleSettledEvent>(OnBubbleSettled);
            GlobalState.EventService.Dispatch(new BoosterActivatedEvent(definition.BoosterName, boosterType, 1));
        }

        private void OnBoostersChanged(Observable target) {
            UpdateButtonState();
        }

        public void SetBoosterButtonPopulator(BoosterButtonPopulator boosterPopulator) {
            boosterButtonPopulator = boosterPopulator;
        }
    }
}
