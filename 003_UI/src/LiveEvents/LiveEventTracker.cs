/*
 * Keeps the live events the user can currently see, keyed by event key, and decides when their
 * popups appear. It waits for the GS initialization event, then, at the start of each scene load,
 * surfaces newly available scheduled events and latches whether any event wants a popup. Once
 * loading finishes in the Map scene, it also listens for completions. Popups come from pauses in
 * the map or completion events and are deduplicated against the popup queue. Finished events are
 * removed and completed by the popup's close actions, or immediately when autocomplete is set.
 * Availability depends on level and date ranges and on downloaded assets.
 */
namespace LiveEvents {
    using LiveEvents.Events;
    using LiveEvents.LevelUpChallenge.Events;
    using LiveEvents.LevelUpChallenge.UI;
    using LiveEvents.LevelUpChallenge.UI.Rewards;
    using LiveEvents.Model;
    using LiveEvents.State;
    using LiveEvents.UI;
    using Questing;
    using Rewards;
    using Service;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using global::UI.Popup;
    using UnityEngine.SceneManagement;
    using Util;
    

    public sealed class LiveEventTracker : LiveEventService, SharedService
    {
        /// <summary>
        /// True only while the active scene is named "Map"; pause-driven popups require it.
        /// </summary>
        private bool inMap;

        /// <summary>
        /// Definitions keyed by event id, filled when the GS initialization event arrives;
        /// SurfaceEvents needs it.
        /// </summary>
        private Dictionary<string, LiveEventDefinition> definitions;

        /// <summary>
        /// Types never picked as the end-of-level event and skipped by ClaimAllRewards, apart from
        /// side content inside the side content section.
        /// </summary>
        private List<QuestType> endOfLevelExclusions = new List<QuestType> {
            QuestType.UnlimitedLives, QuestType.WinStreak, QuestType.SideContent, QuestType.Win, QuestType.Bank
        };

        /// <summary>
        /// The Win-type event currently running as a level-up challenge, or null.
        /// </summary>
        private LiveEvent currentLevelUpChallenge;

        /// <summary>
        /// Popups start enabled, so the first ShowEvents call shows everything eligible.
        /// </summary>
        public LiveEventTracker()
        {
            this.ShowPopups = true;
            this.Events = new Dictionary<string, LiveEvent>();
            GlobalState.EventService.Persistent.AddEventHandler<GSInitializedEvent>(this.OnGSInitialized);
        }

        public bool Enabled {
            get { return GlobalState.Instance.Config.liveEvent.enabled; }
        }

        public Dictionary<string, LiveEvent> Events {
            get; private set;
        }

        /// <summary>
        /// Latch: it is set at scene load start if any event wants a popup and cleared after
        /// ShowEvents.
        /// </summary>
        public bool ShowPopups {
            get; private set;
        }

        public LiveEvent CurrentLevelUpChallenge
        {
            get
            {
                return currentLevelUpChallenge;
            }
        }

        public List<ScheduleData> ScheduledEvents {
            get { return GlobalState.Instance.Config.liveEvent.scheduledEvents; }
        }

        /// <summary>
        /// Picks the eligible event that is furthest along its thresholds.
        /// </summary>
        public LiveEvent GetEndOfLevelEvent() {
            return this.Events.Values.Where(e => !this.endOfLevelExclusions.Contains(e.Definition.type))
                                     .OrderByDescending(e => e.ThresholdIndex)
                                     .FirstOrDefault();
        }

        /// <summary>
        /// Among events of this type, picks the one least far along its thresholds.
        /// </summary>
        public LiveEvent GetEventByType(QuestType type) {
            return this.Events.Values.Where(e => e.Definition.type == type)
                                     .OrderBy(e => e.ThresholdIndex)
                                     .FirstOrDefault();
        }

        public LiveEvent GetWinStreak() {
            return GetEventByType(QuestType.WinStreak);
        }

        /// <summary>
        /// Collects every collectible threshold of each eligible event, index by index in ascending
        /// order, which matches the one-step pointer CollectThreshold keeps.
        /// </summary>
        public void ClaimAllRewards() {
            var events = this.Events.Values.Where(e => !this.endOfLevelExclusions.Contains(e.Definition.type)).ToList();
            if (GlobalState.Instance.CurrentGameSection == GameSection.SideContent) {
                // Added only when a side content event exists.
                var sideContentEvent = GetEventByType(QuestType.SideContent);
                if (sideContentEvent != null) {
                    events.Add(sideContentEvent);
                }
            }
            foreach (var evt in events) {
                for (int i = 0, length = evt.Thresholds.Count; i < length; i++) {
                    if (evt.CanCollectThreshold(i)) {
                        evt.CollectThreshold(i);
                    }
                }
            }
        }

        /// <summary>
        /// Non-Win events always pass. A Win event passes when the last threshold's amount plus the
        /// user's max level stays below the configured max level and the user is more than 20
        /// levels below it: config 500, user 300, last amount 50 gives 350 and passes.
        /// </summary>
        private bool CanShowLevelChallenge(string key, LiveEventDefinition liveEventDefinition)
        {
            if (liveEventDefinition.type == QuestType.Win)
            {
                var showChallenge = false;
                var eventMaxLevelThreshold = this.Events[key].Thresholds[this.Events[key].Thresholds.Count - 1].amount + GlobalState.User.maxLevel;
                if (GlobalState.User.maxLevel < GlobalState.Instance.Config.level.maxLevel - 20 && eventMaxLevelThreshold < GlobalState.Instance.Config.level.maxLevel)
                {
                    showChallenge = true;
                }
                return showChallenge;
            }
            return true;
        }

        public void ShowEvents() {
            if (this.Enabled) {
                // Keys are copied first because a popup's completion actions can remove entries
                // from Events.
                var keys = this.Events.Keys.ToArray();
                foreach (var key in keys) {
                    var eventDefinition = this.Events[key].Definition;
                    if(CanShowLevelChallenge(key, eventDefinition) == false)
                    {
                        continue;
                    }

                    ShowPopup(key);
                }
                // Cleared even if no popup was queued, until the next scene load sets it again.
                this.ShowPopups = false;
            }
        }

        public bool CanShowEvents() {
            return this.Enabled && this.Events.Count > 0;
        }

        /// <summary>
        /// Runs once, then unsubscribes; everything that needs config data is wired here.
        /// </summary>
        private void OnGSInitialized() {
            var eventService = GlobalState.EventService;
            eventService.RemoveEventHandler<GSInitializedEvent>(this.OnGSInitialized);
            this.definitions = GlobalState.Instance.Config.liveEventData.ToDictionary();
            eventService.Persistent.AddEventHandler<ApplicationPausedEvent>(this.OnPause);
            // Each scene load start refreshes surfaced events; the latch only ever turns on here.
            GlobalState.SceneService.OnStartLoading += () => {
                this.ShowPopups = this.ShowPopups || this.Events.Any(eventPair => eventPair.Value.ShowPopup);
                CheckForUpdates();
            };
            // The completion handler is added with the non-persistent method and only in the map.
            GlobalState.SceneService.OnFinishedLoading += () => {
                this.inMap = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Map";
                if (this.inMap) {
                    GlobalState.EventService.AddEventHandler<LiveEventCompleteEvent>(this.OnLiveEventComplete);
                }
            };
        }

        private void CheckForUpdates() {
            GlobalState.User.events.InitializeActiveEvents();
            SurfaceEvents();
        }

        private void OnLiveEventComplete(LiveEventCompleteEvent gameEvent) {
            ShowPopup(gameEvent.eventKey);
        }

        private void ShowPopup(string eventKey) {
            ShowPopup(eventKey, false);
        }

        /// <summary>
        /// Nothing is shown for unknown keys or during a tutorial. An event qualifies if its popup
        /// was not yet shown this session, if it reports ShowPopup, or if forced.
        /// </summary>
        private void ShowPopup(string eventKey, bool ForceShow) {
            if (this.Events.ContainsKey(eventKey) && !GlobalState.TutorialService.TutorialActive) {
                var activeEvent = this.Events[eventKey];
                if (!activeEvent.PopupShowed || activeEvent.ShowPopup ||ForceShow) {
                    List<Action> completeEvent = null;
                    // Unavailable, timed-out, or complete-and-ending events get a completion
                    // action. It removes the event, marks it complete, and clears the level-up
                    // challenge for Win types.
                    if (!IsEventAvailable(activeEvent.ScheduleData) || activeEvent.TimeRemaining <= 0 || (activeEvent.Complete && activeEvent.Definition.endOnComplete)) {
                        completeEvent = new List<Action>() {
                            () => {
                                Events.Remove(eventKey);
                                activeEvent.CompleteEvent();
                                if(activeEvent.Definition.type == QuestType.Win) {
                                    CompleteLevelUpChallenge();
                                }
                            }
                        };
                    }

                    // A shown popup runs the completion action on close or confirm. Without a
                    // popup, it runs now only for autocomplete definitions, so other finished
                    // events stay listed.
                    if (CanShowPopup(activeEvent, ForceShow)) {
                        activeEvent.PopupShowed = true;
                        EnqueueEventPopup(activeEvent, eventKey, completeEvent);
                    } else if(completeEvent != null && activeEvent.Definition.autocomplete) {
                        foreach(var action in completeEvent) {
                            action();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Without force, a popup needs a non-empty header for the event's state (complete, failed
        /// or in progress), must pass the level challenge check, and appears only on first run.
        /// </summary>
        private bool CanShowPopup(LiveEvent activeEvent, bool forceShow) {
            var show = true;
            if (!forceShow) {
                if (activeEvent.Complete) {
                    show = !string.IsNullOrEmpty(activeEvent.Definition.headers.complete);
                } else if (activeEvent.TimeRemaining <= 0) {
                    show = !string.IsNullOrEmpty(activeEvent.Definition.headers.fail);
                } else {
                    show = !string.IsNullOrEmpty(activeEvent.Definition.headers.progress);
                }

                if (!CanShowLevelChallenge(activeEvent.ScheduleData.EventKey, activeEvent.Definition) || !activeEvent.IsFirstRun) {
                    show = false;
                }
            }
            return show;
        }

        private void EnqueueEventPopup(LiveEvent currentEvent, string eventKey, List<Action> completeEvent) {
            // An event whose popup is already queued is not queued again.
            foreach (var popupConfig in GlobalState.PopupService.Queue) {
                if(popupConfig is LiveEventPopupConfig && (popupConfig as LiveEventPopupConfig).eventKey == eventKey) {
                    return;
                }
            }
            // The first-run flag is cleared even when no first-time popup type is set. Because
            // CanShowPopup blocks non-first-run events, the other branch is reached only with
            // forceShow.
            if (currentEvent.IsFirstRun) {
                currentEvent.IsFirstRun = false;
                if (currentEvent.Definition.firstTimePopup != PopupType.None) {
                    GlobalState.PopupService.Enqueue(new LiveEventPopupConfig {
                        Type = currentEvent.Definition.firstTimePopup,
                        eventKey = eventKey,
                        Priority = PopupPriority.Low,
                        closeActions = completeEvent,
                        affirmativeActions = completeEvent
                    });
                }
            } else if (currentEvent.Definition.eventPopupType != PopupType.None) {
                    GlobalState.PopupService.Enqueue(new LiveEventPopupConfig {
                    Type = currentEvent.Definition.eventPopupType,
                    eventKey = eventKey,
                    closeActions = completeEvent,
                    affirmativeActions = completeEvent
                });
            }
        }


        /// <summary>
        /// Shows events when in the map and input is not blocked, and either popups are latched or
        /// the app is pausing.
        /// </summary>
        private void OnPause(ApplicationPausedEvent gameEvent) {
            if (this.inMap && (this.ShowPopups || gameEvent.paused) && !GlobalState.Blockade.InputBlocked) {
                this.ShowEvents();
            }
        }

        /// <summary>
        /// The last-played time is stamped even when live events are disabled.
        /// </summary>
        private void SurfaceEvents() {

            if (this.Enabled) {
                for (int i = 0, length = this.ScheduledEvents.Count; i < length; i++) {
                    var scheduleData = this.ScheduledEvents[i];
                    // Available events already tracked are skipped, so each event key gets one
                    // LiveEvent.
                    if (IsEventAvailable(scheduleData) && !this.Events.ContainsKey(scheduleData.EventKey)) {
                        // The indexer requires every scheduled event id to have a definition.
                        var definition = this.definitions[scheduleData.eventID];
                        // A Bank event with no bank threshold is completed straight away and never
                        // tracked.
                        if (definition.type == QuestType.Bank && GlobalState.User.bank.GetBankThreshold(scheduleData) == null) {
                            GlobalState.User.events.CompleteEvent(scheduleData.EventKey, scheduleData.eventID);
                        } else {
                            // The schedule index i is stored, so the event resolves its schedule
                            // data by list position.
                            this.Events[scheduleData.EventKey] = new LiveEvent(i, definition);
                            CheckForLostProgress(scheduleData.EventKey);
                            // Same level range rule as CanShowLevelChallenge. A passing Win event
                            // becomes the current challenge and claims rewards when the avatar
                            // finishes moving or clearing a new map.
                            if (definition.type == QuestType.Win)
                            {
                                var showChallenge = false;
                                var eventMaxLevelThreshold = this.Events[scheduleData.EventKey].Thresholds[this.Events[scheduleData.EventKey].Thresholds.Count - 1].amount + GlobalState.User.maxLevel;
                                if (GlobalState.User.maxLevel < GlobalState.Instance.Config.level.maxLevel - 20 && eventMaxLevelThreshold < GlobalState.Instance.Config.level.maxLevel)
                                {
                                    showChallenge = true;
                                }
                                if (showChallenge)
                                {
                                    currentLevelUpChallenge = this.Events[scheduleData.EventKey];
                                    GlobalState.EventService.Persistent.AddEventHandler<AvatarDoneMovingEvent>(this.ClaimReward);
                                    GlobalState.EventService.Persistent.AddEventHandler<AvatarDoneClearingNewMapEvent>(this.ClaimReward);
                                }
                            }
                        }
                    }
                }
            }
            GlobalState.User.lastTimePlayed = DateTimeUtil.GetUnixTime();
        }

        /// <summary>
        /// A WinStreak event loses one point when the user lost a normal level, and the flag is
        /// consumed so the loss counts once. The Progress setter ignores the change if the event is
        /// complete.
        /// </summary>
        private void CheckForLostProgress(string key) {
            if (GlobalState.User.normalLoseLevel && this.Events[key].Definition.type == QuestType.WinStreak) {


                if (this.Events[key].Progress > 0) {
                    this.Events[key].Progress -= 1;
                }
                GlobalState.User.normalLoseLevel = false;

            }
        }

        /// <summary>
        /// Rewards are read before CollectThreshold advances the pointer; swapping the two would
        /// show the next threshold's rewards.
        /// </summary>
        private void ClaimReward()
        {
            if(currentLevelUpChallenge != null && currentLevelUpChallenge.CanCollectThreshold(currentLevelUpChallenge.ThresholdIndex))
            {
                GlobalState.PopupService.EnqueueInFront(new LevelUpChallengeRewardClaimPopupConfig
                {
                    Type = PopupType.LevelUpChallengeRewardClaim,
                    threshold = currentLevelUpChallenge.ThresholdIndex,
                    Priority = PopupPriority.High,
                    rewardTextKey = currentLevelUpChallenge.Definition.translations.reward,
                    rewards = currentLevelUpChallenge.GetRewards()
                });
                currentLevelUpChallenge.CollectThreshold(currentLevelUpChallenge.ThresholdIndex);
                GlobalState.EventService.Dispatch(new LevelUpChallengeRewardClaimedEvent());
            }
        }

        /// <summary>
        /// Called from an event's completion action, so the next surfaced Win event can become the
        /// challenge.
        /// </summary>
        private void CompleteLevelUpChallenge()
        {
            currentLevelUpChallenge = null;
            GlobalState.EventService.Dispatch(new LevelUpChallengeCompleteEvent());
        }

        private bool IsEventAvailable(ScheduleData scheduleData) {
            // Events whose id contains a known marker also need their downloaded assets.
            if (!string.IsNullOrEmpty(scheduleData.eventID)) {
                if (scheduleData.eventID.Contains("side_content") && !SideContentAssetsDownloaded(scheduleData.eventID.Contains("langers"))) {
                    return false;
                }
                if (scheduleData.eventID.Contains("win_streak") && !WinStreakAssetsDownloaded()) {
                    return false;
                }
                if (scheduleData.eventID.Contains("level_up_challenge") && !LevelUpChallengeAssetsDownloaded()) {
                    return false;
                }
            }

            var user = GlobalState.User;
            var show = false;

            // Valid means the max level is in range, the current time is in the date range, and
            // the schedule is not complete.
            var valid = user.IsMaxLevelInRange(scheduleData.minimumLevel, scheduleData.maximumLevel) && DateTimeUtil.IsNowInRange(scheduleData.startDate, scheduleData.endDate) && !user.events.IsComplete(scheduleData);
            // An invalid event that already has stored progress still counts as available when it
            // has ended, run out of time or completed, so its completion popup can run.
            if (!valid && user.events.activeEvents.ContainsKey(scheduleData.EventKey)) {
                var eventProgress = user.events.activeEvents[scheduleData.EventKey];
                var currentTime = DateTimeUtil.GetUnixTime();
                show = currentTime >= eventProgress.endDate || eventProgress.remainingTime <= 0 || user.events.IsComplete(eventProgress);
            }
            return show || valid;
        }

        /// <summary>
        /// The flag selects one of two sets of seven asset names; all of them must be downloaded.
        /// </summary>
        private bool SideContentAssetsDownloaded(bool orchardPartySideContent) {
            string[] assetNames = new string[7];
            if (orchardPartySideContent) {
                assetNames[0] = "caldevan_langers_side_content";
                assetNames[1] = "header_langers_pre_level";
                assetNames[2] = "header_langers_win";
                assetNames[3] = "header_langers_lose";
                assetNames[4] = "header_langers_oom";
                assetNames[5] = "header_langers_intro";
                assetNames[6] = "event_intro_harvestTime_bg";
            } else {
                assetNames[0] = "caldevan_cup_side_content";
                assetNames[1] = "header_popcup_pre_level";
                assetNames[2] = "header_popcup_win";
                assetNames[3] = "header_popcup_lose";
                assetNames[4] = "header_popcup_oom";
                assetNames[5] = "header_popcup_intro";
                assetNames[6] = "event_intro_popCup_bg";
            }

            return DLCAssetsHelper.VerifyDownloadedAssets(assetNames);
        }

        /// <summary>
        /// All three named assets must be downloaded.
        /// </summary>
        private bool WinStreakAssetsDownloaded() {
            string[] assetNames = new string[3];
            assetNames[0] = "WinStreakPopupBackground";
            assetNames[1] = "streak_bg";
            assetNames[2] = "schroeder_1_character";

            return DLCAssetsHelper.VerifyDownloadedAssets(assetNames);
        }

        private bool LevelUpChallengeAssetsDownloaded() {
            string[] assetNames = new string[1];
            assetNames[0] = "streak_bg";

            return DLCAssetsHelper.VerifyDownloadedAssets(assetNames);
        }
    }
}
