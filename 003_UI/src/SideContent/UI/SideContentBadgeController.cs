/*
 * Drives one badge button whose behavior depends on where the player is. Inside the side-content
 * section, both the button and the Android back button return to the main map. Elsewhere, a click
 * continues a completed event or opens the event popup. Start picks which set of objects to show
 * and, only in the side-content section, subscribes to the back button; OnDestroy unsubscribes.
 */
using Android;
using LiveEvents;
using LiveEvents.Events;
using LiveEvents.UI;
using UnityEngine;
using Util;

namespace SideContent.UI
{
    /// <summary>
    /// SideContentBadgeController is the verbose way to launch the EventPopup for SideContent
    /// </summary>
    public class SideContentBadgeController : LiveEventPopupLauncher
    {
        [SerializeField] private Animator animator;
        
        [SerializeField]
        private UnityEngine.Events.UnityEvent ShowNormalObjects;
        [SerializeField]
        private UnityEngine.Events.UnityEvent ShowExitObjects;
        
        public void ButtonAction()
        {
            // The section is checked on every click, so the same badge works on the main map and
            // on the side-content map.
            if (SingletonBehaviour<GlobalState>.Instance.CurrentGameSection == GameSection.SideContent)
            {
                SendClickEvent();
                ReturnToMainMap();
            }
            else if (GlobalState.LiveEventService.Events[eventKey].Complete)
            {
                SendClickEvent();
                GlobalState.EventService.Dispatch(new LiveEventContinueEvent());
            }
            else
            {
                LaunchPopup();
            }
        }

        private void Start()
        {
            if (SingletonBehaviour<GlobalState>.Instance.CurrentGameSection == GameSection.SideContent)
            {
                GlobalState.EventService.AddEventHandler<AndroidBackButtonEvent>(OnAndroidBackButton);
                ShowExitObjects.Invoke();
            }
            else
            {
                ShowNormalObjects.Invoke();   
            }
        }

        private void OnDestroy()
        {
            GlobalState.EventService.RemoveEventHandler<AndroidBackButtonEvent>(OnAndroidBackButton);
        }

        private void OnAndroidBackButton(AndroidBackButtonEvent gameEvent)
        {
            // Back presses that do not carry quitLevel are ignored here.
            if (gameEvent.quitLevel)
            {
                ReturnToMainMap();
            }
        }

        private static void ReturnToMainMap()
        {
            GlobalState.EventService.Dispatch(new ReturnToMainMapEvent());
        }
    }
}
