/*
 * Runs the map's entry sequence. Once scene loading finishes, it shows the daily challenge popup
 * or moves the player avatar. After the avatar reports it is done moving, it runs map tutorials,
 * the app-rater check, live events and the quest popup. MaxLevelIncreasedEvent and quest
 * TaskProgressEvent set flags during the map's life, and those flags decide whether the avatar
 * moves and whether the quest popup opens. A static helper holds back the end-of-content popup
 * until no splash UI is present.
 */
using System;
using UI;
using UI.Map;
using UI.Popup;
using UnityEngine;
using Analytics.Events;
using UnityEngine.UI;
using CRM.Placement;
using Util;
using FTUE;

public class GameMap : MonoBehaviour
{
    private bool atEndOfContent;
    private bool maxLevelIncreased;
    private bool questCompleted;

    /// <summary>
    /// Polls once a second by rescheduling itself, so the popup and the CRM placement fire only
    /// after "Splash UI" is gone. If it never disappears, the polling never stops.
    /// </summary>
    public static void ShowEndOfContent()
    {
        if (!GameObject.Find("Splash UI"))
        {
            GlobalState.PopupService.Enqueue(new PopupConfig()
            {
                Type = PopupType.EndOfContent
            });
            SendCRMEndOfContent();
        }
        else
        {
            float delay = 1;
            FrameUtil.AfterDelay(delay, ShowEndOfContent);
        }
    }

    public static void SendCRMEndOfContent()
    {
        PlacementEvent.Dispatch(BasicPlacementType.EndOfContent);
    }

    private void Start()
    {
        var EventService = GlobalState.EventService;
        EventService.AddEventHandler<MaxLevelIncreasedEvent>(OnMaxLevelIncreased);
        EventService.AddEventHandler<TaskProgressEvent>(OnTaskProgress);
        // DoAvatarMove removes itself from OnFinishedLoading on its first call, so it runs once
        // for each map instance.
        GlobalState.SceneService.OnFinishedLoading += DoAvatarMove;
        EventService.Dispatch(new EnterMapEvent());
    }

    private void OnMaxLevelIncreased(MaxLevelIncreasedEvent gameEvent)
    {
        // Read and reset by DoAvatarMove, which then dispatches MovePlayerAvatarEvent instead of
        // faking the done-moving event.
        maxLevelIncreased = true;
    }

    private void OnTaskProgress(TaskProgressEvent gameEvent)
    {
        if (gameEvent.taskType == TaskType.Quest)
        {
            // Sticky OR: once any reported quest is Complete, the flag stays true for the map's
            // lifetime. The event's rating field is used as the index into Quests.
            questCompleted = questCompleted || GlobalState.QuestService.Quests[gameEvent.rating].Complete;
        }
    }

    /// <summary>
    /// Removes the avatar-done handler and the handlers added in Start.
    /// </summary>
    private void OnDestroy()
    {
        GlobalState.EventService.RemoveEventHandler<AvatarDoneMovingEvent>(OnAvatarDoneMoving);
        GlobalState.EventService.RemoveEventHandler<MaxLevelIncreasedEvent>(OnMaxLevelIncreased);
        GlobalState.EventService.RemoveEventHandler<TaskProgressEvent>(OnTaskProgress);
        GlobalState.SceneService.OnFinishedLoading -= DoAvatarMove;
    }

    private void DoAvatarMove()
    {
        GlobalState.SceneService.OnFinishedLoading -= DoAvatarMove;

        var EventService = GlobalState.EventService;
        // Registered only here, so OnAvatarDoneMoving can run only after a scene load. It removes
        // itself after one call.
        EventService.AddEventHandler<AvatarDoneMovingEvent>(OnAvatarDoneMoving);

        // The daily challenge popup takes priority and skips all avatar handling for this entry.
        // The flag is cleared so the popup shows only once.
        if (GlobalState.DailyChallengeService.ShowEventPopup)
        {
            GlobalState.DailyChallengeService.ShowEventPopup = false;
            PopupHelper.Enqueue(PopupType.DailyChallengeEvent);
        }
        else
        {
            // True when maxLevel is one past a multiple of LEVELS_PER_MAP (including maxLevel 1),
            // i.e. the first level of a map chunk. In that case, or when coming from the map scene
            // itself, no avatar event is sent.
            bool isMapLevel = (((GlobalState.User.maxLevel - 1) % MapChunkDefinition.LEVELS_PER_MAP) == 0);
            if (!isMapLevel
                && GlobalState.SceneService.PreviousScene != "Scenes/Map")
            {
                if(this.maxLevelIncreased) {
                    // Reset so a later DoAvatarMove on this instance does not move the avatar
                    // again.
                    this.maxLevelIncreased = false;
                    EventService.Dispatch(new MovePlayerAvatarEvent());
                }
                else if (Util.SingletonBehaviour<GlobalState>.Instance.CurrentGameSection == GameSection.Normal)
                {
                    // Without a level increase, a done-moving event is faked after a quarter
                    // second so the follow-up popups still run. A side map's progress driver moves
                    // the avatar itself, and its arrival opens the next step.
                    FrameUtil.AfterDelay(0.25f, () =>
                    {
                        // Rare case where the map is gone.
                        if (this != null)
                            EventService.Dispatch(new AvatarDoneMovingEvent());
                    });
                }
            }
        }

        // Runs on every path, including the daily challenge branch.
        CheckDLCPromptPopup();
    }

    private void CheckDLCPromptPopup()
    {
        long dlcPromptPlatform = Util.SingletonBehaviour<GlobalState>.Instance.Config.dlcPromptPlatform;
        if (dlcPromptPlatform == 0)
        {
            return;
        }

        // Only the values 2 and 3 show the prompt. Zero returns early above, and any other value
        // falls through without a popup.
        bool promptOnThisPlatform = dlcPromptPlatform == 2 || dlcPromptPlatform == 3;

        if (!GlobalState.User.hasSeenDclPromptPopup && promptOnThisPlatform)
        {
            // Set before enqueueing, so the prompt is shown at most once per user.
            GlobalState.User.hasSeenDclPromptPopup = true;
            var ts = GlobalState.TranslationService;
            string title = ts.GetTranslationForKey("dlc_prompt_title");
            string body = ts.GetTranslationForKey("dlc_prompt_body");
            PopupHelper.EnqueueGenericPopup(title, body, string.Empty, PopupPriority.VeryHigh);
        }
    }

    private void OnAvatarDoneMoving(AvatarDoneMovingEvent gameEvent)
    {
        var EventService = GlobalState.EventService;
        EventService.RemoveEventHandler<AvatarDoneMovingEvent>(OnAvatarDoneMoving);
        // Outside the Normal section, arrival only presses the current button. Tutorials, app
        // rater, live events and quests are skipped.
        if (Util.SingletonBehaviour<GlobalState>.Instance.CurrentGameSection != GameSection.Normal)
        {
            if (gameEvent.currentButton != null)
            {
                gameEvent.currentButton.onClick.Invoke();
            }
        }
        else
        {
            // The tutorial is advanced only while maxLevel's reward flag is false and a map
            // tutorial exists for that level.
            if (!GlobalState.User.levels[(int)GlobalState.User.maxLevel].reward
                && GlobalState.TutorialService.ExistsTutorialInMap(GlobalState.User.maxLevel) != null)// Tutorials only.
            {
                EventService.Dispatch(new TutorialProgressEvent(TutorialTrigger.InMap, GlobalState.User.maxLevel));
            }
            // The checks below run a frame after the tutorial dispatch above, and all of them are
            // skipped while a tutorial is active.
            FrameUtil.OnNextFrame(() =>
            {
                if (!GlobalState.TutorialService.TutorialActive)
                {
                    // AppRater asks only after a qualifying win, once the avatar has moved.
                    EventService.Dispatch(new CheckAppRaterEvent());
                    var liveEventService = GlobalState.LiveEventService;
                    if (liveEventService.CanShowEvents())
                    {
                        liveEventService.ShowEvents();
                    }

                    // The quest popup wins over pressing the current button. Only one of the two
                    // happens.
                    if (questCompleted)
                    {
                        PopupHelper.Enqueue(PopupType.Quests);
                    }
                    else if (gameEvent.currentButton != null)
                    {
                        gameEvent.currentButton.onClick.Invoke();
                    }
                }
            });
        }
    }
}
