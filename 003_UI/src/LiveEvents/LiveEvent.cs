/*
 * Wraps one scheduled live event. It combines the event's definition, the schedule entry looked up
 * by index in the live event service, and the user's stored progress record, and turns round
 * results into progress through a quest goal. The constructor fills in fresh stored state and
 * builds and initializes the goal. While the event is incomplete it also subscribes to game
 * events, and it can load a driver prefab whose initializers receive this instance. Each round end
 * adds goal progress and re-arms a one-shot level-loaded handler that restarts the goal; callers
 * then collect thresholds in order to grant rewards.
 */
namespace LiveEvents {
    using LiveEvents.Events;
    using LiveEvents.Model;
    using LiveEvents.State;
    using Analytics.Events;
    using Questing;
    using Questing.Goals;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Util;

    public sealed class LiveEvent
    {

        /// <summary>
        /// Cached largest threshold amount. Zero or less means not computed yet; Bank events set it
        /// from the bank threshold instead.
        /// </summary>
        private int target;

        private QuestGoal goal;

        /// <summary>
        /// Set when a Progress assignment raises progress, and cleared each time HasProgressed is
        /// read.
        /// </summary>
        private bool hasProgressed;

        /// <summary>
        /// Position in ScheduledEvents. ScheduleData and State are looked up through it on every
        /// access, so that list's order must not change while this instance is in use.
        /// </summary>
        private int scheduleIndex;

        /// <summary>
        /// Held only in this instance, not in the stored progress record.
        /// </summary>
        private bool popupShowed;


        public LiveEvent(int scheduleIndex, LiveEventDefinition definition)
        {
            this.Definition = definition;
            this.scheduleIndex = scheduleIndex;
            // An end date of zero marks a fresh progress record, so the schedule end date and
            // global flag are copied into it only once.
            if (State.endDate == 0) {
                State.endDate = ScheduleData.endDate;
                State.global = Definition.global;
            }
            this.goal = QuestGoalFactory.CreateQuestGoal(this.Definition.type);
            this.goal.Initialize(this.Definition.restrictions, Target);
            this.ResetPreviousProgress();
            // Completed events get no handlers, so later rounds cannot change their progress.
            if (!Complete)
            {
                var eventService = GlobalState.EventService;
                eventService.Persistent.AddEventHandler<PreLevelLoadedEvent>(OnLevelLoaded);
                eventService.Persistent.AddEventHandler<RoundEndEvent>(OnRoundEnd);
                eventService.Persistent.AddEventHandler<FinishUserStateChangeEvent>(OnUserStateChange);
                eventService.Persistent.AddEventHandler<LevelUpEvent>(OnLevelUp);
            }
            // The prefab is loaded from "LiveEvents/Drivers/" plus the definition's name. Once it
            // loads, every LiveEventInitializer component on the spawned object is handed this
            // instance.
            if (!string.IsNullOrEmpty(definition.eventPrefab))
            {
                GlobalState.AssetService.LoadAssetAsync<UnityEngine.GameObject>("LiveEvents/Drivers/" + definition.eventPrefab, (prefab) => {
                    var instantiatedObject = UnityEngine.Object.Instantiate(prefab);
                    var initializers = instantiatedObject.GetComponents<LiveEventInitializer>();
                    foreach(var initializer in initializers) {
                        initializer.Initialize(this);
                    }
                });
            }
            // Zero means no start level has been recorded, so the first construction pins it to
            // the user's current max level.
            if (State.startedAtLevel == 0) {
                State.startedAtLevel = GlobalState.User.maxLevel;
            }
            userMaxLevel = GlobalState.User.maxLevel;
            // Bank events replace the first threshold amount and the target with the bank
            // threshold's maximum. The tracker only builds Bank events when a bank threshold
            // exists. When progress is still zero, it is seeded with the threshold's start coins
            // and an offer is counted as shown.
            if(definition.type == QuestType.Bank) {
                var threshold = GlobalState.User.bank.GetBankThreshold(this.ScheduleData);
                ScheduleData.thresholds[0].amount = threshold.maxCoins;
                this.target = threshold.maxCoins;
                if (this.Progress == 0) {
                    this.Progress = threshold.startCoins;
                    GlobalState.User.bankOffersShown++;
                    GlobalState.User.daysSinceLastBankOffer = Util.DateTimeUtil.GetUnixTime();
                }
            }
        }

        public bool PopupShowed {
            get {
                return this.popupShowed;
            }
            set {
                this.popupShowed = value;
            }
        }

        public long StartedAtLevel {
            get {
                return this.State.startedAtLevel;
            }
        }

        public bool EventPopupRequestedByUser {
            get {
                return this.State.eventPopupRequestedByUser;
            }
            set {
                this.State.eventPopupRequestedByUser = value;
            }
        }

        public LiveEventDefinition Definition { get; private set; }

        public ScheduleData ScheduleData {
            get { return GlobalState.LiveEventService.ScheduledEvents[this.scheduleIndex]; }
        }

        public string TaskID {
            get { return this.ScheduleData.EventKey; }
        }

        public List<ThresholdData> Thresholds {
            get { return this.ScheduleData.thresholds; }
        }

        /// <summary>
        /// Clamped so it stays a valid index after every threshold is collected: with 3 thresholds
        /// and nextToCollect at 3 it returns 2.
        /// </summary>
        public int ThresholdIndex {
            get { return Math.Min((int)this.State.nextToCollect, this.Thresholds.Count - 1); }
        }

        public long StartDate {
            get { return this.State.startedAt; }
        }

        public long TimeRemaining {
            // Zero once the user's events mark this schedule complete; otherwise the stored
            // remaining time.
            get { return GlobalState.User.events.IsComplete(this.ScheduleData) ? 0 : this.State.remainingTime; }
        }

        /// <summary>
        /// Progress as it was before the last UpdateProgress; -1 means no update since the last
        /// reset.
        /// </summary>
        public int PreviousProgress { get; private set; }

        /// <summary>
        /// Events whose definition has canComplete off never count as complete, however high
        /// progress goes.
        /// </summary>
        public bool Complete {
            get { return this.Definition.canComplete && this.Progress >= this.Target; }
        }

        /// <summary>
        /// Computed lazily as the largest threshold amount, so thresholds 10, 25 and 40 give 40.
        /// </summary>
        public int Target {
            get
            {
                if (target <= 0)
                {
                    target = ScheduleData.thresholds.Max(threshold => threshold.amount);
                }
                return target;
            }
        }

        /// <summary>
        /// Writes are ignored once complete and are clamped to Target. For example, with a target
        /// of 40, adding 10 to 35 stores 40 and completes the event. hasProgressed is only set when
        /// the value rises.
        /// </summary>
        public int Progress {
            get {
                return (int)this.State.progress;
            }
            set {
                if (!this.Complete) {
                    this.hasProgressed |= value > this.Progress;
                    this.State.progress = Math.Min(value, this.Target);
                }
            }
        }

        /// <summary>
        /// Read-once flag: it returns whether progress rose since the last read and clears itself,
        /// so a second read returns false.
        /// </summary>
        public bool HasProgressed {
            get {
                bool progressed = this.hasProgressed;
                this.hasProgressed = false;
                return progressed;
            }
        }

        /// <summary>
        /// True when the event has finished, either complete with endOnComplete or out of time. It
        /// is also true exactly once for a complete event not yet marked Completed; reading it then
        /// sets completePopupShown, so the getter has a side effect.
        /// </summary>
        public bool ShowPopup {
            get {
                bool complete = (this.Complete && this.Definition.endOnComplete) || this.TimeRemaining <= 0;
                if(this.Complete && !State.Completed && !State.completePopupShown) {
                    complete = true;
                    State.completePopupShown = true;
                }
                return complete;
            }
        }

        public bool IsFirstRun {
            get { return this.State.firstRun; }
            set { this.State.firstRun = value; }
        }

        public bool IsFirstShow {
            get { return this.State.firstShow; }
            set { this.State.firstShow = value; }
        }

        /// <summary>
        /// Fetched from the user's event store by key and event id on each access, so every State
        /// read and write goes to that shared record.
        /// </summary>
        private LiveEventProgress State {
            get { return GlobalState.User.events.GetProgress(this.ScheduleData.EventKey, this.ScheduleData.eventID); }
        }

        public void UpdateGlobalData(Action callback = null) {
            this.State.UpdateGlobalCounter(callback);
        }

        /// <summary>
        /// Handlers are removed before the event is marked completed, so no later round can alter
        /// its progress.
        /// </summary>
        public void CompleteEvent() {
            RemoveHandlers();
            this.State.Completed = true;
            GlobalState.User.events.CompleteEvent(this.ScheduleData.EventKey, this.ScheduleData.eventID);
        }

        public bool IsThresholdComplete(int index) {
            return this.Progress >= this.Thresholds[index].amount;
        }

        public bool IsThresholdCollected(int index) {
            return this.State.nextToCollect > index;
        }

        public bool CanCollectThreshold(int index) {
            // The count check comes first, so an out-of-range index returns false instead of
            // indexing past Thresholds.
            return this.Thresholds.Count > index && !this.IsThresholdCollected(index) && this.IsThresholdComplete(index);
        }

        /// <summary>
        /// Advances the collection pointer by one whatever index is given, so thresholds must be
        /// collected in order; rewards come from the given index. WinStreak events grant nothing
        /// here, and an incomplete event reports that its next stage has started.
        /// </summary>
        public void CollectThreshold(int index) {
            this.IncrementThreshold();
            if (this.Definition.type != QuestType.WinStreak) {
                foreach (var rewardInfo in this.GetRewards(index)) {
                    GlobalState.RewardService.Create(rewardInfo.reward).Apply(rewardInfo.amount);
                    GlobalState.EventService.Dispatch(new BonusReceivedEvent(string.Format("event_{0}", rewardInfo.reward), rewardInfo.amount));
                }
            }
            if (!this.Complete) {
                GlobalState.EventService.Dispatch(new TaskStartedEvent(this.TaskID, TaskType.LiveEvent));
            }
        }

        /// <summary>
        /// Realigns the pointer with progress. Progress equal to target marks everything collected;
        /// otherwise the pointer goes to the first threshold above progress, so thresholds 10, 20,
        /// 30 with progress 15 give 1. A task start is dispatched only if the pointer moved and the
        /// event is incomplete.
        /// </summary>
        public void SetThresholdToCurrentProgress() {
            var threshold = this.State.nextToCollect;
            if (this.Progress == this.Target) {
                this.State.nextToCollect = this.Thresholds.Count;
            } else {
                for (int i = 0; i < this.Thresholds.Count; i++) {
                    if (this.Progress < this.Thresholds[i].amount) {
                        this.State.nextToCollect = i;
                        break;
                    }
                }
            }

            if (this.State.nextToCollect != threshold && !Complete) {
                GlobalState.EventService.Dispatch(new TaskStartedEvent(this.TaskID, TaskType.LiveEvent));
            }
        }

        public ThresholdData GetCurrentThreshold() {
            return this.Thresholds[this.ThresholdIndex];
        }

        /// <summary>
        /// An index of -1 means the current threshold. A valid loot table id takes precedence over
        /// the rewards stored on the threshold.
        /// </summary>
        public Rewards.Model.RewardInfo[] GetRewards(int index = -1) {
            var lootTables = GlobalState.LootTableService;
            index = index == -1 ? this.ThresholdIndex : index;
            return lootTables.IsValid(this.ScheduleData.lootTableId) ? GlobalState.LootTableService.GetRewards(this.ScheduleData.lootTableId, index).ToArray() : this.Thresholds[index].rewards;

        }

        public void ResetPreviousProgress() {
            this.PreviousProgress = -1;
        }

        /// <summary>
        /// A start time of zero means the event has never been viewed, so only the first call
        /// stamps it and reports the start.
        /// </summary>
        public void SendViewedAnalytics() {
            if (this.State.startedAt == 0) {
                this.State.startedAt = DateTimeUtil.GetUnixTime();
                GlobalState.EventService.Dispatch(new TaskStartedEvent(this.TaskID, TaskType.LiveEvent));
            }
        }

        public void RemoveHandlers() {
            var eventService = GlobalState.EventService;
            eventService.RemoveEventHandler<PreLevelLoadedEvent>(this.OnLevelLoaded);
            eventService.RemoveEventHandler<RoundEndEvent>(this.OnRoundEnd);
            eventService.RemoveEventHandler<LevelUpEvent>(this.OnLevelUp);
        }

        /// <summary>
        /// Capped at Thresholds.Count, the value that means every threshold is collected.
        /// </summary>
        private void IncrementThreshold() {
            if (this.State.nextToCollect < this.Thresholds.Count) {
                this.State.nextToCollect++;
            }
        }

        private void DecrementTheshold() {
            if (this.State.nextToCollect > 0) {
                this.State.nextToCollect--;
            }
        }

        /// <summary>
        /// One-shot handler: it removes itself, and OnRoundEnd adds it back, so the goal restarts
        /// once per level load that follows a round. A complete event drops its handlers here
        /// instead.
        /// </summary>
        private void OnLevelLoaded() {
            GlobalState.EventService.RemoveEventHandler<PreLevelLoadedEvent>(this.OnLevelLoaded);
            if (this.Complete) {
                this.RemoveHandlers();
            } else {
                this.goal.Restart();
            }
            this.ResetPreviousProgress();
        }

        /// <summary>
        /// Lose and Quit results add progress only when the definition allows progress on a loss;
        /// other results add nothing.
        /// </summary>
        private void OnRoundEnd(RoundEndEvent gameEvent) {
            GlobalState.EventService.Persistent.AddEventHandler<PreLevelLoadedEvent>(this.OnLevelLoaded);
            if (gameEvent.Result == LevelResult.Lose || gameEvent.Result == LevelResult.Quit) {
                this.UpdateLoseProgress();
            } else if (gameEvent.Result == LevelResult.Win) {
                this.UpdateProgress(gameEvent.Level);
            }

        }

        private void UpdateLoseProgress() {
            if (this.Definition.progressOnLose) {
                this.UpdateProgress();
            }
        }

        /// <summary>
        /// Win-type events count only outside side content and only when the finished level equals
        /// the user's max level.
        /// </summary>
        private void UpdateProgress(int level = -1) {
            if(this.Definition.type == QuestType.Win) {
                var state = GlobalState.Instance;
                if(state.CurrentGameSection == GameSection.SideContent || level != GlobalState.User.maxLevel) {
                    return;
                }
            }

            this.PreviousProgress = this.Progress;
            // Adds the goal's accumulated progress. The goal is restarted on the next level load,
            // so each round is counted once.
            this.Progress += this.goal.Progress;
            if(this.goal.Progress > 0) {
                GlobalState.EventService.Dispatch(new TaskProgressEvent(this.TaskID, TaskType.LiveEvent));
            }
        }
        

        #region Level Up Event
        /// <summary>
        /// Last user max level seen by this event, used to spot jumps larger than one level.
        /// </summary>
        private long userMaxLevel;

        private void OnLevelUp(LevelUpEvent gameEvent) {
            userMaxLevel = GlobalState.User.maxLevel;
        }

        private void OnUserStateChange(FinishUserStateChangeEvent gameEvent) {
            if(GlobalState.LiveEventService.CurrentLevelUpChallenge == null) {
                return;
            }
            // Only jumps of more than one level shift the start level; single level-ups just
            // update userMaxLevel through OnLevelUp.
            if(Math.Abs(GlobalState.User.maxLevel - userMaxLevel) > 1 ) {
                GlobalState.LiveEventService.CurrentLevelUpChallenge.OffsetEventStartLevelAfterUserUpdate(userMaxLevel, GlobalState.User.maxLevel);
            }
        }

        /// <summary>
        /// Keeps the number of levels gained: a start of 10, old max 15 and new max 40 give a start
        /// of 35, so five levels of progress remain. The user-state handler is removed, so the
        /// shift happens only once.
        /// </summary>
        public void OffsetEventStartLevelAfterUserUpdate(long oldMaxLevel, long newMaxLevel) {
            GlobalState.EventService.RemoveEventHandler<FinishUserStateChangeEvent>(OnUserStateChange);
            State.startedAtLevel = newMaxLevel - (oldMaxLevel - State.startedAtLevel);
            userMaxLevel = State.startedAtLevel;
        }

        /// <summary>
        /// Applies the same shift from the tracked level without the jump-size check.
        /// </summary>
        public void DebugOffsetEventStartLevelAfterUserUpdate() {
            if (GlobalState.LiveEventService.CurrentLevelUpChallenge == null) {
                return;
            }
            GlobalState.LiveEventService.CurrentLevelUpChallenge.OffsetEventStartLevelAfterUserUpdate(userMaxLevel, GlobalState.User.maxLevel);
        }
        #endregion
    }
}
