using System.Collections.Generic;
using System.IO;
using DailyChallenge;
using System.Linq;
using LiveEvents;
using LiveEvents.UI;
using Newtonsoft.Json;
using SideContent;
using UI.Popup;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    public sealed class LiveOpsTests
    {
        private static long Now => Util.DateTimeUtil.GetUnixTime();

        /// <summary>
        /// Starts the game with a server seed, waits for gs and goes to the map, which makes the
        /// live event tracker surface the scheduled events.
        /// </summary>
        private static void StartWithServer(object seed)
        {
            TestEngine.Start();
            File.WriteAllText(Path.Combine(Player.PersistentDataPath, "gs-server.json"), JsonConvert.SerializeObject(seed));
            bool initialised = false;
            GlobalState.EventService.Persistent.AddEventHandler<GSInitializedEvent>(() => initialised = true);
            Assert.True(Player.RunUntil(() => initialised, 600));
            Player.Run(2);
        }

        private static object Schedule(long start, long end)
        {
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
            var definition = new
            {
                type = (int)Questing.QuestType.Pop,
                restrictions = new[] { "red" },
                headers = new { complete = "h_complete", fail = "h_fail", progress = "h_progress" },
                translations = new { progress = "t_progress" },
                firstTimePopup = (int)PopupType.LiveEvent,
                eventPopupType = (int)PopupType.LiveEvent
            };
            return new
            {
                config = new
                {
                    liveEvent = new { enabled = true, scheduledEvents = schedules, sideContentEventConfig = new { levels = new[] { "SideContent_1", "SideContent_2" } } },
                    liveEventData = new { events = new[] { new { id = "pop_red", definition } } }
                }
            };
        }

        [Fact]
        public void ScheduledEventStartsShowsItsPopupAndPaysItsThresholdOnce()
        {
            long end = Now + 3600;
            StartWithServer(LiveEventSeed(Schedule(Now - 60, end), Schedule(Now - 7200, Now - 3600)));
            GlobalState.SceneService.TransitionToScene(StringConstants.Scenes.MAP_NAME);
            Player.Run(5);

            var service = GlobalState.LiveEventService;
            string key = "pop_red_" + end;
            Assert.Equal(new[] { key }, service.Events.Keys.ToArray());
            LiveEvent liveEvent = service.Events[key];
            Assert.True(liveEvent.TimeRemaining > 0);

            service.ShowEvents();
            Assert.Contains(GlobalState.PopupService.Queue, c => c is LiveEventPopupConfig && ((LiveEventPopupConfig)c).eventKey == key);

            long coins = GlobalState.User.purchasables.coins.quantity;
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

            Assert.True(Player.RunUntil(() =>
            {
                System.Threading.Thread.Sleep(20);
                return liveEvent.TimeRemaining <= 0;
            }, 500));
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
            goal.Initialize(null, 0);
            goal.Restart();

            GlobalState.EventService.Dispatch(new LevelCompleteEvent(1, LevelResult.Win));
            Assert.Equal(0, goal.Progress);
            GlobalState.EventService.Dispatch(new LevelCompleteEvent(2 + SideContentLevel.levelOffset, LevelResult.Win));
            Assert.Equal(1, goal.Progress);
        }

        private static long NowMs => Util.DateTimeUtil.GetUnixTimeInMilliseconds();

        private static object Rewards(int coins)
        {
            return new[] { new { from = 1, to = 1, rewards = new[] { new { type = "coins", amount = coins } } } };
        }

        [Fact]
        public void DailyChallengeEnrolsSendsWonLevelScoreRanksTheGroupAndPaysOnce()
        {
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
                        players = new { rival = new { display = new { name = "Rival" }, levelScores = new Dictionary<string, int> { ["1"] = 1 } } }
                    }
                }
            });
            var service = GlobalState.DailyChallengeService;
            Assert.Equal("dc1", GlobalState.User.dailyChallengeAuxHandler.currentEventID);
            Assert.True(service.Enabled);

            // Level 1 is played as DailyChallengePreLevelPopup starts it; the level scene would hold
            // Level.levelState, and two rescued birds are counted by the goal's increment events.
            service.IsPlayingDailyChallenge = true;
            service.CurrentLevel = 1;
            GlobalState.EventService.Dispatch(new LevelLoadedEvent(1));
            Level.levelState = new LevelState();
            var goal = new Goal.RescueTargetGoal();
            GlobalState.EventService.Dispatch(new GoalIncrementEvent(goal, null, 1));
            GlobalState.EventService.Dispatch(new GoalIncrementEvent(goal, null, 1));
            GlobalState.EventService.Dispatch(new DailyChallengeLevelCompleteEvent());

            var serverScores = (IDictionary<string, object>)((IDictionary<string, object>)((IDictionary<string, object>)gs.GS.Api.Server.Groups["dc1"])["levelScores"])["1"];
            string me = gs.GS.Api.ClientId;
            Assert.Equal(2L, ((IDictionary<string, object>)serverScores[me])["score"]);
            Assert.Equal(new[] { service.User, service.Group.users["rival"] }, service.Positions[0]);

            long coins = GlobalState.User.purchasables.coins.quantity;
            service.CalculateFinalRewards();
            service.ClaimFinalReward();
            service.ClaimFinalReward();
            Assert.Equal(coins + 50, GlobalState.User.purchasables.coins.quantity);
        }

        [Fact]
        public void PvpRaceEnrolsGroupsUpdatesScoreAfterAWonLevelAndPaysRewardsOnce()
        {
            StartWithServer(new
            {
                pvp = new Dictionary<string, object>
                {
                    ["race"] = new
                    {
                        minLevel = 0,
                        endTime = NowMs + 3600000,
                        groupSize = 3,
                        scoreKey = "maxLevel",
                        finalRewards = new[] { new { from = 1, to = 1, rewards = new[] { new { type = "coins", amount = 100 } } } },
                        intermediateRewards = new[] { new { score = 2, rewards = new[] { new { type = "coins", amount = 5 } } } },
                        players = new { a = new { initialVal = 10, currentVal = 12 }, b = new { initialVal = 3, currentVal = 3 } }
                    }
                }
            });
            var service = GlobalState.PVPService;
            Assert.Equal("race", service.EventID);
            Assert.Equal(new[] { service.Group.users["a"], service.User, service.Group.users["b"] }, service.Positions);

            // Level 2 won as a new level: WinLevel raises maxLevel to 3, saves, and the level-up sends the score.
            GlobalState.User.maxLevel = 2;
            new UnityEngine.GameObject("GameView").AddComponent<Sequence.WinLevel>().Begin(new LevelState { levelNumber = 2 });
            Assert.Equal(3, service.User.Progress);
            Assert.Equal(service.User, service.Positions[0]);

            long coins = GlobalState.User.purchasables.coins.quantity;
            GlobalState.EventService.Dispatch(new AvatarDoneMovingEvent(null));
            GlobalState.EventService.Dispatch(new AvatarDoneMovingEvent(null));
            Assert.Equal(coins + 5, GlobalState.User.purchasables.coins.quantity);

            bool claimed = false;
            service.ClaimFinalReward(ok => claimed = ok);
            Assert.True(claimed);
            Assert.Equal(coins + 105, GlobalState.User.purchasables.coins.quantity);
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
            Assert.Equal(new[] { "b", "a", "c", gs.GS.Api.ClientId }, board.users.Select(u => u.id).ToArray());
            Assert.Equal(new long[] { 0, 1, 2, 3 }, board.users.Select(u => u.rank).ToArray());

            Leaderboard.LeaderboardEvents updated = null;
            service.OnUpdateEvents += events => updated = events;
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
            Player.Run(5);

            var service = GlobalState.GlobalLeaderboardService;
            Assert.True(service.Enabled);
            Assert.Equal("weekly-global-1", GlobalState.User.globalLeaderboard.eventID);
            Assert.Equal(new[] { "b", "c", "a", gs.GS.Api.ClientId }, service.CurrentLeaderboardPositions.users.Select(u => u.id).ToArray());
            Assert.Equal(gs.GS.Api.ClientId, service.User.id);
        }
    }
}
