/*
 * Shows a rate-the-app popup after qualifying level wins. Once global state is initialized, it
 * subscribes to level-complete, rater-check and avatar-moved events, but only if the user has not
 * rated and has retries left. A qualifying win sets readyToTrigger, and a later CheckAppRaterEvent
 * tests the connection and, on success, shows the popup after a delay. Accepting marks the app as
 * rated and opens the store page; closing counts a retry and can replay the last button the avatar
 * reached, and both choices unsubscribe the listeners first.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UI.Popup;
using System.Collections.Generic;
using Util;
using static Service.PopupService;

public class AppRater : MonoBehaviour
{

    const string POPUP_TITLE_KEY = "popup_rate_title";
    const string POPUP_MAIN_KEY = "popup_rate_1";
    const string POPUP_HEADER = "header_rateus";
    const string BUTTON_KEY = "popup_rate_yes";

    /// <summary>
    /// Recomputed on every LevelCompleteEvent, so only the most recent level decides whether the
    /// next check shows the popup.
    /// </summary>
    private bool readyToTrigger;

    /// <summary>
    /// Last non-null button reported by AvatarDoneMovingEvent; it is clicked after the popup is
    /// closed.
    /// </summary>
    private Button clickOnClose;

    public void Start()
    {
        GlobalState.EventService.Persistent.AddEventHandler<GSInitializedEvent>(OnGSInitialized);
    }

    private void RateApp()
    {

        // Set before opening the store, so OnGSInitialized skips subscribing on later runs.
        GlobalState.User.hasRatedApp = true;

        //direct to market place
        Application.OpenURL("market://details?id=com.example.bubblegame");
    }

    private void CleanUpListeners()
    {
        var events = GlobalState.EventService;
        events.RemoveEventHandler<LevelCompleteEvent>(LevelComplete);
        events.RemoveEventHandler<CheckAppRaterEvent>(CheckTrigger);
        events.RemoveEventHandler<AvatarDoneMovingEvent>(OnAvatarMoved);
    }

    private void OnAvatarMoved(AvatarDoneMovingEvent gameEvent)
    {
        if (gameEvent.currentButton != null)
        {
            clickOnClose = gameEvent.currentButton;
        }
    }

    private void LevelComplete(LevelCompleteEvent gameEvent)
    {
        // Example: startLevel 10 and deltaLevel 5 qualify wins on levels 10, 15, 20 and so on;
        // level 12 or any loss clears the flag.
        readyToTrigger = gameEvent.Won && gameEvent.number >= Util.SingletonBehaviour<GlobalState>.Instance.Config.appRater.startLevel && ((gameEvent.number - Util.SingletonBehaviour<GlobalState>.Instance.Config.appRater.startLevel)%Util.SingletonBehaviour<GlobalState>.Instance.Config.appRater.deltaLevel == 0f);
    }

    private void CheckTrigger()
    {
        if (readyToTrigger)
        {
            // The popup is only queued when the callback receives a null or empty result.
            Util.NetworkUtil.TestConnection(delegate (string result)
            {
                if (string.IsNullOrEmpty(result))
                {
                    StartCoroutine(TriggerRoutine());
                }
            });

        }
    }

    //added a delay to possible fire when a lingering popup had not been popped yet.
    IEnumerator TriggerRoutine()
    {
        yield return new WaitForSeconds(Util.SingletonBehaviour<GlobalState>.Instance.Config.appRater.popupDelay);

        ShowPreRatingPopup();
    }

    private void ShowPreRatingPopup()
    {
        var translationService = GlobalState.TranslationService;

        GlobalState.PopupService.Enqueue(new GenericPopupConfig
        {
            title = translationService.GetTranslationForKey(POPUP_TITLE_KEY),
            mainText = translationService.GetTranslationForKey(POPUP_MAIN_KEY),
            headerImageSprite = GlobalState.AssetService.LoadAsset<Sprite>(POPUP_HEADER),
            affirmativeButtonKey = BUTTON_KEY,
            Type = PopupType.RateUs,
            affirmativeActions = new List<System.Action> { CleanUpListeners, RateApp },
            closeActions = new List<System.Action> { CleanUpListeners, Close },
        });
    }

    private void Close()
    {
        // Once this reaches maxRetries, OnGSInitialized no longer subscribes, so the popup stops
        // appearing.
        GlobalState.User.ratedAppRetries += 1;
        if (clickOnClose != null)
        {
            // Replays the captured button's click after the configured delay.
            FrameUtil.AfterDelay(Util.SingletonBehaviour<GlobalState>.Instance.Config.appRater.nextButtonDelay, new System.Action(clickOnClose.onClick.Invoke));
        }
    }

    private void OnGSInitialized()
    {
        // Unsubscribes first, so the setup below runs once per instance.
        GlobalState.EventService.RemoveEventHandler<GSInitializedEvent>(OnGSInitialized);

        if (!GlobalState.User.hasRatedApp && GlobalState.User.ratedAppRetries < Util.SingletonBehaviour<GlobalState>.Instance.Config.appRater.maxRetries)
        {
            var EventService = GlobalState.EventService.Persistent;
            EventService.AddEventHandler<LevelCompleteEvent>(LevelComplete);
            EventService.AddEventHandler<CheckAppRaterEvent>(CheckTrigger);
            EventService.AddEventHandler<AvatarDoneMovingEvent>(OnAvatarMoved);
        }
    }

}
