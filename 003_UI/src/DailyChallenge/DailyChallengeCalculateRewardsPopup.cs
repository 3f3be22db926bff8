/*
 * Shows a waiting state while the daily challenge service works out the final rewards. On success
 * the popup closes itself; on failure it switches to an error view with retry and close buttons.
 * Setup and OnRetry both go through CalculateRewards, which subscribes for the result event and
 * then asks the service. The handler unsubscribes before acting, so each request is handled once.
 */
using DailyChallenge;
using UI.Popup;
using UnityEngine;
using Util;

namespace DailyChallenge {
    public class DailyChallengeCalculateRewardsPopup : Popup {

        [SerializeField] private GameObject description;
        [SerializeField] private GameObject errorMessage;
        [SerializeField] private GameObject buttons;
        [SerializeField] private GameObject loadingBubbles;

        public override void Setup(PopupConfig genericConfig) {
            base.Setup(genericConfig);

            CalculateRewards();
        }

        private void CalculateRewards() {
            // The handler is subscribed before the request so that a result dispatched during
            // CalculateFinalRewards can still be caught.
            GlobalState.EventService.AddEventHandler<DailyChallengeRewardsCheckedEvent>(OnCalculateRewardsResponse);
            GlobalState.DailyChallengeService.CalculateFinalRewards();
        }

        private void OnCalculateRewardsResponse(DailyChallengeRewardsCheckedEvent dailyChallengeRewardsCheckedEvent) {
            // Removing the handler first means a retry's new subscription is the only one alive,
            // so handlers do not stack up across retries.
            GlobalState.EventService.RemoveEventHandler<DailyChallengeRewardsCheckedEvent>(OnCalculateRewardsResponse);
            if (dailyChallengeRewardsCheckedEvent.success) {
                CloseIgnoringBlockade();
            } else {
                description.SetActive(false);
                errorMessage.SetActive(true);
                buttons.SetActive(true);
                loadingBubbles.SetActive(false);
            }
        }

        /// <summary>
        /// Restores the loading view that the failure branch hid, then repeats the request with a
        /// fresh subscription.
        /// </summary>
        public void OnRetry() {
            description.SetActive(true);
            errorMessage.SetActive(false);
            buttons.SetActive(false);
            loadingBubbles.SetActive(true);
            CalculateRewards();
        }

        public void OnClose() {
            Close();
        }
    }
}
