/*
 * Runs the side-content badge. Inside the side-content section it shows the exit objects and
 * returns to the main map on tap, or when the Android back button quits the level. Outside it, a
 * tap goes straight into a completed event or launches the event popup.
 */
using UnityEngine.Events;
using Questing;
using Android;
using LiveEvents;
using Questing.Goals;
using LiveEvents.UI;
using LiveEvents.Events;
using UnityEngine;

namespace SideContent.UI {
    public class SideContentBadgeController : LiveEventPopupLauncher {
        [SerializeField] private Animator animator;
        [SerializeField] private UnityEvent ShowNormalObjects;
        [SerializeField] private UnityEvent ShowExitObjects;

        public void ButtonAction() {
            if(SingletonBehaviour<GlobalState>.Instance.CurrentGameSection == GameSection.SideContent) {
                SendClickEvent();
                ReturnToMainMap();
            }
            else if(GlobalState.LiveEventService.Events[eventKey].Complete) {
                SendClickEvent();
                GlobalState.EventService.Dispatch<LiveEventContinueEvent>(new LiveEventContinueEvent());
            }
            else {
                LaunchPopup();
            }
        }

        private void Start() {
            if(SingletonBehaviour<GlobalState>.Instance.CurrentGameSection == GameSection.SideContent) {
                // The back-button handler is only added inside side content, but OnDestroy removes
                // it in every case.
                GlobalState.EventService.AddEventHandler<AndroidBackButtonEvent>(OnAndroidBackButton);
                ShowExitObjects.Invoke();
            }
            else {
                ShowNormalObjects.Invoke();
            }
        }

        private void OnDestroy() {
            GlobalState.EventService.RemoveEventHandler<AndroidBackButtonEvent>(OnAndroidBackButton);
        }

        private void OnAndroidBackButton(AndroidBackButtonEvent gameEvent) {
            // Only back presses that quit the level return to the main map.
            if(gameEvent.quitLevel) {
                ReturnToMainMap();
            }
        }

        private static void ReturnToMainMap() {
            GlobalState.EventService.Dispatch<ReturnToMainMapEvent>(new ReturnToMainMapEvent());
        }
    }
}
