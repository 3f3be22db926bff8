/*
 * Shows a logging-in popup when a user-started Facebook login begins, then a success message when
 * that popup is confirmed, if the login event reported success. The begin handler, the login
 * handler and the popup's action share state only through loginSucceeded. Auto logins show neither
 * popup.
 */
using Service;
using Social;
using UI.Popup;
using UnityEngine;
using System;
using System.Collections.Generic;
using UI;
using Util;

namespace Social
{
    public class FBLoginFlowController : MonoBehaviour
    {
        private bool loginSucceeded = false;

        private const string
            CONNECTED_TITLE = "popup_fbconnectsuccess_title",
            CONNECTED_BODY = "popup_fbconnectsuccess";

        private void Start()
        {
            var eventService = GlobalState.EventService;
            eventService.AddEventHandler<FBLoginBeginEvent>(OnLoginStart);
            eventService.AddEventHandler<FBLoginEvent>(OnLogin);
        }

        private void OnLoginStart(FBLoginBeginEvent gameEvent)
        {
            if (!gameEvent.isAutoLogin)
            {
                // Reset on each attempt so a success from an earlier login cannot bring up the
                // message for this one.
                loginSucceeded = false;
                GlobalState.PopupService.Enqueue(new FBLoggingInConfig()
                {
                    affirmativeActions = new List<Action>() { LoggingInPopupDismissed }
                });
            }
        }

        private void OnLogin(FBLoginEvent gameEvent)
        {
            loginSucceeded = gameEvent.Success;
        }

        private void LoggingInPopupDismissed()
        {
            // Relies on the login event arriving before the popup's affirmative action; if it has
            // not arrived yet, no message is shown.
            if (loginSucceeded)
            {
                GlobalState.PopupService.Enqueue(new MessagePopupConfig(CONNECTED_TITLE, CONNECTED_BODY));
            }
        }
    }
}
