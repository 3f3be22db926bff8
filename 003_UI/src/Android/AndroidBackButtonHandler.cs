/*
 * Polls the Escape key in persistent updates, which it joins after GS initialization, and ignores
 * presses while a tutorial is active. A press either queues an app-quit confirmation popup or
 * dispatches AndroidBackButtonEvent. The popup needs no popup or CRM popup showing, a scene other
 * than Level or BossLevel, the normal section, and unblocked input. Otherwise the event goes out
 * if the matching blockade flag allows it.
 */
using System.Collections.Generic;
using UI.Popup;
using UnityEngine;
using UnityEngine.SceneManagement;
using Service;
using CRM;
using FTUE;
using Util;


namespace Android
{

    public class AndroidBackButtonHandler : MonoBehaviour, UpdateReceiver
    {
        //key code for back button on android
        private const KeyCode ANDROID_BACK_BUTTON = KeyCode.Escape;
        private CRMEventMonitor crmPopupManager;
        private bool tutorialActive = false;

        public void Start()
        {
            // A GameObject tagged CRM with a CRMEventMonitor must exist when Start runs.
            GameObject crmClassObj = GameObject.FindWithTag("CRM");

            crmPopupManager = crmClassObj.GetComponent<CRMEventMonitor>();

            GlobalState.EventService.AddEventHandler<GSInitializedEvent>(RegisterWithServices);
        }

        public void OnDestroy()
        {
            GlobalState.UpdateService.PersistentUpdates.Remove(this);
            GlobalState.EventService.RemoveEventHandler<TutorialActiveEvent>(TutorialActive);
        }

        public void OnUpdate()
        {
            PopupService popupService = GlobalState.PopupService;

            if (Input.GetKeyDown(ANDROID_BACK_BUTTON) && !tutorialActive)
            {
                // This is true only when neither the popup service nor the CRM monitor has a popup
                // showing.
                bool popupOrCrmPopupActive = !GlobalState.PopupService.Showing && !crmPopupManager.PopupActive;

                if (popupOrCrmPopupActive && CanQuitApp() && !GlobalState.Blockade.InputBlocked)
                {
                    TranslationService translationService = GlobalState.TranslationService;
                    popupService.Enqueue(new GenericPopupConfig
                    {
                        title = translationService.GetTranslationForKey("popup_appquit_title"),
                        mainText = translationService.GetTranslationForKey("popup_appquit_body"),
                        affirmativeActions = new List<System.Action> { Application.Quit },
                        Type = PopupType.Generic
                    });
                }
                else if ((popupOrCrmPopupActive && !GlobalState.Blockade.InputBlocked)
                    || (!popupOrCrmPopupActive && !GlobalState.Blockade.PopupInputBlocked))
                {
                    GlobalState.EventService.Dispatch<AndroidBackButtonEvent>(new AndroidBackButtonEvent(popupOrCrmPopupActive));
                }
            }
        }

        private void RegisterWithServices()
        {
            GlobalState.EventService.RemoveEventHandler<GSInitializedEvent>(RegisterWithServices);

            GlobalState.UpdateService.PersistentUpdates.Add(this);

            GlobalState.EventService.Persistent.AddEventHandler<TutorialActiveEvent>(TutorialActive);
        }

        private bool CanQuitApp()
        {
            string levelName = SceneManager.GetActiveScene().name;

            return (levelName != "Level"
                && levelName != "BossLevel"
                && SingletonBehaviour<GlobalState>.Instance.InNormalSection);
        }

        /// <summary>
        /// While the last reported state is active, back presses are ignored.
        /// </summary>
        private void TutorialActive(TutorialActiveEvent gameEvent)
        {
            tutorialActive = gameEvent.active;
        }
    }
}
