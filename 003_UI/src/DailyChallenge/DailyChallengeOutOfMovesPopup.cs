/*
 * Offers extra moves for coins when a daily challenge play runs out of moves. It shows the current
 * rescue count and, after the first play of the level, the top count. The move amount and price
 * come from config. Finishing queues the level-completed popup. Paying deducts coins, dispatches a
 * purchased-moves event after a delay and runs the affirmative actions. When coins are short, a
 * connection test leads to the store or a no-connection popup, and the popup closes.
 */
using DailyChallenge;
using Service;
using UI.Popup;
using UnityEngine;
using UnityEngine.UI;
using Util;

namespace DailyChallenge {
	public class DailyChallengeOutOfMovesPopup : Popup {

        [SerializeField] private GameObject firstPlayerBirdsRescuedContainer;
        [SerializeField] private Text firstPlayerBirdsRescuedLabel;
		[SerializeField] private Text currentBirdsRescuedLabel;
		[SerializeField] private Text movesAmountLabel;
		[SerializeField] private Text priceLabel;
		private int price;
        /// <summary>
        /// Guards OnPlayOn against repeated taps; it is cleared again only on the not-enough-coins
        /// paths.
        /// </summary>
        private bool tappedOnce = false;

        public override void Setup(PopupConfig genericConfig) {
			base.Setup(genericConfig);

            var dailyChallengeService = GlobalState.DailyChallengeService;
            var config = Util.SingletonBehaviour<GlobalState>.Instance.Config;

            price = config.dailyChallengeOfferConfig.extraMovesPrice;

            // The top score is only shown once the level has been played before; the container
            // otherwise keeps its inspector state.
            if (!dailyChallengeService.IsCurrentLevelFirstPlay()) {
                firstPlayerBirdsRescuedLabel.text = dailyChallengeService.CurrentLevelTopBirdsRescued().ToString();
                firstPlayerBirdsRescuedContainer.SetActive(true);
            }

            currentBirdsRescuedLabel.text = dailyChallengeService.BirdsRescuedThisPlay.ToString();

            // The label is prefixed with a plus, so an award of 5 reads "+5".
            movesAmountLabel.text = "+" + config.purchasables.boughtMovesAwarded.ToString();
            priceLabel.text = price.ToString();
        }

        public void OnFinish() {
			PopupService popupService = GlobalState.PopupService;
			popupService.Enqueue(new GenericPopupConfig {
				Type = PopupType.DailyChallengeLevelCompleted
			});

			Close();
		}

		public void OnPlayOn() {
            // A second tap is ignored until tappedOnce is reset. After a successful purchase it is
            // never reset, since the popup closes through Affirmative.
            if (tappedOnce) return;
            tappedOnce = true;
			State.Coins coins = GlobalState.User.purchasables.coins;
			if (coins.quantity < price) {
				FrameUtil.AfterDelay (0.3f, () => {
					NetworkUtil.TestConnection(OnTestConnectionResult);
                });
			}
			else {
                coins.quantity -= price;
                FrameUtil.AfterDelay (0.3f, () => {
					// The purchased-moves event is dispatched after a short delay, while
					// Affirmative runs immediately.
					GlobalState.EventService.Dispatch(new PurchasedExtraMovesEvent(0));
				});
				Affirmative ();
			} 
		}

        private void OnTestConnectionResult(string error) {
            if (string.IsNullOrEmpty(error)) {
                FrameUtil.AfterDelay(0.3f, () => {
                    PopupService PopupService = GlobalState.PopupService;
                    // The store goes in front with this popup's config as Next, unlike the lunch
                    // break popup, which uses EnqueueInFrontAuxAndClose.
                    PopupService.EnqueueInFront(new GenericPopupConfig {
                        Type = PopupType.DefaultStore,
                        Priority = PopupPriority.High,
                        Next = this.Config
                    });
                    CRM.Placement.PlacementEvent.Dispatch(CRM.Placement.BasicPlacementType.OutOfCurrency);

                    FrameUtil.AfterDelay(.3f, () => {
                        tappedOnce = false;
                    });
                });
            } else {
                GlobalState.PopupService.Enqueue(new NoConnectionPopupConfig());

                FrameUtil.AfterDelay(.3f, () => {
                    tappedOnce = false;
                });
            }
            // Runs in both branches, before the delayed store enqueue and the flag reset.
            Close();
        }
	}
}
