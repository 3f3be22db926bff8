/*
 * Switches the game between the normal map and the side-content world through events. Start copies
 * the inspector world and theme into static fields, because the static OnContinue and
 * ReturnToMainMap read them and other classes call ReturnToMainMap directly. Continuing enters the
 * side-content section, applies the theme and jumps to that world. Returning sets the normal
 * section, removes the theme, jumps to the world for the user's max level and restores the
 * backed-up popup.
 */
using System;
using LiveEvents;
using LiveEvents.Events;
using UI.Map;
using UI.Popup;
using UnityEngine;
using Util;

namespace SideContent {
    public class OpenSideContentMap : LiveEventInitializer {
        private static int worldID = 1;
        private static string theme;

        [SerializeField] private int world = 10000;
        [SerializeField] private string themeFactory;

        public static bool InMap() {
            return SingletonBehaviour<GlobalState>.Instance.CurrentGameSection == GameSection.SideContent;
        }

        private void Start() {
            worldID = world;
            theme = themeFactory;

            var eventService = GlobalState.EventService;

            Action OnContinueEvent = OnContinue;

            eventService.Persistent.AddEventHandler<LiveEventContinueEvent>(OnContinueEvent);
            eventService.Persistent.AddEventHandler<ReturnToMainMapEvent>(OnReturnToMainMap);
            eventService.Persistent.AddEventHandler<GoToWorldEvent>(GoToWorld);
        }

        protected override void OnDestroy() {
            base.OnDestroy();

            var eventService = GlobalState.EventService;

            Action OnCompleteEvent = OnContinue;

            eventService.RemoveEventHandler<LiveEventCompleteEvent>(OnCompleteEvent);
            eventService.RemoveEventHandler<ReturnToMainMapEvent>(OnReturnToMainMap);
            eventService.RemoveEventHandler<GoToWorldEvent>(GoToWorld);
        }

        private void GoToWorld(GoToWorldEvent gameEvent) {
           
            // Leaving for any other world while in side content switches back to the normal
            // section and theme, but without the world jump that ReturnToMainMap does.
            if(InMap() && gameEvent.worldID != world) {
                SingletonBehaviour<GlobalState>.Instance.CurrentGameSection = GameSection.Normal;
                GlobalState.PopupService.RemoveTheme();
            }
        }

        private void OnReturnToMainMap() {
            ReturnToMainMap();
            // This object is destroyed only when isEventCompleted is set; otherwise it stays for
            // later continues.
            if(isEventCompleted && gameObject != null) {
                Destroy(gameObject);
            }
        }

        private static void OnContinue() {
            // Nothing happens if the game is already in side content, so repeated continue events
            // don't dispatch GoToWorldEvent again.
            if(!InMap()) {
                SingletonBehaviour<GlobalState>.Instance.CurrentGameSection = GameSection.SideContent;
                GlobalState.PopupService.SetTheme(theme);
                GlobalState.EventService.Dispatch<GoToWorldEvent>(new GoToWorldEvent(worldID));
            }   
        }

        public static void ReturnToMainMap() {
            SingletonBehaviour<GlobalState>.Instance.CurrentGameSection = GameSection.Normal;
            GlobalState.PopupService.RemoveTheme();
            int newWorld = MapUtil.WorldForLevel((int)GlobalState.User.maxLevel);
            GlobalState.EventService.Dispatch<GoToWorldEvent>(new GoToWorldEvent(newWorld));
            GlobalState.PopupService.RestorePopup();
        }
    }
}
