using System.IO;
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
    }
}
