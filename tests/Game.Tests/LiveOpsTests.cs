/*
 * End-to-end tests of the live operations features: scheduled live events (pop, piggy bank,
 * level-up challenge, global counter, win streak, side content), daily challenges, PvP races and
 * leaderboards. Each test seeds the gs server by writing gs-server.json, and optionally a saved
 * gs-state.json, into the persistent data path, then waits for GSInitializedEvent and drives
 * scenes and popups frame by frame through Player. Prefabs and scene objects are built in code and
 * wired through TestEngine.SetField. A live event is looked up by eventID, an underscore and its
 * end date.
 */
using System.Collections.Generic;
using System.IO;
using DailyChallenge;
using System.Linq;
using LiveEvents;
using LiveEvents.UI;
using Newtonsoft.Json;
using SideContent;
using SideContent.UI.Map;
using UI.Popup;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    public sealed class LiveOpsTests
    {
        /// <summary>
        /// Unix time in seconds, the unit of live event schedule dates; the PvP, daily challenge
        /// and leaderboard seeds use NowMs instead.
        /// </summary>
        private static long Now => Util.DateTimeUtil.GetUnixTime();

        /// <summary>
        /// Starts the game with a server seed, waits for gs and goes to the map, which makes the
        /// live event tracker surface the scheduled events. A saved state is the player's from an earlier session.
        /// </summary>
        private static void StartWithServer(object seed, object savedState = null, System.Action sceneObjects = null)
        {
            TestEngine.Start();
            // Scene objects are built right after start and before the seed is written, so they
            // exist from the first frame; the PvP race test passes SplashScene.Build here.
            sceneObjects?.Invoke();
            File.WriteAllText(Path.Combine(Player.PersistentDataPath, "gs-server.json"), JsonConvert.SerializeObject(seed));
            if (savedState != null)
            {
                // The saved player state goes under a "state" key, as the game's saved-state file
                // holds it.
                File.WriteAllText(Path.Combine(Player.PersistentDataPath, "gs-state.json"), JsonConvert.SerializeObject(new { state = savedState }));
            }
            bool initialised = false;
            // Registered on the Persistent set so that a scene load while gs is coming up does not
            // drop it.
            GlobalState.EventService.Persistent.AddEventHandler<GSInitializedEvent>(() => initialised = true);
            // Allows up to 600 frames; the test fails here if gs never reports that it has
            // initialised.
            Assert.True(Player.RunUntil(() => initialised, 600));
            Player.Run(2);
        }

        private static object Schedule(long start, long end)
        {
            // One pop_red entry open to levels 0 to 10000, with a single threshold of 5 paying 10
            // coins; the first scheduled-event test relies on those 10 coins.
            return new
            {
                eventID = "pop_red",
                startDate = start,
                endDate = end,
                minimumLevel = 0,
                maximumLevel = 10000,
                thresholds = new[] { new { amount = 5, rewards = new[] { new { reward = "coins", amount = 10 } } } }
            };
        }

        private static object LiveEventSeed(params object[] schedules)
        {
            // A pop quest restricted to red, whose first-time popup and event popup are both the
            // LiveEvent type.
            var definition = new
            {
                type = (int)Questing.QuestType.Pop,
                restrictions = new[] { "red" },
                headers = new { complete = "h_complete", fail = "h_fail", progress = "h_progress" },
                translations = new { progress = "t_progress" },
                firstTimePopup = (int)PopupType.LiveEvent,
                eventPopupType = (int)PopupType.LiveEvent
            };
            // The id is pop_red, so each schedule passed in must carry eventID "pop_red" to match
            // this definition.
            return EventSeed("pop_red", definition, schedules);
        }

        /// <summary>
        /// A server whose config schedules the given entries of one event definition.
        /// </summary>
        private static Dictionary<string, object> EventSeed(string id, object definition, object[] schedules, object piggyBankConfig = null)
        {
            // A dictionary rather than an anonymous object, so piggyBankConfig can be added only
            // when given and is otherwise absent from the seed.
            var liveEvent = new Dictionary<string, object>
            {
                ["enabled"] = true,
                ["scheduledEvents"] = schedules,
                // The first side-content level reuses the level data the game ships.
                ["sideContentEventConfig"] = new { levels = new[] { "Level_1", "SideContent_2" } }
            };
            if (piggyBankConfig != null)
            {
                liveEvent["piggyBankConfig"] = piggyBankConfig;
            }
            // The seed's shape: config.liveEvent holds the schedules and
            // config.liveEventData.events holds the one definition under its id.
            return new Dictionary<string, object>
            {
                ["config"] = new
                {
                    liveEvent,
                    liveEventData = new { events = new[] { new { id, definition } } }
                }
            };
        }

        private static object Schedule(string id, long end, params int[] amounts)
        {
            // Started a minute ago, with one threshold per amount, each paying that many coins;
            // for example, amounts 2 and 4 give thresholds of 2 and 4 paying 2 and 4 coins.
            return new
            {
                eventID = id,
                startDate = Now - 60,
                endDate = end,
                minimumLevel = 0,
                maximumLevel = 10000,
                thresholds = amounts.Select(a => new { amount = a, rewards = new[] { new { reward = "coins", amount = a } } }).ToArray()
            };
        }

        [Fact]
        public void ScheduledEventStartsShowsItsPopupAndPaysItsThresholdOnce()
        {
            long end = Now + 3600;
            var forLaterLevels = new { eventID = "pop_red", startDate = Now - 60, endDate = end + 1, minimumLevel = 50, maximumLevel = 100, thresholds = new[] { new { amount = 5 } } };
            // Three entries: one running now, one that ran from two hours ago to one hour ago, and
            // one for levels 50 to 100 that ends a second later and so would have its own key.
            StartWithServer(LiveEventSeed(Schedule(Now - 60, end), Schedule(Now - 7200, Now - 3600), forLaterLevels));
            GlobalState.SceneService.TransitionToScene(StringConstants.Scenes.MAP_NAME);
            Player.Run(5);

            // Of the three entries only the running one for the player's level starts: not the one
            // that ended an hour ago, nor the one for levels 50 to 100.
            var service = GlobalState.LiveEventService;
            // The key is the eventID plus the end date in seconds, which sets this entry apart
            // from the levels-50-to-100 entry ending at end + 1.
            string key = "pop_red_" + end;
            Assert.Equal(new[] { key }, service.Events.Keys.ToArray());
            LiveEvent liveEvent = service.Events[key];
            Assert.True(liveEvent.TimeRemaining > 0);

            service.ShowEvents();
            // The first showing queues the event's popup, carrying the key of the running entry.
            Assert.Contains(GlobalState.PopupService.Queue, c => c is LiveEventPopupConfig && ((LiveEventPopupConfig)c).eventKey == key);

            long coins = GlobalState.User.purchasables.coins.quantity;
            // A progress of 5 reaches the single threshold; claiming twice must still pay its 10
            // coins only once.
            liveEvent.Progress = 5;
            service.ClaimAllRewards();
            service.ClaimAllRewards();
            Assert.Equal(coins + 10, GlobalState.User.purchasables.coins.quantity);
        }

        [Fact]
        public void ActiveEventEndsWhenItsTimeRunsOut()
        {
            // The remaining time is counted down by the event state's coroutine against the real
            // UTC clock, so this waits about two real seconds for the end date to pass.
            long end = Now + 2;
            StartWithServer(LiveEventSeed(Schedule(Now - 60, end)));
            GlobalState.SceneService.TransitionToScene(StringConstants.Scenes.MAP_NAME);
            Player.Run(5);

            var service = GlobalState.LiveEventService;
            string key = "pop_red_" + end;
            LiveEvent liveEvent = service.Events[key];
            service.ShowEvents();
            Assert.True(liveEvent.TimeRemaining > 0);

            // Up to 500 frames with 20 ms of sleep each, about ten real seconds, well past the two
            // seconds the end date needs.
            Assert.True(Player.RunUntil(() =>
            {
                System.Threading.Thread.Sleep(20);
                return liveEvent.TimeRemaining <= 0;
            }, 500));
            // A fresh map transition and a showing let the service drop the finished event; the
            // user's event record then marks its schedule complete.
            GlobalState.SceneService.TransitionToScene(StringConstants.Scenes.MAP_NAME);
            Player.Run(5);
            service.ShowEvents();

            Assert.Empty(service.Events);
            Assert.True(GlobalState.User.events.IsComplete(liveEvent.ScheduleData));
        }

        [Fact]
        public void SideContentGoalCountsOnlyItsOwnLevels()
        {
            StartWithServer(LiveEventSeed());
            var goal = new SideContentGoal();
            // Initialised with no data and index 0, then restarted so its progress begins at 0.
            goal.Initialize(null, 0);
            goal.Restart();

            // A win on main level 1 does not count; only levels numbered from
            // SideContentLevel.levelOffset upward are side-content levels.
            GlobalState.EventService.Dispatch(new LevelCompleteEvent(1, LevelResult.Win));
            Assert.Equal(0, goal.Progress);
            GlobalState.EventService.Dispatch(new LevelCompleteEvent(2 + SideContentLevel.levelOffset, LevelResult.Win));
            Assert.Equal(1, goal.Progress);
        }

        /// <summary>
        /// Loads the map as the loading screen does, letting it in a few frames after it starts
        /// loading (the tracker surfaces events as loading starts).
        /// </summary>
        private static void GoToMap()
        {
            // Arranges for the map's scene objects before the transition begins.
            TestEngine.BuildMapOnLoad();
            GlobalState.SceneService.TransitionToScene(StringConstants.Scenes.MAP_NAME);
            Player.Run(3);
            // Three frames of loading pass before the transition is allowed, matching the summary:
            // the tracker surfaces events as loading starts.
            GlobalState.SceneService.AllowTransition();
            // Waits up to 100 frames for Map to become the active scene, then two more frames
            // before returning.
            Assert.True(Player.RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Map", 100));
            Player.Run(2);
        }

        /// <summary>
        /// A prefab as a scene or popup references it (no prefab files exist): an asset outside
        /// the scene whose clones are live.
        /// </summary>
        private static UnityEngine.GameObject Prefab(string name)
        {
            // Loaded from the TestPrefabs resources; components a test adds go on this asset, so
            // clones made from it carry them.
            return UnityEngine.Resources.Load<UnityEngine.GameObject>("TestPrefabs/" + name);
        }

        private static UnityEngine.GameObject Child(UnityEngine.GameObject parent, string name)
        {
            // Given a RectTransform so it lays out as a UI element; worldPositionStays false keeps
            // its local placement under the parent.
            var child = new UnityEngine.GameObject(name, typeof(UnityEngine.RectTransform));
            child.transform.SetParent(parent.transform, false);
            return child;
        }

        /// <summary>
        /// Starts on the map with the pop_red event running.
        /// </summary>
        private static LiveEvent StartOnMapWithEvent(out string key)
        {
            long end = Now + 3600;
            StartWithServer(LiveEventSeed(Schedule(Now - 60, end)));
            GoToMap();
            // The key is built from the same end value that went into the schedule, so it matches
            // the service's key.
            key = "pop_red_" + end;
            return GlobalState.LiveEventService.Events[key];
        }

        [Fact]
        public void MapBadgeMarksNewEventsOpensTheMenuAndGoesWhenTheLastEventEnds()
        {
            LiveEvent liveEvent = StartOnMapWithEvent(out string key);
            // What the map scene holds: the badge creator with its container and badge prefab.
            var badgePrefab = Prefab("LiveEventsBadge");
            var pip = Child(badgePrefab, "pip");
            // The badge prefab's exclamation pip, which the test expects to be shown for an event
            // not yet seen.
            TestEngine.SetField(badgePrefab.AddComponent<LiveEventsBadge>(), "pipExclamation", pip);
            var creator = new UnityEngine.GameObject("Badges").AddComponent<LiveEventsBadgeCreator>();
            TestEngine.SetField(creator, "container", creator.transform);
            TestEngine.SetField(creator, "liveEventBadge", badgePrefab);
            TestEngine.SetField(creator, "exitBadge", Prefab("ExitBadge"));
            // The events menu that the badge opens needs a popup prefab of the LiveEventMenu type.
            TestEngine.GivePopupPrefab<EventsMenuPopup>(PopupType.LiveEventMenu);
            Player.Run(2);

            var badge = creator.GetComponentInChildren<LiveEventsBadge>();
            // The pip is active while the event is new; opening the menu hides it and clears
            // IsFirstShow.
            Assert.True(badge.transform.Find("pip").gameObject.activeSelf);
            badge.ShowEventsPopup();
            Assert.False(badge.transform.Find("pip").gameObject.activeSelf);
            Assert.False(liveEvent.IsFirstShow);
            Assert.Equal(PopupType.LiveEventMenu, GlobalState.PopupService.CurrentPopup.Config.Type);

            // The event reaches its target: the next showing completes it, which takes the badge away.
            GlobalState.PopupService.CurrentPopup.Close();
            GlobalState.LiveEventService.ShowEvents();
            liveEvent.Progress = liveEvent.Target;
            // With Progress at Target this showing completes the event; two frames later the
            // service holds no events and the badge has been destroyed.
            GlobalState.LiveEventService.ShowEvents();
            Player.Run(2);
            Assert.Empty(GlobalState.LiveEventService.Events);
            // Compared with == so a destroyed object reads as null, as UnityEngine.Object equality
            // does.
            Assert.True(badge == null);
        }

        [Fact]
        public void OnASideContentMapTheBadgeIsTheExitAndBackReturnsToTheMainMap()
        {
            StartOnMapWithEvent(out _);
            // As continuing into a side-content map leaves it; the map scene holds the badge creator.
            GlobalState.Instance.CurrentGameSection = GameSection.SideContent;
            var exitPrefab = Prefab("ExitBadge");
            exitPrefab.AddComponent<LiveEventsBadgeExit>();
            // The creator is built only after the section is set, so it sees SideContent from its
            // first frame.
            var creator = new UnityEngine.GameObject("Badges").AddComponent<LiveEventsBadgeCreator>();
            TestEngine.SetField(creator, "container", creator.transform);
            TestEngine.SetField(creator, "liveEventBadge", Prefab("LiveEventsBadge"));
            TestEngine.SetField(creator, "exitBadge", exitPrefab);
            Player.Run(2);
            // In the side-content section the creator puts up the exit badge, not the live event
            // badge.
            Assert.NotNull(creator.GetComponentInChildren<LiveEventsBadgeExit>());

            // The Android back button takes the player out of side content: the section returns to
            // Normal and the world becomes the one holding the user's highest level.
            GlobalState.EventService.Dispatch(new Android.AndroidBackButtonEvent(true));
            Assert.Equal(GameSection.Normal, GlobalState.Instance.CurrentGameSection);
            Assert.Equal(UI.Map.MapUtil.WorldForLevel((int)GlobalState.User.maxLevel), GlobalState.SceneService.WorldID);
        }

        [Fact]
        public void EventsMenuListsTheEventWithItsTimerAndPlayOpensItsPopup()
        {
            LiveEvent liveEvent = StartOnMapWithEvent(out string key);
            // What the menu popup prefab holds: the list and its populator, and the entry prefab.
            var entryPrefab = Prefab("LiveEventEntry");
            var entryView = entryPrefab.AddComponent<LiveEventEntry>();
            // The entry prefab's animator and timer text, which the list entry fills with the
            // event's remaining time.
            TestEngine.SetField(entryView, "animator", entryPrefab.AddComponent<UnityEngine.Animator>());
            TestEngine.SetField(entryView, "timerText", entryPrefab.AddComponent<UnityEngine.UI.Text>());
            var menu = TestEngine.GivePopupPrefab<EventsMenuPopup>(PopupType.LiveEventMenu);
            var list = (UnityEngine.RectTransform)Child(menu.gameObject, "List").transform;
            // The menu and its populator share the one List transform as their content container.
            TestEngine.SetField(menu, "contentContainer", list);
            var populator = list.gameObject.AddComponent<LiveEventEntryPopulator>();
            TestEngine.SetField(populator, "contentContainer", list);
            TestEngine.SetField(populator, "EntryPrefab", entryPrefab);

            UI.Popup.PopupHelper.Enqueue(PopupType.LiveEventMenu);
            Player.Run(3);
            var entry = GlobalState.PopupService.CurrentPopup.GetComponentInChildren<LiveEventEntry>();
            // The entry's timer shows the remaining time in the same readable form as
            // DateTimeUtil.ReadableStringForUnixTimestamp.
            Assert.Equal(Util.DateTimeUtil.ReadableStringForUnixTimestamp(liveEvent.TimeRemaining), entry.GetComponent<UnityEngine.UI.Text>().text);

            // Play queues exactly one event popup config, for this event's key and of the
            // LiveEvent type.
            entry.ClickPlay();
            Player.Run(2);
            var popup = (LiveEventPopupConfig)GlobalState.PopupService.Queue.Single(c => c is LiveEventPopupConfig);
            Assert.Equal(key, popup.eventKey);
            Assert.Equal(PopupType.LiveEvent, popup.Type);
            // Closing the event's popup goes back to the menu.
            popup.closeActions.ForEach(a => a());
            Assert.Contains(GlobalState.PopupService.Queue, c => c.Type == PopupType.LiveEventMenu);
        }

        /// <summary>
        /// Starts on the map with a piggy-bank event whose offer starts the bank at 20 coins.
        /// </summary>
        private static LiveEvent StartWithPiggyBank()
        {
            long end = Now + 3600;
            // A bank quest with no restrictions, whose event popup is the piggy-bank popup.
            var definition = new { type = (int)Questing.QuestType.Bank, restrictions = new string[0], eventPopupType = (int)PopupType.PiggyBankEventPopup };
            var bank = new
            {
                bankThreshold = new[] { new { offerName = "offer", sku = "piggy_sku", startCoins = 20, minCoins = 50, maxCoins = 100, daysSinceLastLogin = -1, daysSinceLastOffer = -1 } },
                normalLevelsCoins = new[] { new { stars = 1, coins = 10 } },
                hardLevelsCoins = new[] { new { stars = 1, coins = 20 } }
            };
            // One threshold of 100 gives the event a Target of 100, and the bank config is passed
            // so piggyBankConfig is added to the seed.
            StartWithServer(EventSeed("piggy", definition, new[] { Schedule("piggy", end, 100) }, bank));
            GoToMap();
            return GlobalState.LiveEventService.Events["piggy_" + end];
        }

        /// <summary>
        /// What the map scene holds: the piggy-bank badge creator and its badge prefab.
        /// </summary>
        private static PiggyBankBadgeCreator BuildPiggyBankBadgeCreator()
        {
            var badgePrefab = Prefab("PiggyBankBadge");
            var badge = badgePrefab.AddComponent<PiggyBankBadge>();
            // The badge's timer and its text, a child of the badge prefab.
            var timer = Child(badgePrefab, "Timer").AddComponent<LiveEventUITimer>();
            timer.timerText = timer.gameObject.AddComponent<UnityEngine.UI.Text>();
            TestEngine.SetField(badge, "timer", timer);
            TestEngine.SetField(badge, "coins", Child(badgePrefab, "Coins").AddComponent<UnityEngine.UI.Text>());
            var creator = new UnityEngine.GameObject("PiggyBank", typeof(UnityEngine.RectTransform)).AddComponent<PiggyBankBadgeCreator>();
            TestEngine.SetField(creator, "badgePrefab", badgePrefab);
            // Badges are placed under the creator's own transform.
            TestEngine.SetField(creator, "contentContainer", creator.transform);
            return creator;
        }

        [Fact]
        public void PiggyBankBadgeShowsTheSavedCoinsAndOpensTheBank()
        {
            LiveEvent piggy = StartWithPiggyBank();
            // Progress starts at the bank's startCoins of 20, and Target is the one threshold of
            // 100.
            Assert.Equal(20, piggy.Progress);
            Assert.Equal(100, piggy.Target);
            var creator = BuildPiggyBankBadgeCreator();
            Player.Run(2);

            var badge = creator.GetComponentInChildren<PiggyBankBadge>();
            // The coins text shows the saved 20 coins, and the timer the remaining time.
            Assert.Equal("20", badge.transform.Find("Coins").GetComponent<UnityEngine.UI.Text>().text);
            Assert.Equal(Util.DateTimeUtil.ReadableStringForUnixTimestamp(piggy.TimeRemaining), badge.transform.Find("Timer").GetComponent<UnityEngine.UI.Text>().text);
            badge.ShowPiggyBankPopup();
            // Opening the bank queues a piggy-bank popup for this event's key.
            Assert.Contains(GlobalState.PopupService.Queue, c => c.Type == PopupType.PiggyBankEventPopup && ((LiveEventPopupConfig)c).eventKey == piggy.TaskID);
        }

        [Fact]
        public void PiggyBankOutOfTimeOffersTheBankOnceMoreAndEndsWhenThatCloses()
        {
            LiveEvent piggy = StartWithPiggyBank();
            // 60 coins is above the minimum of 50, which is what makes the bank offered once more.
            piggy.Progress = 60;
            // The event state's countdown has reached the end date.
            GlobalState.User.events.activeEvents[piggy.TaskID].remainingTime = 0;
            var creator = BuildPiggyBankBadgeCreator();
            // Its result is not asserted; the lines after it check the queue directly.
            Player.RunUntil(() => GlobalState.PopupService.Queue.Any(c => c.Type == PopupType.PiggyBankEventPopup), 60);

            // No badge is made for a bank that is out of time.
            Assert.Null(creator.GetComponentInChildren<PiggyBankBadge>());
            var offer = GlobalState.PopupService.Queue.Single(c => c.Type == PopupType.PiggyBankEventPopup);
            // Running the close actions stands in for closing the offer; that completes the event.
            offer.closeActions.ForEach(a => a());
            Assert.True(GlobalState.User.events.IsComplete(piggy.ScheduleData));
        }

        [Fact]
        public void PiggyBankOutOfTimeBelowTheMinimumEndsAtOnceAndEmptiesTheBank()
        {
            LiveEvent piggy = StartWithPiggyBank();
            // Progress stays at the starting 20, below the minimum of 50.
            GlobalState.User.events.activeEvents[piggy.TaskID].remainingTime = 0;
            BuildPiggyBankBadgeCreator();
            Player.Run(30);

            // Below the minimum no offer is queued, the event completes and the bank's offer name
            // is emptied.
            Assert.DoesNotContain(GlobalState.PopupService.Queue, c => c.Type == PopupType.PiggyBankEventPopup);
            Assert.True(GlobalState.User.events.IsComplete(piggy.ScheduleData));
            Assert.Equal(string.Empty, GlobalState.User.bank.offerName);
        }

        [Fact]
        public void SideContentMapOfAnEndedEventOffersItsEndPopupWhichReturnsToTheMainMap()
        {
            LiveEvent side = StartWithSideContent();
            // The event state's countdown has reached the end date while the player is on the side map.
            GlobalState.User.events.activeEvents[side.TaskID].remainingTime = 0;
            GlobalState.Instance.CurrentGameSection = GameSection.SideContent;
            // Built inactive so popupType is set before the launcher's activation runs; activating
            // it then lets it queue the end popup.
            var launcher = new UnityEngine.GameObject("EndPopup");
            launcher.SetActive(false);
            TestEngine.SetField(launcher.AddComponent<SideContentEndEventPopupLauncher>(), "popupType", PopupType.SideContentLiveEvent);
            launcher.SetActive(true);
            Player.Run(2);

            // Exactly one end popup is queued, and it carries the same LiveEvent instance.
            var end = (LiveEventPopupConfig)GlobalState.PopupService.Queue.Single(c => c.Type == PopupType.SideContentLiveEvent);
            Assert.Same(side, end.liveEvent);
            end.closeActions.ForEach(a => a());
            Assert.Equal(GameSection.Normal, GlobalState.Instance.CurrentGameSection);
        }

        /// <summary>
        /// Plays a level as the level scene does and wins it.
        /// </summary>
        private static void WinLevel(int number)
        {
            // The level is announced first, as loading the level scene does, so that trackers know
            // which level is being played before the win.
            GlobalState.EventService.Dispatch(new PreLevelLoadedEvent(number));
            // The WinLevel sequence runs the win for this level number on a new GameView object.
            new UnityEngine.GameObject("GameView").AddComponent<Sequence.WinLevel>().Begin(new LevelState { levelNumber = number });
            DismissEndPopups();
        }

        /// <summary>
        /// Leaves the level's end popups (win, lose) without their way back to the map, which the
        /// test takes itself.
        /// </summary>
        private static void DismissEndPopups()
        {
            Player.Run(3);
            // CurrentPopup is read again after every three frames; the loop stops at no popup or
            // at one that is neither a win nor a loss.
            for (Popup shown = GlobalState.PopupService.CurrentPopup;
                 shown != null && (shown.Config.Type == PopupType.WinLevel || shown.Config.Type == PopupType.LoseLevel);
                 shown = GlobalState.PopupService.CurrentPopup)
            {
                // Closing without callbacks skips the popup's own way back to the map.
                shown.CloseWithNoCallbacks();
                Player.Run(3);
            }
        }

        /// <summary>
        /// Starts on the map with a level-up challenge whose thresholds are these numbers of new levels.
        /// </summary>
        private static LiveEvent StartWithLevelUpChallenge(params object[] thresholds)
        {
            long end = Now + 3600;
            var definition = new
            {
                type = (int)Questing.QuestType.Win,
                restrictions = new string[0],
                headers = new { progress = "h_progress" },
                translations = new { reward = "t_reward" },
                eventPopupType = (int)PopupType.LevelUpChallengeEvent
            };
            // The thresholds are passed through unchanged, so each test states its own amounts and
            // rewards.
            var schedule = new { eventID = "levelup", startDate = Now - 60, endDate = end, minimumLevel = 0, maximumLevel = 10000, thresholds };
            // The definition's eventPopupType decides which popup this challenge uses.
            StartWithServer(EventSeed("levelup", definition, new object[] { schedule }));
            GoToMap();
            return GlobalState.LiveEventService.Events["levelup_" + end];
        }

        /// <summary>
        /// What the reward item prefab holds: the quantity and the icon.
        /// </summary>
        private static void GiveRewardItemPrefab()
        {
            // The reward item prefab, loaded from resources, with its quantity text and icon.
            var item = UnityEngine.Resources.Load<UnityEngine.GameObject>("LiveEventReward").AddComponent<PopupReward>();
            TestEngine.SetField(item, "quantityText", Child(item.gameObject, "Quantity").AddComponent<UnityEngine.UI.Text>());
            TestEngine.SetField(item, "icon", Child(item.gameObject, "Icon").AddComponent<UnityEngine.UI.Image>());
        }

        [Fact]
        public void LevelUpChallengeCountsNewLevelsAndPaysItsChestOnTheMap()
        {
            // Thresholds of 1 and 3 new levels; the first pays 30 coins and 7200 seconds of
            // unlimited lives, the second pays 90 coins.
            LiveEvent challenge = StartWithLevelUpChallenge(
                new { amount = 1, rewards = new[] { new { reward = "coins", amount = 30 }, new { reward = "unlimited_lives", amount = 7200 } } },
                new { amount = 3, rewards = new[] { new { reward = "coins", amount = 90 } } });
            var service = GlobalState.LiveEventService;
            // The service exposes this event as the current level-up challenge.
            Assert.Same(challenge, service.CurrentLevelUpChallenge);

            // What the claim popups' prefabs hold: the chest with its open button, the reward list,
            // and the reward item prefab each reward is shown with.
            var claim = TestEngine.GivePopupPrefab<LiveEvents.LevelUpChallenge.UI.Rewards.LevelUpChallengeRewardClaimPopup>(PopupType.LevelUpChallengeRewardClaim);
            // The claim popup's chest container, which opens a chest from the listed prefab.
            var chests = Child(claim.gameObject, "Chests").AddComponent<LiveEvents.LevelUpChallenge.UI.Rewards.LevelUpChallengeRewardChestContainer>();
            var chestPrefab = Prefab("Chest");
            chestPrefab.AddComponent<UnityEngine.Animator>();
            TestEngine.SetField(chests, "rewardPrefabsList", new List<UnityEngine.GameObject> { chestPrefab });
            TestEngine.SetField(chests, "openButton", Child(claim.gameObject, "Open"));
            TestEngine.SetField(claim, "chestContainer", chests);
            // The popup shown after the chest opens, which lists the rewards under Rewards.
            var claimed = TestEngine.GivePopupPrefab<LiveEvents.LevelUpChallenge.UI.Rewards.LevelUpChallengeRewardClaimedPopup>(PopupType.LevelUpChallengeRewardClaimed);
            TestEngine.SetField(claimed, "rewardItemsContainer", Child(claimed.gameObject, "Rewards").transform);
            TestEngine.SetField(claimed, "thresholdsChests", new List<UnityEngine.GameObject> { Child(claimed.gameObject, "Chest") });
            GiveRewardItemPrefab();

            // Only a win that raises the highest level counts; a replay does not.
            int level = (int)GlobalState.User.maxLevel;
            WinLevel(level);
            // The same level number again is a replay, so progress stays at 1.
            WinLevel(level);
            Assert.Equal(1, challenge.Progress);

            // The avatar reaches the new level on the map: the first threshold pays and its chest opens.
            long coins = GlobalState.User.purchasables.coins.quantity;
            // Two arrivals on the map still pay the first threshold only once: coins rise by 30,
            // not 60.
            GlobalState.EventService.Dispatch(new AvatarDoneMovingEvent());
            GlobalState.EventService.Dispatch(new AvatarDoneMovingEvent());
            Player.Run(2);
            Assert.Equal(coins + 30, GlobalState.User.purchasables.coins.quantity);
            var chest = GlobalState.PopupService.CurrentPopup.GetComponentInChildren<LiveEvents.LevelUpChallenge.UI.Rewards.LevelUpChallengeRewardChestContainer>();
            chest.Open();
            // The chest's animation reports completion, which moves on to the claimed popup.
            Animation.AnimationCompleteEvent.Dispatch(chest.GetComponentInChildren<UnityEngine.Animator>().gameObject);
            Player.Run(3);

            var shown = GlobalState.PopupService.CurrentPopup;
            Assert.Equal(PopupType.LevelUpChallengeRewardClaimed, shown.Config.Type);
            // The rewards read "30" for the coins and "2h" for the 7200 seconds of unlimited
            // lives.
            Assert.Equal(new[] { "30", "2h" }, shown.GetComponentsInChildren<PopupReward>().Select(r => r.GetComponentInChildren<UnityEngine.UI.Text>().text).ToArray());
            shown.Affirmative();
            Player.Run(3);
            // Continuing sets the next level to level + 1, the new highest level.
            Assert.Equal(level + 1, GlobalState.SceneService.LevelNumber);
        }

        [Fact]
        public void ResumedLevelUpChallengeKeepsItsStartLevelWhenAFacebookLoginSwapsInTheSameState()
        {
            long end = Now + 3600;
            var definition = new { type = (int)Questing.QuestType.Win, restrictions = new string[0], eventPopupType = (int)PopupType.LevelUpChallengeEvent };
            var schedule = new { eventID = "levelup", startDate = Now - 60, endDate = end, minimumLevel = 0, maximumLevel = 10000, thresholds = new[] { new { amount = 5 } } };
            string key = "levelup_" + end;
            // Started at level 8 in an earlier session; the player has reached level 10 since.
            var saved = new { maxLevel = 10, liveEvents = new { activeEvents = new Dictionary<string, object> { [key] = new { eventID = "levelup", eventKey = key, endDate = end, startedAtLevel = 8 } } } };
            StartWithServer(EventSeed("levelup", definition, new object[] { schedule }), saved);
            GoToMap();
            var service = GlobalState.LiveEventService;
            Assert.Equal(8, service.CurrentLevelUpChallenge.StartedAtLevel);

            int stateChanges = 0;
            // Persistent so the count survives any scene change during the login.
            GlobalState.EventService.Persistent.AddEventHandler<FinishUserStateChangeEvent>(() => stateChanges++);
            GlobalState.Instance.Services.Get<Service.FBService>().LoginWithReadPermissions();
            // Up to 60 frames for exactly one user state change to finish.
            Assert.True(Player.RunUntil(() => stateChanges == 1, 60));
            Assert.Equal(10, GlobalState.User.maxLevel);
            // The swapped-in state keeps StartedAtLevel at 8 rather than taking the current level
            // of 10.
            Assert.Equal(8, service.CurrentLevelUpChallenge.StartedAtLevel);
        }

        [Fact]
        public void LockedRewardsBannerShowsTheFirstChallengeRewardInALaterWorldAndOpensItsDetails()
        {
            // Thresholds of 5 and 30 new levels; the second pays 300 coins.
            StartWithLevelUpChallenge(
                new { amount = 5, rewards = new[] { new { reward = "coins", amount = 5 } } },
                new { amount = 30, rewards = new[] { new { reward = "coins", amount = 300 } } });
            // What the map scene and the detail popup's prefab hold.
            var detail = TestEngine.GivePopupPrefab<LiveEvents.LevelUpChallenge.UI.Rewards.LevelUpChallengeRewardDetailPopup>(PopupType.LevelUpChallengeRewardDetail);
            TestEngine.SetField(detail, "headerImage", Child(detail.gameObject, "Header").AddComponent<UnityEngine.UI.Image>());
            // One header sprite, loaded from resources, for the detail popup to choose from.
            TestEngine.SetField(detail, "headerImageSpriteList", new List<UnityEngine.Sprite> { UnityEngine.Resources.Load<UnityEngine.Sprite>("header_1") });
            TestEngine.SetField(detail, "rewardItemsContainer", Child(detail.gameObject, "Rewards").transform);
            var timer = Child(detail.gameObject, "Timer").AddComponent<LiveEventUITimer>();
            timer.timerText = timer.gameObject.AddComponent<UnityEngine.UI.Text>();
            TestEngine.SetField(detail, "timer", timer);
            var bannerText = Child(detail.gameObject, "Banner").AddComponent<Localization.LocalizedText>();
            TestEngine.SetField(bannerText, "localizationKey", "level_up_banner");
            TestEngine.SetField(detail, "bannerText", bannerText);
            GiveRewardItemPrefab();
            // The banner and its view start inactive so every field is set before the banner is
            // activated.
            var banner = new UnityEngine.GameObject("Banner");
            banner.SetActive(false);
            var view = Child(banner, "View");
            view.SetActive(false);
            var component = banner.AddComponent<LiveEvents.LevelUpChallenge.UI.Rewards.LockedRewardsBanner>();
            TestEngine.SetField(component, "view", view);
            var container = Child(banner, "Rewards");
            TestEngine.SetField(component, "rewardContainer", container.transform);
            var rewardPrefabs = new List<UnityEngine.GameObject>();
            // Two chest prefabs, each with an image child, for the banner's rewards.
            foreach (string name in new[] { "SmallChest", "BigChest" })
            {
                var prefab = Prefab(name);
                Child(prefab, "Image").AddComponent<UnityEngine.UI.Image>();
                rewardPrefabs.Add(prefab);
            }
            TestEngine.SetField(component, "rewardPrefabsList", rewardPrefabs);
            banner.SetActive(true);
            Player.Run(2);

            // Level 1 + 30 lies in world 2; level 1 + 5 is in the player's own world.
            Assert.True(view.activeSelf);
            var button = container.GetComponentInChildren<UnityEngine.UI.Button>();
            // The banner shows the later world's reward with the second chest prefab, BigChest.
            Assert.Equal("BigChest(Clone)", button.transform.parent.name);
            button.onClick.Invoke();
            Player.Run(2);
            var shown = GlobalState.PopupService.CurrentPopup;
            Assert.Equal(PopupType.LevelUpChallengeRewardDetail, shown.Config.Type);
            // 31 is the user's highest level of 1 plus the threshold of 30.
            Assert.Equal(31, ((LiveEvents.LevelUpChallenge.UI.Rewards.LevelUpChallengeRewardDetailPopupConfig)shown.Config).level);
            // The detail popup lists that threshold's 300 coins.
            Assert.Equal("300", shown.GetComponentInChildren<PopupReward>().GetComponentInChildren<UnityEngine.UI.Text>().text);
        }

        /// <summary>
        /// What a live event popup prefab holds: header, text and timer, on an inactive prefab.
        /// </summary>
        internal static T GiveLiveEventPopupPrefab<T>(PopupType type) where T : LiveEventPopup
        {
            // Internal so other test classes can reuse it; it adds the header, text and timer
            // parts to the popup prefab given by TestEngine.
            var popup = TestEngine.GivePopupPrefab<T>(type);
            TestEngine.SetField(popup, "headerText", Child(popup.gameObject, "Header").AddComponent<Localization.LocalizedText>());
            TestEngine.SetField(popup, "headerImage", Child(popup.gameObject, "HeaderImage").AddComponent<UnityEngine.UI.Image>());
            TestEngine.SetField(popup, "mainText", Child(popup.gameObject, "Text").AddComponent<Localization.LocalizedText>());
            var timer = Child(popup.gameObject, "Timer").AddComponent<LiveEventUITimer>();
            timer.timerText = timer.gameObject.AddComponent<UnityEngine.UI.Text>();
            TestEngine.SetField(popup, "timer", timer);
            return popup;
        }

        [Fact]
        public void GlobalEventAddsThePlayersPopsToTheSharedCounterAndItsPopupPlaysTheMaxLevel()
        {
            long end = Now + 3600;
            var definition = new
            {
                type = (int)Questing.QuestType.Pop,
                global = true,
                restrictions = new[] { "red" },
                headers = new { complete = "h_complete", progress = "h_progress" },
                translations = new { progress = "t_progress" },
                onContinueFunction = "OnContinueSTB",
                firstTimePopup = (int)PopupType.GlobalLiveEvent,
                eventPopupType = (int)PopupType.GlobalLiveEvent
            };
            // One threshold of a million, the shared target for every player.
            var seed = EventSeed("stb", definition, new[] { Schedule("stb", end, 1000000) });
            // Every other player's pops so far, on the game server's shared counter.
            seed["counters"] = new Dictionary<string, long> { ["stb_" + end] = 999998 };
            StartWithServer(seed);
            GoToMap();
            LiveEvent stb = GlobalState.LiveEventService.Events["stb_" + end];

            // The popup speaks of the target in millions, and continuing plays the highest level.
            GiveLiveEventPopupPrefab<STBEventPopup>(PopupType.GlobalLiveEvent);
            GlobalState.LiveEventService.ShowEvents();
            Player.Run(2);
            var popup = GlobalState.PopupService.CurrentPopup;
            // For this global event the text is the million-popup key.
            Assert.Equal("event_stb_global_million_popup_txt", popup.transform.Find("Text").GetComponent<Localization.LocalizedText>().text);
            // Continuing follows the definition's OnContinueSTB: the next level is set to the
            // highest level and the events menu is queued.
            popup.Affirmative();
            Player.Run(3);
            Assert.Equal((int)GlobalState.User.maxLevel, GlobalState.SceneService.LevelNumber);
            Assert.Contains(GlobalState.PopupService.Queue, c => c.Type == PopupType.LiveEventMenu);

            // Two red pops on a won level bring the shared total to the target.
            int level = (int)GlobalState.User.maxLevel;
            GlobalState.EventService.Dispatch(new PreLevelLoadedEvent(level));
            BubbleClearedEvent.Dispatch(new Bubble(null, (BubbleType)2, BubbleColor.None), BubbleDeathType.Pop);
            BubbleClearedEvent.Dispatch(new Bubble(null, (BubbleType)2, BubbleColor.None), BubbleDeathType.Pop);
            new UnityEngine.GameObject("GameView").AddComponent<Sequence.WinLevel>().Begin(new LevelState { levelNumber = level });
            // 999998 plus the two pops gives 1000000 on the server; Progress follows the shared
            // total, so the event is Complete.
            Assert.Equal(1000000L, ((IDictionary<string, object>)gs.GS.Api.Server.Seed["counters"])["stb_" + end]);
            Assert.Equal(1000000, stb.Progress);
            Assert.True(stb.Complete);
        }

        [Fact]
        public void WinStreakGrowsWithEachNewWinAndItsPopupShowsTheTierReached()
        {
            long end = Now + 3600;
            var definition = new
            {
                type = (int)Questing.QuestType.WinStreak,
                restrictions = new string[0],
                headers = new { progress = "h_progress" },
                translations = new { progress = "t_progress" },
                firstTimePopup = (int)PopupType.WinStreakEvent,
                eventPopupType = (int)PopupType.WinStreakEvent
            };
            // Streak tiers of 2 and 4 wins.
            StartWithServer(EventSeed("streak", definition, new[] { Schedule("streak", end, 2, 4) }));
            GoToMap();
            LiveEvent streak = GlobalState.LiveEventService.GetWinStreak();

            int level = (int)GlobalState.User.maxLevel;
            WinLevel(level);
            // Two wins at new highest levels give a streak of 2, the first tier.
            WinLevel(level + 1);
            Assert.Equal(2, streak.Progress);
            // Reaching a streak tier pays nothing by itself.
            long coins = GlobalState.User.purchasables.coins.quantity;
            // Collecting tier 0 leaves the coins unchanged.
            streak.CollectThreshold(0);
            Assert.Equal(coins, GlobalState.User.purchasables.coins.quantity);

            // What the streak popup prefab holds besides the live event parts: the character and buttons.
            var popup = GiveLiveEventPopupPrefab<WinStreak.UI.WinStreakPopup>(PopupType.WinStreakEvent);
            var character = Child(popup.gameObject, "Character").AddComponent<UnityEngine.Animator>();
            Child(character.gameObject, "Skeleton").AddComponent<UnityEngine.MeshRenderer>();
            TestEngine.SetField(popup, "character", character);
            foreach (string button in new[] { "infoButton", "roseShower", "affirmativeButton", "closeButton", "textAffButton" })
            {
                TestEngine.SetField(popup, button, Child(popup.gameObject, button));
            }
            // One sound entry per tier, matching the two thresholds.
            TestEngine.SetField(popup, "tierSounds", new List<WinStreak.Sound.TimedSoundDefinition> { new WinStreak.Sound.TimedSoundDefinition(), new WinStreak.Sound.TimedSoundDefinition() });

            GlobalState.LiveEventService.ShowEvents();
            Player.Run(3);
            var shown = GlobalState.PopupService.CurrentPopup;
            Assert.Equal(PopupType.WinStreakEvent, shown.Config.Type);
            var animator = shown.transform.Find("Character").GetComponent<UnityEngine.Animator>();
            // A streak of 2 out of a top tier of 4 sets MidTier and not MaxTier.
            Assert.True(animator.GetBool("MidTier"));
            Assert.False(animator.GetBool("MaxTier"));
            Assert.True(shown.transform.Find("affirmativeButton").gameObject.activeSelf);
        }

        /// <summary>
        /// Starts on the main map with a side-content event of two levels, as the map scene holds it.
        /// </summary>
        private static LiveEvent StartWithSideContent(string theme = null)
        {
            long end = Now + 3600;
            var definition = new
            {
                type = (int)Questing.QuestType.SideContent,
                restrictions = new string[0],
                headers = new { progress = "h_progress" },
                translations = new { progress = "t_progress" },
                eventPrefab = "SideContentDriver",
                firstTimePopup = (int)PopupType.SideContentLiveEvent,
                eventPopupType = (int)PopupType.SideContentLiveEvent
            };
            // A threshold of 2 means the event's two steps, played as the two side-content levels
            // of the seed.
            StartWithServer(EventSeed("side_content_popcup", definition, new[] { Schedule("side_content_popcup", end, 2) }));
            // What the event's driver prefab holds.
            var driver = UnityEngine.Resources.Load<UnityEngine.GameObject>("LiveEvents/Drivers/SideContentDriver").AddComponent<SideContent.OpenSideContentMap>();
            TestEngine.SetField(driver, "themeFactory", theme);
            GoToMap();
            return GlobalState.LiveEventService.Events["side_content_popcup_" + end];
        }

        [Fact]
        public void SideContentEventOpensItsMapWhereTheCurrentStepEntersItsLevel()
        {
            StartWithSideContent();
            GiveLiveEventPopupPrefab<SideContentEventPopup>(PopupType.SideContentLiveEvent);
            Player.Run(2);

            // Continuing from the event's popup moves the player to the side-content map's world.
            GlobalState.LiveEventService.ShowEvents();
            Player.Run(2);
            GlobalState.PopupService.CurrentPopup.Affirmative();
            // World 10000 is the side-content map's world; waits up to 100 frames for it and for
            // the scene to finish loading.
            Assert.True(Player.RunUntil(() => GlobalState.SceneService.WorldID == 10000 && UnityEngine.SceneManagement.SceneManager.GetActiveScene().isLoaded, 100));
            Player.Run(2);
            Assert.Equal(GameSection.SideContent, GlobalState.Instance.CurrentGameSection);

            // What the side-content map scene holds: a button anchor per step and the progress driver.
            var buttonPrefab = Prefab("SideContentMapButton");
            buttonPrefab.AddComponent<UnityEngine.Animator>();
            var mapButton = buttonPrefab.AddComponent<SideContentMapButton>();
            TestEngine.SetField(mapButton, "button", buttonPrefab.AddComponent<UnityEngine.UI.Button>());
            TestEngine.SetField(mapButton, "buttonIcon", buttonPrefab.AddComponent<UnityEngine.UI.Image>());
            TestEngine.SetField(mapButton, "buttonText", buttonPrefab.AddComponent<UnityEngine.UI.Text>());
            var buttons = new List<SideContentMapButton>();
            // Each anchor is built inactive with its button prefab set, then activated so that it
            // puts a map button under itself, which is collected in step order.
            foreach (string step in new[] { "1", "2" })
            {
                var anchor = new UnityEngine.GameObject(step, typeof(UnityEngine.RectTransform));
                anchor.SetActive(false);
                TestEngine.SetField(anchor.AddComponent<SideContentButtonAnchor>(), "buttonPrefab", buttonPrefab);
                anchor.SetActive(true);
                buttons.Add(anchor.GetComponentInChildren<SideContentMapButton>());
            }
            new UnityEngine.GameObject("Progress").AddComponent<SideContent.MapProgressDriver>();
            // The popup overlay fades out before the map takes input again.
            Assert.True(Player.RunUntil(() => !GlobalState.Blockade.InputBlocked, 100));

            // Only the first step can be played, and its label reads "I".
            Assert.True(buttons[0].GetComponent<UnityEngine.UI.Button>().interactable);
            Assert.False(buttons[1].GetComponent<UnityEngine.UI.Button>().interactable);
            Assert.Equal("I", buttons[0].GetComponent<UnityEngine.UI.Text>().text);
            buttons[0].Click(null);
            Assert.Equal(1 + SideContentLevel.levelOffset, GlobalState.SceneService.LevelNumber);
            // Clicking step 1 plays level 1 + levelOffset with the data of Level_1, the first
            // level listed in sideContentEventConfig.
            Assert.Equal(UnityEngine.Resources.Load<UnityEngine.TextAsset>("Level_1").text, GlobalState.SceneService.NextLevelData);

            // Winning that level counts a step of the event.
            LiveEvent side = GlobalState.LiveEventService.Events.Values.Single();
            int level = 1 + SideContentLevel.levelOffset;
            GlobalState.EventService.Dispatch(new PreLevelLoadedEvent(level));
            new UnityEngine.GameObject("GameView").AddComponent<Sequence.WinLevel>().Begin(new LevelState { levelNumber = level });
            // The win on the side-content level counts one step.
            Assert.Equal(1, side.Progress);

            // Losing the next step sets the event back to its start when the side map shows again.
            GlobalState.EventService.Dispatch(new PreLevelLoadedEvent(level + 1));
            new UnityEngine.GameObject("GameView").AddComponent<Sequence.LoseLevel>().Begin(new LevelState { levelNumber = level + 1 });
            // A new progress driver stands for the side map showing again, which puts the lost
            // event back to 0.
            new UnityEngine.GameObject("Progress").AddComponent<SideContent.MapProgressDriver>();
            Player.Run(2);
            Assert.Equal(0, side.Progress);
        }

        [Fact]
        public void WinningTheLastSideContentStepShowsItsWinPopupWhoseCloseClaimsTheRewardsAndReturnsToTheMainMap()
        {
            // This theme's win popup replaces the standard one while the side map is shown.
            LiveEvent side = StartWithSideContent("SideContentPopupFactory");
            // What the side map's win popup prefab holds (its theme's win popup art).
            var winPrefab = Prefab("SideContentWinLevelPopup");
            var winPopup = winPrefab.AddComponent<SideContent.UI.SideContentWinLevelPopup>();
            var banner = Child(winPrefab, "Banner").AddComponent<Localization.LocalizedText>();
            TestEngine.SetField(banner, "localizationKey", "level_banner");
            TestEngine.SetField(winPopup, "bannerText", banner);
            TestEngine.SetField(winPopup, "scoreText", Child(winPrefab, "Score").AddComponent<UnityEngine.UI.Text>());
            TestEngine.SetField(winPopup, "topScoreText", Child(winPrefab, "TopScore").AddComponent<UnityEngine.UI.Text>());
            // The theme's WinLevel entry now points at the side-content win prefab.
            UnityEngine.Resources.Load<PopupFactory>("Themes/SideContentPopupFactory").GetDefinitionByType(PopupType.WinLevel).Prefab = winPrefab;
            TestEngine.GiveLoadingScreen();

            // Continuing into the side map puts its popup theme on; the first step is already won.
            Player.Run(2);
            // Continuing the live event takes the player into the side map and puts its theme on.
            GlobalState.EventService.Dispatch(new LiveEvents.Events.LiveEventContinueEvent());
            Assert.True(Player.RunUntil(() => GlobalState.SceneService.WorldID == 10000 && UnityEngine.SceneManagement.SceneManager.GetActiveScene().isLoaded, 100));
            Player.Run(2);
            // Step one is counted as already won, so the win that follows is the last step.
            side.Progress = 1;
            int level = 2 + SideContentLevel.levelOffset;
            GlobalState.EventService.Dispatch(new PreLevelLoadedEvent(level));
            new UnityEngine.GameObject("GameView").AddComponent<Sequence.WinLevel>().Begin(new LevelState { levelNumber = level });
            Player.Run(3);
            // A progress of 2 reaches the single threshold of 2, so the event is complete.
            Assert.True(side.Complete);
            var shown = GlobalState.PopupService.CurrentPopup;
            Assert.IsType<SideContent.UI.SideContentWinLevelPopup>(shown);

            // Closing it first offers the event's rewards; leaving that goes back to the main map.
            shown.Close();
            Assert.True(Player.RunUntil(() => GlobalState.PopupService.CurrentPopup != null && GlobalState.PopupService.CurrentPopup.Config.Type == PopupType.SideContentClaimRewards, 100));
            var claim = (RewardPopupConfig)GlobalState.PopupService.CurrentPopup.Config;
            // The claim offers one reward of 2 coins, since the Schedule overload pays each
            // threshold's own amount.
            Assert.Equal(2, claim.rewards.Single().amount);
            int world = 0;
            // Persistent so the handler survives the load back to the map.
            GlobalState.EventService.Persistent.AddEventHandler<UI.Map.GoToWorldEvent>(e => world = e.worldID);
            GlobalState.PopupService.CurrentPopup.Close();
            // Waits up to 200 frames for the Map scene and a world to go to.
            Assert.True(Player.RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Map" && world != 0, 200));
            Assert.Equal(GameSection.Normal, GlobalState.Instance.CurrentGameSection);
            // The world is the one holding the user's highest level, in the Normal section.
            Assert.Equal(UI.Map.MapUtil.WorldForLevel((int)GlobalState.User.maxLevel), world);
        }

        [Fact]
        public void OutOfMovesOnTheSideMapAsksToQuitAndItsLossOffersNoReplay()
        {
            StartWithSideContent("SideContentPopupFactory");
            // What the side theme's out-of-moves and quit popup prefabs hold (art).
            var theme = UnityEngine.Resources.Load<PopupFactory>("Themes/SideContentPopupFactory");
            var outOfMoves = Prefab("SideContentOutOfMovesPopup");
            var offer = outOfMoves.AddComponent<SideContent.UI.SideContentOutOfMovesPopup>();
            var body = Child(outOfMoves, "Body").AddComponent<Localization.LocalizedText>();
            TestEngine.SetField(body, "localizationKey", "out_of_moves_body");
            TestEngine.SetField(offer, "bodyText", body);
            TestEngine.SetField(offer, "costText", Child(outOfMoves, "Cost").AddComponent<UnityEngine.UI.Text>());
            // The side theme's OutOfMoves and QuitLevel entries now point at these prefabs.
            theme.GetDefinitionByType(PopupType.OutOfMoves).Prefab = outOfMoves;
            var quit = Prefab("SideContentQuitPopup");
            quit.AddComponent<SideContent.UI.SideContentQuitPopup>();
            theme.GetDefinitionByType(PopupType.QuitLevel).Prefab = quit;
            TestEngine.GiveLoadingScreen();
            Player.Run(2);
            GlobalState.EventService.Dispatch(new LiveEvents.Events.LiveEventContinueEvent());
            Assert.True(Player.RunUntil(() => GlobalState.SceneService.WorldID == 10000 && UnityEngine.SceneManagement.SceneManager.GetActiveScene().isLoaded, 100));
            Player.Run(2);

            // A side level played out of moves: declining the moves asks to quit, and quitting loses.
            TestEngine.BuildLevelScene();
            // No bubbles left when the reactions finish gives the out-of-moves popup.
            Level.levelState.remainingBubbles = 0;
            GlobalState.EventService.Dispatch(new Event.ReactionsFinishedEvent());
            Player.Run(2);
            Assert.IsType<SideContent.UI.SideContentOutOfMovesPopup>(GlobalState.PopupService.CurrentPopup);
            // Closing it declines the offer of moves, which brings up the quit popup.
            GlobalState.PopupService.CurrentPopup.Close();
            Player.Run(2);
            Assert.IsType<SideContent.UI.SideContentQuitPopup>(GlobalState.PopupService.CurrentPopup);
            // Quitting loses the level.
            GlobalState.PopupService.CurrentPopup.Affirmative();
            Player.Run(2);
            Assert.Equal(PopupType.LoseLevel, GlobalState.PopupService.CurrentPopup.Config.Type);
            string loaded = null;
            // Records the name of the next scene to load.
            UnityEngine.SceneManagement.SceneManager.sceneLoaded += (scene, mode) => loaded = scene.name;
            // Continuing from the loss loads the map rather than the level again.
            GlobalState.PopupService.CurrentPopup.Affirmative();
            Assert.True(Player.RunUntil(() => loaded != null, 100));
            Assert.Equal("Map", loaded);
        }

        [Fact]
        public void SideContentBadgeInTheEventsMenuOpensItsEventsPopupFromTheMainMap()
        {
            LiveEvent side = StartWithSideContent();
            // What the events menu popup prefab holds: the list, its populator and the side-content badge prefab.
            var badgePrefab = Prefab("SideContentBadge");
            // The side-content badge serves as the menu's entry prefab.
            badgePrefab.AddComponent<SideContent.UI.SideContentBadgeController>();
            var menu = TestEngine.GivePopupPrefab<EventsMenuPopup>(PopupType.LiveEventMenu);
            var list = (UnityEngine.RectTransform)Child(menu.gameObject, "List").transform;
            TestEngine.SetField(menu, "contentContainer", list);
            var populator = list.gameObject.AddComponent<LiveEventEntryPopulator>();
            TestEngine.SetField(populator, "contentContainer", list);
            TestEngine.SetField(populator, "EntryPrefab", badgePrefab);
            UI.Popup.PopupHelper.Enqueue(PopupType.LiveEventMenu);
            Player.Run(3);

            // The badge's button queues the side-content event's popup, and the menu is not queued
            // again.
            GlobalState.PopupService.CurrentPopup.GetComponentInChildren<SideContent.UI.SideContentBadgeController>().ButtonAction();
            Player.Run(2);
            var popup = (LiveEventPopupConfig)GlobalState.PopupService.Queue.Single(c => c is LiveEventPopupConfig);
            Assert.Equal(side.TaskID, popup.eventKey);
            Assert.Equal(PopupType.SideContentLiveEvent, popup.Type);
            Assert.DoesNotContain(GlobalState.PopupService.Queue, c => c.Type == PopupType.LiveEventMenu);
        }

        [Fact]
        public void PopBubbleEventCountsItsColourOnAWonLevelAndItsPopupBarPaysTheReachedThresholdOnce()
        {
            long end = Now + 3600;
            var definition = new
            {
                type = (int)Questing.QuestType.Pop,
                restrictions = new[] { "red" },
                headers = new { complete = "h_complete", fail = "h_fail", progress = "h_progress" },
                translations = new { progress = "t_progress", reward = "t_reward" },
                popupModifier = "red",
                firstTimePopup = (int)PopupType.PopBubblesEvent,
                eventPopupType = (int)PopupType.PopBubblesEvent
            };
            // Thresholds of 2 and 4 pops, paying 2 and 4 coins.
            StartWithServer(EventSeed("pop_red", definition, new[] { Schedule("pop_red", end, 2, 4) }));
            GoToMap();
            LiveEvent popRed = GlobalState.LiveEventService.Events["pop_red_" + end];

            // A level where the board pops three red bubbles and a blue one, then a lost level.
            int level = (int)GlobalState.User.maxLevel;
            GlobalState.EventService.Dispatch(new PreLevelLoadedEvent(level));
            // Three of these four pops are of BubbleType 2.
            foreach (BubbleType type in new[] { (BubbleType)2, (BubbleType)2, (BubbleType)0, (BubbleType)2 })
            {
                BubbleClearedEvent.Dispatch(new Bubble(null, type, BubbleColor.None), BubbleDeathType.Pop);
            }
            new UnityEngine.GameObject("GameView").AddComponent<Sequence.WinLevel>().Begin(new LevelState { levelNumber = level });
            GlobalState.EventService.Dispatch(new PreLevelLoadedEvent(level + 1));
            BubbleClearedEvent.Dispatch(new Bubble(null, (BubbleType)2, BubbleColor.None), BubbleDeathType.Pop);
            new UnityEngine.GameObject("GameView").AddComponent<Sequence.LoseLevel>().Begin(new LevelState { levelNumber = level + 1 });
            // Only the three type-2 pops of the won level count; the pop on the lost level does
            // not.
            Assert.Equal(3, popRed.Progress);
            // Clears the end popups and returns to the map before the event's popup is shown.
            DismissEndPopups();
            GoToMap();

            // What the popup's modifier asset and prefab hold: the glow, timer and bar colour, and
            // the progress bar with a reward marker per threshold.
            var modifier = UnityEngine.Resources.Load<PopBubblesEventModifier>("LiveEvents/PopupModifiers/red");
            // The modifier asset's glow and timer prefabs and bar colour, which the popup puts
            // into its own containers.
            TestEngine.SetField(modifier, "glowPrefab", Prefab("Glow"));
            var timerPrefab = Prefab("ModifierTimer");
            timerPrefab.AddComponent<LiveEventUITimer>().timerText = timerPrefab.AddComponent<UnityEngine.UI.Text>();
            TestEngine.SetField(modifier, "timerPrefab", timerPrefab);
            TestEngine.SetField(modifier, "progressBarColor", UnityEngine.Color.red);
            var popup = GiveLiveEventPopupPrefab<PopBubbleEventPopup>(PopupType.PopBubblesEvent);
            popup.glowContainer = Child(popup.gameObject, "Glow").transform;
            popup.timerContainer = Child(popup.gameObject, "TimerSlot").transform;
            var anchor = Child(popup.gameObject, "BarAnchor");
            TestEngine.SetField(popup, "progressBarAnchor", anchor);
            // The progress bar with its fill image, particles and a container for one marker per
            // threshold.
            var bar = Child(anchor, "Bar").AddComponent<LiveEventProgressBar>();
            bar.progressBar = Child(bar.gameObject, "Fill").AddComponent<UnityEngine.UI.Image>();
            TestEngine.SetField(bar, "fillParticles", Child(bar.gameObject, "Particles").AddComponent<UnityEngine.ParticleSystem>());
            TestEngine.SetField(bar, "thresholdContainer", (UnityEngine.RectTransform)Child(bar.gameObject, "Markers").transform);
            // The marker is a UI object: a RectTransform prefab, kept inactive as prefabs are.
            var marker = new UnityEngine.GameObject("Marker", typeof(UnityEngine.RectTransform));
            marker.SetActive(false);
            var reward = marker.AddComponent<LiveEventReward>();
            TestEngine.SetField(reward, "icon", Child(marker, "Icon").AddComponent<UnityEngine.UI.Image>());
            TestEngine.SetField(reward, "rewardText", Child(marker, "Amount").AddComponent<Localization.LocalizedText>());
            var check = Child(marker, "Check");
            check.SetActive(false);
            TestEngine.SetField(reward, "checkMark", check);
            TestEngine.SetField(bar, "thresholdPrefab", marker);

            long coins = GlobalState.User.purchasables.coins.quantity;
            GlobalState.LiveEventService.ShowEvents();
            Player.Run(1);
            var shown = GlobalState.PopupService.CurrentPopup;
            Assert.Equal(PopupType.PopBubblesEvent, shown.Config.Type);
            // Waits up to 300 frames for a reward popup to be queued.
            Assert.True(Player.RunUntil(() => GlobalState.PopupService.Queue.Any(c => c.Type == PopupType.Reward), 300));
            // The reward popup goes in front of the event's popup, which waits hidden.
            Assert.NotNull(shown.transform.Find("TimerSlot").GetComponentInChildren<LiveEventUITimer>(true));
            var fill = shown.transform.Find("BarAnchor/Bar/Fill").GetComponent<UnityEngine.UI.Image>();
            Assert.Equal(UnityEngine.Color.red, fill.color);
            // The fill is 3 of the top threshold of 4.
            Assert.Equal(3f / 4f, fill.fillAmount, 3);
            var checks = shown.GetComponentsInChildren<LiveEventReward>(true).Select(m => m.transform.Find("Check").gameObject.activeSelf).ToArray();
            // The marker for threshold 2 is checked, and the one for threshold 4 is not.
            Assert.Equal(new[] { true, false }, checks);
            // Reaching threshold 2 has paid its 2 coins; claiming everything afterwards pays
            // nothing more.
            Assert.Equal(coins + 2, GlobalState.User.purchasables.coins.quantity);
            GlobalState.LiveEventService.ClaimAllRewards();
            Assert.Equal(coins + 2, GlobalState.User.purchasables.coins.quantity);
        }

        /// <summary>
        /// Unix time in milliseconds, the unit of the PvP, daily challenge and leaderboard seeds.
        /// </summary>
        private static long NowMs => Util.DateTimeUtil.GetUnixTimeInMilliseconds();

        private static object Rewards(int coins)
        {
            // Final rewards for ranks 1 to 1, that is first place only, paying the given coins.
            return new[] { new { from = 1, to = 1, rewards = new[] { new { type = "coins", amount = coins } } } };
        }

        /// <summary>
        /// Starts with the daily challenge "dc1" open for an hour, three levels, 50 coins for first
        /// place and a rival who has played level 1.
        /// </summary>
        private static void StartWithDailyChallenge()
        {
            // Open for an hour with no play cooldown; scores go under the scoreKey path with the
            // event and level filled in.
            StartWithServer(new
            {
                pvp = new Dictionary<string, object>
                {
                    ["dc1"] = new
                    {
                        type = "tournament",
                        minLevel = 0,
                        endTime = NowMs + 3600000,
                        playCooldown = 0,
                        levels = new Dictionary<string, string> { ["1"] = "Level_DC_1", ["2"] = "Level_DC_2", ["3"] = "Level_DC_3" },
                        finalRewards = new Dictionary<string, object> { ["1"] = Rewards(50) },
                        scoreKey = "dailyChallenge.{event}.levelScores.{level}",
                        players = new { rival = new { display = new { name = "Rival" }, levelScores = new Dictionary<string, int> { ["1"] = 0 } } }
                    }
                }
            });
        }

        [Fact]
        public void DailyChallengeEnrolsSendsWonLevelScoreRanksTheGroupAndPaysOnce()
        {
            StartWithDailyChallenge();
            var service = GlobalState.DailyChallengeService;
            // Starting enrols the user in dc1 and enables the service.
            Assert.Equal("dc1", GlobalState.User.dailyChallengeAuxHandler.currentEventID);
            Assert.True(service.Enabled);

            // Level 1 of the challenge, started as DailyChallengePreLevelPopup starts it and played
            // in the Level scene until its bird is rescued; the level-completed popup's continue
            // sends the play's result.
            service.IsPlayingDailyChallenge = true;
            service.CurrentLevel = 1;
            var completed = TestEngine.GivePopupPrefab<DailyChallengeLevelCompletedPopup>(PopupType.DailyChallengeLevelCompleted);
            TestEngine.SetField(completed, "birdsRescued", completed.gameObject.AddComponent<UnityEngine.UI.Text>());
            // The level is played by AutoPlayer until the completed popup shows, allowing up to
            // 3000 frames.
            var hand = TestEngine.BuildLevelScene("Level_DC_1").gameObject.AddComponent<AutoPlayer>();
            Assert.True(Player.RunUntil(() => GlobalState.PopupService.CurrentPopup is DailyChallengeLevelCompletedPopup, 3000));
            UnityEngine.Object.Destroy(hand);
            ((DailyChallengeLevelCompletedPopup)GlobalState.PopupService.CurrentPopup).OnClose();

            // The server's dc1 group, then levelScores, then level 1, keyed by client id.
            var serverScores = (IDictionary<string, object>)((IDictionary<string, object>)((IDictionary<string, object>)gs.GS.Api.Server.Groups["dc1"])["levelScores"])["1"];
            string me = gs.GS.Api.ClientId;
            // This client's score for level 1 is recorded as 1.
            Assert.Equal(1L, ((IDictionary<string, object>)serverScores[me])["score"]);
            // The first position holds the user and the rival, in that order.
            Assert.Equal(new[] { service.User, service.Group.users["rival"] }, service.Positions[0]);

            long coins = GlobalState.User.purchasables.coins.quantity;
            service.CalculateFinalRewards();
            service.ClaimFinalReward();
            // A second claim pays nothing; coins rise by 50 only once.
            service.ClaimFinalReward();
            Assert.Equal(coins + 50, GlobalState.User.purchasables.coins.quantity);
        }

        [Fact]
        public void DailyChallengeClaimTheServerAlreadyAcknowledgedIsMarkedClaimedOnce()
        {
            StartWithDailyChallenge();
            // The reward was claimed on another device: the server holds the group as acknowledged.
            ((IDictionary<string, object>)gs.GS.Api.Server.Groups["dc1"])["ackedAt"] = NowMs;
            int claims = 0;
            GlobalState.EventService.Persistent.AddEventHandler<DailyChallengeRewardsClaimedEvent>(() => claims++);

            GlobalState.DailyChallengeService.CalculateFinalRewards();
            // Working out the rewards from the group sends exactly one claimed event and marks the
            // reward claimed.
            Assert.Equal(1, claims);
            Assert.True(GlobalState.User.dailyChallengeHandler.current.claimedFinalReward);
        }

        [Fact]
        public void DailyChallengePopupClosesAfterItsSpeedUpButtonIsPressedWithNoCooldownRunning()
        {
            StartWithDailyChallenge();
            GoToMap();
            // What the event popup's prefab holds: per level an animator, a score and containers
            // for the user's and the others' avatars; the avatar prefabs (UI objects, kept inactive
            // as prefabs are), the character with its two skeletons and the cooldown timer.
            var popup = TestEngine.GivePopupPrefab<DailyChallengeEventPopup>(PopupType.DailyChallengeEvent);
            // Three level parts in the popup, one for each level of the challenge.
            var levels = Enumerable.Range(1, 3).Select(i => Child(popup.gameObject, "Level" + i)).ToList();
            TestEngine.SetField(popup, "levelsAnimators", levels.Select(l => l.AddComponent<UnityEngine.Animator>()).ToList());
            TestEngine.SetField(popup, "userScores", levels.Select(l => Child(l, "Score").AddComponent<UnityEngine.UI.Text>()).ToList());
            TestEngine.SetField(popup, "UserAvatarContainers", levels.Select(l => (UnityEngine.RectTransform)Child(l, "User").transform).ToList());
            TestEngine.SetField(popup, "otherPlayersAvatarsContainers", levels.Select(l => (UnityEngine.RectTransform)Child(l, "Others").transform).ToList());
            foreach (string field in new[] { "userAvatarPrefab", "otherPlayerAvatarPrefab" })
            {
                // Built inactive, as the prefabs are.
                var avatar = new UnityEngine.GameObject(field, typeof(UnityEngine.RectTransform)).AddComponent<DailyChallengeAvatar>();
                avatar.gameObject.SetActive(false);
                TestEngine.SetField(avatar, "portrait", Child(avatar.gameObject, "Portrait").AddComponent<UnityEngine.UI.Image>());
                TestEngine.SetField(avatar, "border", Child(avatar.gameObject, "Border").AddComponent<UnityEngine.UI.Image>());
                TestEngine.SetField(popup, field, avatar.gameObject);
            }
            popup.woodstockController = Child(popup.gameObject, "Woodstock").AddComponent<DailyChallengeWoodstockController>();
            foreach (string skeleton in new[] { "woodstockAnimController", "hammerAnimController" })
            {
                TestEngine.SetField(popup.woodstockController, skeleton, Child(popup.woodstockController.gameObject, skeleton).AddComponent<Spine.Unity.SkeletonAnimation>());
            }
            TestEngine.SetField(popup, "cooldownTimer", Child(popup.gameObject, "Cooldown"));

            // The daily challenge badge launches the popup.
            new UnityEngine.GameObject("Badge").AddComponent<DailyChallengeBadge>().LaunchEventPopup();
            Player.Run(3);
            var shown = Assert.IsType<DailyChallengeEventPopup>(GlobalState.PopupService.CurrentPopup);
            // The seed sets playCooldown to 0, and no cooldown is running.
            Assert.False(GlobalState.DailyChallengeService.IsOnCooldown);

            // Speed-up has nothing to speed up, and the close button then closes the popup.
            shown.OnSpeedUpButtonClick();
            Player.Run(2);
            shown.Close();
            Player.Run(5);
            Assert.Null(GlobalState.PopupService.CurrentPopup);
        }

        [Fact]
        public void PvpRaceEnrolsANewPlayerWhoseFirstWonLevelCountsOnceAndPaysRewardsOnce()
        {
            // Players a and b are already in the race; the user is new. Intermediate rewards fall
            // at scores 1 and 2, and first place wins 100 coins.
            StartWithServer(new
            {
                pvp = new Dictionary<string, object>
                {
                    ["race"] = new
                    {
                        minLevel = 0,
                        startTime = NowMs - 3600000,
                        endTime = NowMs + 3600000,
                        groupSize = 3,
                        scoreKey = "maxLevel",
                        finalRewards = new[] { new { from = 1, to = 1, rewards = new[] { new { type = "coins", amount = 100 } } } },
                        intermediateRewards = new[]
                        {
                            new { score = 1, rewards = new[] { new { type = "coins", amount = 5 } } },
                            new { score = 2, rewards = new[] { new { type = "coins", amount = 7 } } }
                        },
                        players = new { a = new { initialVal = 10, currentVal = 10 }, b = new { initialVal = 3, currentVal = 3 } }
                    }
                }
            }, sceneObjects: SplashScene.Build);
            var service = GlobalState.PVPService;
            Assert.Equal("race", service.EventID);
            // A new player starts with a progress of 0.
            Assert.Equal(0, service.User.Progress);

            // Level 1 won by a new player: WinLevel raises maxLevel to 2, saves, and the level-up sends the score.
            new UnityEngine.GameObject("GameView").AddComponent<Sequence.WinLevel>().Begin(new LevelState { levelNumber = 1 });
            Assert.Equal(1, service.User.Progress);
            // A progress of 1 puts the user first.
            Assert.Equal(service.User, service.Positions[0]);
            // Half the race's time has passed; the rate is scaled by 99 until the final reward is claimed.
            var progress = (IDictionary<string, object>)gs.GS.Api.Analytics.Recorded.Last(r => (string)r["id"] == "TASK_PROGRESS")["values"];
            // The race began an hour ago and ends in an hour, so about half its time has passed.
            Assert.InRange(System.Convert.ToDouble(progress["comp_rate"]), 49, 50);

            long coins = GlobalState.User.purchasables.coins.quantity;
            GlobalState.EventService.Dispatch(new AvatarDoneMovingEvent(null));
            // Two arrivals on the map pay the score-1 reward of 5 coins once; the score-2 reward
            // of 7 is not reached.
            GlobalState.EventService.Dispatch(new AvatarDoneMovingEvent(null));
            Assert.Equal(coins + 5, GlobalState.User.purchasables.coins.quantity);

            bool claimed = false;
            service.ClaimFinalReward(ok => claimed = ok);
            Assert.True(claimed);
            // The final 100 coins on top of the 5 make 105.
            Assert.Equal(coins + 105, GlobalState.User.purchasables.coins.quantity);
        }

        [Fact]
        public void PvpFinalRewardClaimedOnceItsClaimIsAcknowledgedASecondClaimPaysNothing()
        {
            // Enrolled in an earlier session; the race takes no new players now.
            StartWithServer(new
            {
                pvp = new Dictionary<string, object>
                {
                    ["race"] = new
                    {
                        minLevel = 0,
                        endTime = NowMs + 3600000,
                        endAssignmentTime = NowMs - 1000,
                        scoreKey = "maxLevel",
                        finalRewards = Rewards(100),
                        players = new { a = new { initialVal = 3, currentVal = 3 } }
                    }
                }
            }, new { maxLevel = 5, PVPState = new { eventID = "race" } });
            var service = GlobalState.PVPService;
            Assert.True(service.Enabled);
            long coins = GlobalState.User.purchasables.coins.quantity;

            service.ClaimFinalReward(ok => { });
            // The claim is marked at once.
            Assert.True(GlobalState.User.pvp.claimedFinalReward);
            Player.Run(2);
            // After it is acknowledged, a second claim pays nothing more and the service turns
            // off.
            service.ClaimFinalReward(ok => { });
            Assert.Equal(coins + 100, GlobalState.User.purchasables.coins.quantity);
            Assert.False(service.Enabled);
        }

        [Fact]
        public void PvpFinalRewardTheServerAcknowledgesIsTakenOnceAndEndsTheRace()
        {
            StartWithServer(new
            {
                pvp = new Dictionary<string, object>
                {
                    ["race"] = new { minLevel = 0, endTime = NowMs + 3600000, endAssignmentTime = NowMs - 1000, scoreKey = "maxLevel", finalRewards = Rewards(100) }
                }
            }, new { maxLevel = 5, PVPState = new { eventID = "race" } });
            int claims = 0;
            // Persistent so the count is kept across scene changes.
            GlobalState.EventService.Persistent.AddEventHandler<PVP.ClaimedFinalRewardEvent>(() => claims++);

            // The server holds the claim as acknowledged (made on another device); every group reply now carries it.
            ((IDictionary<string, object>)gs.GS.Api.Server.Groups["race"])["ackedAt"] = NowMs;
            // Winning level 5 leads to a group reply, which records the claim exactly once.
            new UnityEngine.GameObject("GameView").AddComponent<Sequence.WinLevel>().Begin(new LevelState { levelNumber = 5 });
            Assert.Equal(1, claims);
            Player.Run(2);
            // Two frames later the race is over for this player.
            Assert.False(GlobalState.PVPService.Enabled);
        }

        [Fact]
        public void PvpFinalRewardClaimedInTheRacesLastSecondIsPaidOnceAndEnrolsNoMore()
        {
            // Enrolled in an earlier session; the race still takes players.
            StartWithServer(new
            {
                pvp = new Dictionary<string, object>
                {
                    ["race"] = new
                    {
                        minLevel = 0,
                        endTime = NowMs + 3600000,
                        scoreKey = "maxLevel",
                        finalRewards = new[] { new { from = 1, to = 2, rewards = new[] { new { type = "coins", amount = 100 } } } },
                        players = new { a = new { initialVal = 3, currentVal = 3 } }
                    }
                }
            }, new { maxLevel = 5, PVPState = new { eventID = "race" } });
            var service = GlobalState.PVPService;
            Assert.True(service.Enabled);
            long coins = GlobalState.User.purchasables.coins.quantity;

            // The race's last second: its end (as the server and the client hold it) lies in the
            // second now running, so the timer reads 0 and the claim button shows.
            while (System.DateTimeOffset.UtcNow.Millisecond > 200)
            {
                System.Threading.Thread.Sleep(10);
            }
            // Rounds down to the second and adds 999; for example, 5123 ms gives an end of 5999.
            long end = NowMs / 1000 * 1000 + 999;
            ((IDictionary<string, object>)gs.GS.Api.Server.PvpEvents["race"])["endTime"] = end;
            service.Event.endTime = end;
            // Less than a second remains, so the whole-second timer reads 0.
            Assert.Equal(0, service.TimeRemaining);

            // The claim is acknowledged, and the events asked for then leave this player out of the race.
            service.ClaimFinalReward(ok => { });
            Assert.True(GlobalState.User.pvp.claimedFinalReward);
            Player.Run(5);
            Assert.False(service.Enabled);
            // The second claim pays nothing; the coins rise by 100 only once.
            service.ClaimFinalReward(ok => { });
            Player.Run(5);
            Assert.Equal(coins + 100, GlobalState.User.purchasables.coins.quantity);
            // The end had not yet passed when these checks ran.
            Assert.True(NowMs < end);
        }

        [Fact]
        public void LeaderboardEventListsItsUsersSortedAndFallsBackToTheCachedEventsWhenTheServerFails()
        {
            StartWithServer(new
            {
                leaderboards = new Dictionary<string, object>
                {
                    ["event-1"] = new
                    {
                        rewardTime = NowMs + 3600000,
                        scoreKey = "vipTrophies",
                        users = new { a = new { score = 5 }, b = new { score = 9 }, c = new { score = 1 } }
                    },
                    ["event-0"] = new { rewardTime = NowMs - 1000 }
                }
            });
            var service = GlobalState.LeaderboardService;
            Assert.Equal(new[] { "event-1" }, service.Events.leaderboards.Keys.ToArray());

            Leaderboard.LeaderboardData board = null;
            service.UpdateUserInLeaderboard("event-1", data => board = data);
            // Sorted by score, highest first (b 9, a 5, c 1), with this client, which has no
            // score, last.
            Assert.Equal(new[] { "b", "a", "c", gs.GS.Api.ClientId }, board.users.Select(u => u.id).ToArray());
            // Ranks count from 0.
            Assert.Equal(new long[] { 0, 1, 2, 3 }, board.users.Select(u => u.rank).ToArray());

            Leaderboard.LeaderboardEvents updated = null;
            service.OnUpdateEvents += events => updated = events;
            // With gs offline the update fails, and the service hands back the cached events.
            gs.GS.Api.Offline = true;
            service.ForceUpdateEvents();
            Assert.Equal(new[] { "event-1" }, updated.leaderboards.Keys.ToArray());
        }

        [Fact]
        public void GlobalLeaderboardAdoptsTheGlobalEventAndListsItsUsersSorted()
        {
            StartWithServer(new
            {
                leaderboards = new Dictionary<string, object>
                {
                    ["weekly-global-1"] = new
                    {
                        rewardTime = NowMs + 3600000,
                        scoreKey = "globalLevels",
                        users = new { a = new { score = 4 }, b = new { score = 30 }, c = new { score = 12 } }
                    }
                }
            });
            // Gives the service frames to take up the global board.
            Player.Run(5);

            var service = GlobalState.GlobalLeaderboardService;
            Assert.True(service.Enabled);
            Assert.Equal("weekly-global-1", GlobalState.User.globalLeaderboard.eventID);
            // Sorted by score (b 30, c 12, a 4), with this client last.
            Assert.Equal(new[] { "b", "c", "a", gs.GS.Api.ClientId }, service.CurrentLeaderboardPositions.users.Select(u => u.id).ToArray());
            Assert.Equal(gs.GS.Api.ClientId, service.User.id);
        }

        [Fact]
        public void GlobalLeaderboardStartedWithNoLeaderboardsTakesUpAWeeklyGlobalBoardAddedLater()
        {
            // No leaderboards at start, so the global leaderboard stays off.
            StartWithServer(new { leaderboards = new Dictionary<string, object>() });
            Player.Run(5);
            var service = GlobalState.GlobalLeaderboardService;
            Assert.False(service.Enabled);

            // A weekly global board added on the server is taken up at the next forced update.
            gs.GS.Api.Server.Leaderboards["weekly-global-1"] = new Dictionary<string, object> { ["rewardTime"] = NowMs + 3600000, ["scoreKey"] = "globalLevels" };
            GlobalState.LeaderboardService.ForceUpdateEvents();
            Player.Run(5);
            Assert.True(service.Enabled);
            Assert.Equal("weekly-global-1", GlobalState.User.globalLeaderboard.eventID);
        }
    }
}
