/*
 * Base for in-game booster toggles that spend one booster item on the next shot. Activate plays
 * the equip sound, announces the equip, and waits for BubbleFiringEvent. The first shot takes one
 * item from the user's booster inventory, resets the button, and waits for BubbleSettledEvent,
 * which then reports the booster as activated with a count of one. Calling Deactivate before a
 * shot drops the wait, so no item is spent. The button state also refreshes whenever the booster
 * inventory changes.
 */
using System;
using Analytics.Events;
using Service;
using Spine.Unity;
using State;
using UI;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using Model.Boosters;
using Sound;
using Analytics;

namespace Booster {
	public abstract class BaseBooster : UI.BoosterToggle {

		[SerializeField]
		protected AudioClip equipSound = default;

		[SerializeField]
		protected Toggle toggle = default;

		[SerializeField]
		private BoosterType boosterType = default;

		[SerializeField]
		public BoosterButtonPopulator boosterButtonPopulator = default;

		public virtual void Activate() {
			GlobalState.EventService.AddEventHandler<BubbleFiringEvent>(this.OnBubbleFiring);
			PlaySoundEvent.Dispatch(this.equipSound, SoundCategory.General, 0f, 5);
			GlobalState.EventService.Dispatch(new BoosterEquippedEvent(this.definition.BoosterName));
		}

		public virtual void Deactivate() {
			GlobalState.EventService.RemoveEventHandler<BubbleFiringEvent>(this.OnBubbleFiring);
		}

		protected override void Start() {
			base.Start();

			this.SetupBooster(this.boosterType);
			GlobalState.User.purchasables.boosters.AddListener(this.OnBoostersChanged);
		}

		protected override void OnDestroy() {
			base.OnDestroy();
			GlobalState.User.purchasables.boosters.RemoveListener(this.OnBoostersChanged);
		}

		protected virtual void ResetButton() {
			this.toggle.isOn = false;
			this.UpdateButtonState();
		}

		protected void DisableForLevel() {
			this.toggle.interactable = false;
			// GetComponent also finds subclasses such as DisableSelectableWhenInputBlockedBooster;
			// destroying it stops input unblocking from making the toggle interactable again.
			UnityEngine.Object.Destroy(this.GetComponent<DisableSelectableWhenInputBlocked>());
		}

		void OnBubbleFiring() {
			// Unsubscribed first so that one activation spends exactly one item.
			GlobalState.EventService.RemoveEventHandler<BubbleFiringEvent>(this.OnBubbleFiring);
			var boosters = GlobalState.User.purchasables.boosters;
			boosters[this.definition.BoosterName] -= 1;
			this.textUpdater.Offset = 0;
			this.ResetButton();
			GlobalState.EventService.AddEventHandler<BubbleSettledEvent>(this.OnBubbleSettled);
		}

		void OnBubbleSettled() {
			GlobalState.EventService.RemoveEventHandler<BubbleSettledEvent>(this.OnBubbleSettled);
			GlobalState.EventService.Dispatch(new BoosterActivatedEvent(this.definition.BoosterName, this.boosterType, 1));
		}

		void OnBoostersChanged(Observable target) {
			this.UpdateButtonState();
		}

		public void SetBoosterButtonPopulator(BoosterButtonPopulator boosterPopulator) {
			this.boosterButtonPopulator = boosterPopulator;
		}
	}

	public class BoosterToggledEvent : GameEvent {}
}
