/*
 * Waits for a Facebook login to finish. Setup shows the logging-in text and disables the button,
 * and Start listens for FBLoginEvent while a 20-second fallback runs. Whichever finishes first
 * enables the button and shows a text chosen by the login outcome.
 */
using UI.Popup;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Localization;
using Social;
using Service;

namespace UI.Popup
{
    public class FBLoggingInPopup : Popup
    {
        [SerializeField]
        protected Button affirmativeButton;

        [SerializeField]
        protected MultiLocalizedText mainText;

        private const int LOGGING_IN_KEY = 2;
        /// <summary>
        /// Seconds before the fallback checks the login state itself.
        /// </summary>
        private const float DELAY_TIME = 20f;
        
        private Coroutine delayedCheckRoutine;

        public void Start()
        {
            Service.EventService service = GlobalState.EventService;
            service.AddEventHandler<FBLoginEvent>(OnLogin);

            delayedCheckRoutine = StartCoroutine(DelayedLoginCheck());
        }

        public override void Setup(PopupConfig config)
        {
            base.Setup(config);

            mainText.SetTargetKeyIndex(LOGGING_IN_KEY);
            affirmativeButton.interactable = false;
        }

        public override void Close()
        {
            // Unregistered on Close as well as in OnDestroy.
            GlobalState.EventService.RemoveEventHandler<FBLoginEvent>(OnLogin);
            base.Close();
        }

        private void OnLogin(FBLoginEvent gameEvent)
        {
            if (delayedCheckRoutine != null)
            {
                // The event wins, so the fallback never overwrites its result.
                StopCoroutine(delayedCheckRoutine);
            }
            affirmativeButton.interactable = true;
            mainText.SetTargetKeyIndex(gameEvent.Success);
        }

        private IEnumerator DelayedLoginCheck()
        {
            yield return new WaitForSeconds(DELAY_TIME);
            affirmativeButton.interactable = true;
            // Without a login event, the text follows whether the service reports being logged in.
            mainText.SetTargetKeyIndex(GlobalState.Instance.Services.Get<FBService>().LoggedIn);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            GlobalState.EventService.RemoveEventHandler<FBLoginEvent>(OnLogin);
        }
    }
}
