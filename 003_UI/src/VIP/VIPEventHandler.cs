/*
 * Runs the VIP end-of-content leaderboard event. After GSInitializedEvent, CheckForLeaderboards
 * loads a pool of hard levels and parses the leaderboard events, keeping or choosing a vip- event.
 * CheckForInitialization enables it once assets are downloaded and the player has finished the
 * last level, or the event is between its end and reward time. While enabled, UpdateScore advances
 * the stage, trophies and threshold score for each won VIP level, and GetNextLevel deals levels
 * from a seeded shuffle. CheckIntermediateRewards and CheckFinalRewards claim the threshold and
 * rank rewards. Progress is stored in GlobalState.User.vip; Event, User and the reward table exist
 * only on this instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Leaderboard;
using LiveEvents.Events;
using Model;
using Newtonsoft.Json;
using Service;
using Caldevan.BossMode;
using State;
using UI.Popup;
using UnityEngine;
using UnityEngine.SceneManagement;
using Util;

namespace VIP
{
    public sealed class VIPEventHandler : VIPService, SharedService
    {
        /// <summary>
        /// Added to the stored seed each time the shuffled pool runs out, so the next pass gets a
        /// different order.
        /// </summary>
        private const int SEED_DELTA = 10;
        /// <summary>
        /// Leaderboard checks start only when the user's max level exceeds the configured max level
        /// minus this; with a configured max of 1000, that means from level 921.
        /// </summary>
        private const int LEVEL_INITIALIZATION = 80;
        /// <summary>
        /// The hard pool keeps only levels numbered below the user's max level minus this, for
        /// example below 870 at max level 950.
        /// </summary>
        private const int EXCLUDED_LEVELS = 80;
        private const int VIP_WORLD_NUMBER = 30000;
        private const string THEME_FACTORY = "VIPPopupFactory";
        private const string STAGE_VIP_KEY = "popup_vip_node";
        /// <summary>
        /// Matched with Contains, so any leaderboard key that holds this text counts as a VIP
        /// event.
        /// </summary>
        private const string EVENT_SUFFIX = "vip-";

        /// <summary>
        /// Level for the current attempt. GetNextLevel returns it until UpdateScore clears it after
        /// a win.
        /// </summary>
        private LevelInfo currentLevel = null;

        private List<LevelInfo> hardLevels;
        /// <summary>
        /// Shuffled copy of hardLevels, held only in memory and rebuilt from the stored seed
        /// whenever it is empty.
        /// </summary>
        private List<LevelInfo> randomHardLevels = new List<LevelInfo>();

        public string Theme
        {
            get
            {
                return THEME_FACTORY;
            }
        }

        public string StageKey
        {
            get
            {
                return STAGE_VIP_KEY;
            }
        }

        public int GetWorld
        {
            get
            {
                return VIP_WORLD_NUMBER;
            }
        }

        public bool Enabled { get; private set; }

        public bool HasIntermediateRewards
        {
            get
            {
                // True while unclaimed thresholds remain; with three score rewards and
                // CurrentThreshold at 3 it is false.
                return Event != null && Event.scoreRewards.Count > CurrentThreshold;
            }
        }

        public int CurrentStage
        {
            get
            {
                return (int) GlobalState.User.vip.currentStage;
            }

            private set
            {
                GlobalState.User.vip.currentStage = value;
            }
        }

        public int CurrentThreshold
        {
            get
            {
                return (int) GlobalState.User.vip.currentThreshold;
            }

            private set
            {
                GlobalState.User.vip.currentThreshold = value;
            }
        }

        public int CurrentThresholdScore
        {
            get
            {
                return (int) GlobalState.User.vip.currentThresholdScore;
            }

            private set
            {
                GlobalState.User.vip.currentThresholdScore = value;
            }
        }

        /// <summary>
        /// Score at the last check, held only on this instance; VIPProgressBar animates from it to
        /// CurrentThresholdScore.
        /// </summary>
        public int PreviousThresholdScore { get; private set; }

        /// <summary>
        /// Maps final rank positions to rewards. SetUserRewards fills it only after the first
        /// leaderboard update returns.
        /// </summary>
        public Dictionary<int, LeaderboardReward> FinalUserRewards { get; private set; }

        public long TimeRemaining
        {
            get
            {
                long timeRemaining = 0;
                if (Event != null)
                {
                    var currentWhatUnixTime = DateTimeUtil.GetUnixTime();
                    // endTime is in milliseconds and is converted to seconds. For example, an end
                    // of 1000500000 ms with now at 1000000 s leaves 500; an end in the past gives
                    // 0.
                    var eventEndsAtUnixTime = Event.endTime / 1000;
                    timeRemaining = Math.Max(0, eventEndsAtUnixTime - currentWhatUnixTime);
                }
                return timeRemaining;
            }
        }

        public string LeaderboardID
        {
            get
            {
                return GlobalState.User.vip.eventID;
            }
        }

        public LeaderboardEvent Event { get; private set; }

        public LeaderboardData CurrentLeaderboardPositions { get; private set; }

        public LeaderboardUser User { get; private set; }

        private string UserID
        {
            get
            {
                return string.IsNullOrEmpty(gs.GS.Api.SocialId) ? gs.GS.Api.ClientId : gs.GS.Api.SocialId;
            }
        }

        public VIPEventHandler()
        {
            // All setup waits for this event, and OnGSInitialized removes the handler so it runs
            // once.
            GlobalState.EventService.Persistent.AddEventHandler<GSInitializedEvent>(OnGSInitialized);
        }

        public LevelInfo GetNextLevel()
        {
            if (currentLevel != null)
            {
                return currentLevel;
            }

            List<LevelInfo> levels = this.hardLevels;

            // When the stored index passes the end of the pool, the index restarts at 0 and the
            // seed moves on by SEED_DELTA, which forces a new shuffle.
            if (GlobalState.User.vip.currentLevel >= levels.Count)
            {
                randomHardLevels.Clear();
                GlobalState.User.vip.currentLevel = 0;
                GlobalState.User.vip.currentLevelSeed = GlobalState.User.vip.currentLevelSeed + SEED_DELTA;
            }

            if (randomHardLevels.Count == 0)
            {
                // A seeded System.Random yields the same order for the same seed, so a rebuilt
                // pool matches the order the stored index refers to.
                var random = new System.Random((int)GlobalState.User.vip.currentLevelSeed);
                randomHardLevels = levels.OrderBy(x => random.Next()).ToList();
            }

            // For example, index 3 in a 40-level pool takes the fourth shuffled level.
            currentLevel = randomHardLevels.ElementAt((int)GlobalState.User.vip.currentLevel);
            return currentLevel;
        }

        public void CheckIntermediateRewards()
        {
            if (!HasIntermediateRewards)
            {
                return;
            }

            var currentThresholdReward = Event.scoreRewards[CurrentThreshold];
            // PreviousThresholdScore is brought level with the current score, so the next bar
            // animation starts from here.
            PreviousThresholdScore = CurrentThresholdScore;
            // For example, with scoreToBeat 5 and score 5, this threshold's reward is claimed,
            // CurrentThreshold moves to the next entry and the score restarts at 0.
            if (Event.scoreRewards[CurrentThreshold].scoreToBeat <= CurrentThresholdScore)
            {
                currentThresholdReward.Claim(CurrentThreshold);
                CurrentThreshold++;
                CurrentThresholdScore = 0;
                PreviousThresholdScore = CurrentThresholdScore;

                GlobalState.EventService.Dispatch(new VIPClaimedIntermediateRewardEvent());
            }
        }

        public void CheckFinalRewards()
        {
            // Reset VIP status if they finished but have not claimed
            if (Enabled && !GlobalState.User.vip.claimedFinalReward)
            {
                // Rewards are keyed by rank plus one, so rank 0 looks up position 1. A missing or
                // null entry claims nothing, but the event is still acknowledged.
                if (FinalUserRewards.ContainsKey((int)User.rank + 1))
                {
                    LeaderboardReward reward = FinalUserRewards[(int)User.rank + 1];
                    if (reward != null)
                    {
                        reward.ClaimNoPopup();
                    }
                }

                GlobalState.EventService.Dispatch(new VIPClaimedFinalRewardEvent());
                GlobalState.LeaderboardService.AckUserReward(LeaderboardID, null);

                // Once the flag is set, this block cannot run again, and ParseEvents will reset
                // the VIP data on the next events update.
                GlobalState.User.vip.claimedFinalReward = true;
                Enabled = false;
            }
        }

        public void CheckForLeaderboards()
        {
            if (!Enabled)
            {
                if (SingletonBehaviour<GlobalState>.Instance.Config.level.maxLevel - LEVEL_INITIALIZATION < GlobalState.User.maxLevel)
                {
                    PreloadHardLevels();

                    if (GlobalState.LeaderboardService.Events != null && GlobalState.LeaderboardService.Events.leaderboards.Keys.Count > 0)
                    {
                        ParseEvents(GlobalState.LeaderboardService.Events);
                    }
                    else
                    {
                        // Events are not loaded yet or hold no leaderboards. ParseEvents unsubscribes
                        // itself once a non-empty list arrives.
                        GlobalState.LeaderboardService.OnUpdateEvents += ParseEvents;
                    }
                }
            }
        }

        private void UpdateScore(LevelCompleteEvent ev)
        {
            // Only won levels in the VIP section whose number matches the cached level count;
            // currentLevel must already be set by GetNextLevel.
            if (SingletonBehaviour<GlobalState>.Instance.CurrentGameSection == GameSection.Vip && ev.Won && ev.number == currentLevel.Number)
            {
                CurrentStage++;
                GlobalState.User.vipTrophies++;
                GlobalState.User.vip.currentLevel++;
                // Clearing the cache makes GetNextLevel deal the next shuffled level.
                currentLevel = null;

                if (HasIntermediateRewards)
                {
                    // The threshold score grows only while a threshold remains to be reached.
                    CurrentThresholdScore++;
                }

                UpdateUser();

                // A handler is added on each win; OnReturnToMap removes itself on the first
                // BackToMapEvent and shows the leaderboard.
                GlobalState.EventService.Persistent.AddEventHandler<BackToMapEvent>(OnReturnToMap);
            }
        }

        private void UpdateUser(Action callback = null)
        {
            // Does nothing, and skips the callback, until ParseEvents has set Event.
            if (Event != null)
            {
                GlobalState.LeaderboardService.UpdateUserInLeaderboard(LeaderboardID, data =>
                    {
                        // A null response keeps the previous positions and user, but the update
                        // event and the callback still fire.
                        if (data != null)
                        {
                            CurrentLeaderboardPositions = data;
                            User = data.user;
                        }

                        GlobalState.EventService.Dispatch(new VIPUpdatedLeaderboardEvent());
                        if (callback != null)
                        {
                            callback.Invoke();
                        }
                    });
            }
        }

        private void SetUserRewards()
        {
            FinalUserRewards = new Dictionary<int, LeaderboardReward>();
            foreach (LeaderboardRewardInfo reward in Event.rewards)
            {
                var currentPosition = reward.from;
                // Each reward fills positions from "from" up to "to" minus 1; for example, from 1
                // to 4 gives 1, 2 and 3. Dictionary.Add throws if two ranges share a position.
                for (int i = 0; i < reward.to - reward.from; i++)
                {
                    FinalUserRewards.Add((int)currentPosition + i, (LeaderboardReward)reward);
                }
            }
        }

        private void CheckForInitialization()
        {
            var user = GlobalState.User;
            // Hard mode counts as complete when the user's max level equals the configured last
            // level and that level has a score above 0.
            var hardModeComplete = user.maxLevel == SingletonBehaviour<GlobalState>.Instance.Config.level.maxLevel &&
                user.levels[(int)user.maxLevel].score > 0;

            bool initializationStarted = !Enabled && Event != null;
            bool initializationReady = VerifyDownloadedAssets();
            if (initializationStarted && initializationReady)
            {
                var now = DateTimeUtil.GetUnixTimeInMilliseconds();
                // True when the current time in milliseconds lies after the event's end but before
                // its reward time.
                var alreadyCompleted = Event.endTime < now && now < Event.rewardTime;
                if (hardModeComplete || alreadyCompleted)
                {
                    InitializeEvent();
                }
            }
            else if (hardModeComplete)
            {
                // Reached when Event is unset, the event is already enabled, or assets are
                // missing; a player who has finished hard mode then sees the end-of-content
                // screen.
                GameMap.ShowEndOfContent();
            }
        }

        private void InitializeEvent()
        {
            Enabled = true;
            // Stops further end-of-content checks and starts counting won levels from this point.
            GlobalState.EventService.RemoveEventHandler<EndOfContentEvent>(CheckForInitialization);
            GlobalState.EventService.Persistent.AddEventHandler<LevelCompleteEvent>(UpdateScore);

            // Aligning the two scores means the first progress bar shows no animated change.
            PreviousThresholdScore = CurrentThresholdScore;

            //get the final rewards
            UpdateUser(SetUserRewards);

            // show intro
            if (SceneManager.GetActiveScene().name == "Map")
            {
                PopupHelper.Enqueue(PopupType.EventIntroVIP);
                GlobalState.User.newVIPEvent = true;
            }

            GameMap.SendCRMEndOfContent();
        }

        private void PreloadHardLevels()
        {
            TextAsset levels = GlobalState.AssetService.LoadAsset<TextAsset>("EndOfContentLevels");
            ListLevelInfo endOfContentLevels = JsonUtility.FromJson<ListLevelInfo>(levels.text);
            var maxSampleLevels = GlobalState.User.maxLevel - EXCLUDED_LEVELS;
            hardLevels = endOfContentLevels.levels.Where(x => x.Number < maxSampleLevels).ToList();
        }

        private bool VerifyDownloadedAssets()
        {
            string[] required =
            {
                "event_intro_vip_bg",
                "BG_endofcontent",
            };
            // Both listed assets must be downloaded before the event can be enabled.
            return DLCAssetsHelper.VerifyDownloadedAssets(required);
        }

        private void OnGSInitialized()
        {
            GlobalState.EventService.RemoveEventHandler<GSInitializedEvent>(OnGSInitialized);
            // From now on, every EndOfContentEvent re-runs CheckForInitialization until
            // InitializeEvent removes the handler.
            GlobalState.EventService.Persistent.AddEventHandler<EndOfContentEvent>(CheckForInitialization);

            if (GlobalState.User.vipTrophies == 0)
            {
                GlobalState.User.vipTrophies = 0;
            }

            CheckForLeaderboards();
        }

        private void ParseEvents(LeaderboardEvents data)
        {
            if (data != null)
            {
                if (data.leaderboards.Keys.Count > 0)
                {
                    GlobalState.LeaderboardService.OnUpdateEvents -= ParseEvents;

                    //get the current event
                    if (GlobalState.User.vip.claimedFinalReward ||
                        !data.leaderboards.ContainsKey(GlobalState.User.vip.eventID))
                    {
                        // A claimed or missing event is replaced by the first vip- leaderboard, in
                        // enumeration order, whose end time is still ahead. If none qualifies, the
                        // data stays reset.
                        GlobalState.User.vip.ResetData();
                        foreach (KeyValuePair<string, LeaderboardEvent> ev in data.leaderboards)
                        {
                            if (ev.Key.Contains(EVENT_SUFFIX) && ev.Value.endTime > DateTimeUtil.GetUnixTimeInMilliseconds())
                            {
                                GlobalState.User.vip.SetData(ev.Key, (int)ev.Value.endTime);
                                break;
                            }
                        }
                    }

                    if (!string.IsNullOrEmpty(LeaderboardID))
                    {
                        // The event is looked up by the stored ID, and CheckForInitialization then
                        // decides whether to enable it.
                        Event = data.leaderboards[LeaderboardID];
                        CheckForInitialization();
                    }
                }
            }
        }

        private void OnReturnToMap()
        {
            GlobalState.EventService.RemoveEventHandler<BackToMapEvent>(OnReturnToMap);
            VIPPopupLauncher.ShowLeaderboard();
        }
    }
}
