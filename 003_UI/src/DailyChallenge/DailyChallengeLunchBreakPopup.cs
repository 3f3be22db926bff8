/*
 * Offers to end the daily challenge cooldown for a coin price read from config. With enough coins,
 * the price is deducted and the affirmative actions run; the event popup passes one that completes
 * the cooldown. Otherwise, after a short delay, a connection test decides between the store popup,
 * queued in front with this popup's config as Next, and a no-connection popup. Either way the
 * popup closes.
 */
using DailyChallenge;
using Service;
using UI.Popup;
using UnityEngine;
using UnityEngine.UI;
using Util;

namespace DailyChallenge {
	public class DailyChallengeLunchBreakPopup : Popup {

		[SerializeField] private Text priceLabel;
		[SerializeField] private Button speedupButton;
		private int price;

        public override void Setup(PopupConfig genericConfig) {
			base.Setup(genericConfig);

			price = SingletonBehaviour<GlobalState>.Instance.Config.dailyChallengeOfferConfig.cooldownSpeedupPrice;
			priceLabel.text = price.ToString();
		}

		public override void Display() {
			base.Display();

			// Checked at the end of the frame, so a cooldown that ended while this popup was
			// waiting in the queue closes it straight away.
			FrameUtil.AtEndOfFrame(() => {
				if (!GlobalState.DailyChallengeService.IsOnCooldown) CloseIgnoringBlockade();
			});
		}

		public void OnSpeedUp() {
			// Disabled at once so repeated taps cannot start several purchases or connection tests
			// during the delay; the failure paths re-enable it later.
			speedupButton.interactable = false;
			State.Coins coins = GlobalState.User.purchasables.coins;
			// Example: with a price of 50 and 30 coins, the store path runs; with 50 coins, the
			// balance drops to 0 and the purchase goes through.
			if (coins.quantity < price) {
				FrameUtil.AfterDelay (0.3f, () => {
					NetworkUtil.TestConnection(OnTestConnectionResult);                     										
				});
			}
			else {
                coins.quantity -= price;
                Affirmative ();
			} 
		}

        private void OnTestConnectionResult(string error) {
            if (string.IsNullOrEmpty(error)) {
                FrameUtil.AfterDelay(0.3f, () => {
                    PopupService PopupService = GlobalState.PopupService;
                    PopupService.EnqueueInFrontAuxAndClose(new GenericPopupConfig {
                        Type = PopupType.DefaultStore,
                        Priority = PopupPriority.High,
                        Next = this.Config
                    });
                    CRM.Placement.PlacementEvent.Dispatch(CRM.Placement.BasicPlacementType.OutOfCurrency);

                    FrameUtil.AfterDelay(.3f, () => {
                        speedupButton.interactable = true;
                    });
                });
            } else {
                GlobalState.PopupService.Enqueue(new NoConnectionPopupConfig());

                FrameUtil.AfterDelay(.3f, () => {
                    speedupButton.interactable = true;
                });
            }
            Close();
        }
    }
}
