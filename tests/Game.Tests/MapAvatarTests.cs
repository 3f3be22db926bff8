using System.Collections.Generic;
using System.IO;
using System.Linq;
using LiveEvents;
using Newtonsoft.Json;
using SideContent;
using SideContent.UI.Map;
using UI.Map;
using UI.Popup;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    public sealed class MapAvatarTests
    {
        private static long Now => Util.DateTimeUtil.GetUnixTime();

        /// <summary>
        /// Starts the game with a server whose config runs one live event of the given type (two
        /// steps, each playing the level data the game ships) and waits for gs.
        /// </summary>
        private static void StartWithEvent(string id, Questing.QuestType type, PopupType popup)
        {
            TestEngine.Start();
            var definition = new
            {
                type = (int)type,
                restrictions = new string[0],
                headers = new { progress = "h_progress" },
                translations = new { progress = "t_progress" },
                eventPrefab = "SideContentDriver",
                firstTimePopup = (int)popup,
                eventPopupType = (int)popup
            };
            var schedule = new
            {
                eventID = id,
                startDate = Now - 60,
                endDate = Now + 3600,
                minimumLevel = 0,
                maximumLevel = 10000,
                thresholds = new[] { new { amount = 2, rewards = new[] { new { reward = "coins", amount = 2 } } } }
            };
            var seed = new
            {
                config = new
                {
                    liveEvent = new
                    {
                        enabled = true,
                        scheduledEvents = new[] { schedule },
                        sideContentEventConfig = new { levels = new[] { "Level_1", "Level_1" } }
                    },
                    liveEventData = new { events = new[] { new { id, definition } } }
                }
            };
            File.WriteAllText(Path.Combine(Player.PersistentDataPath, "gs-server.json"), JsonConvert.SerializeObject(seed));
            bool initialised = false;
            GlobalState.EventService.Persistent.AddEventHandler<GSInitializedEvent>(() => initialised = true);
            Assert.True(Player.RunUntil(() => initialised, 600));
            Player.Run(2);
        }

        /// <summary>
        /// Loads the map as the loading screen lets it in, after winning the level as the Level
        /// scene does and leaving its end popups.
        /// </summary>
        private static void WinAndGoToMap(int level)
        {
            GlobalState.EventService.Dispatch(new PreLevelLoadedEvent(level));
            new GameObject("GameView").AddComponent<Sequence.WinLevel>().Begin(new LevelState { levelNumber = level });
            Player.Run(3);
            while (GlobalState.PopupService.CurrentPopup != null && GlobalState.PopupService.CurrentPopup.Config.Type == PopupType.WinLevel)
            {
                GlobalState.PopupService.CurrentPopup.CloseWithNoCallbacks();
                Player.Run(3);
            }
            GoToMap();
        }

        private static void GoToMap()
        {
            GlobalState.SceneService.TransitionToScene(StringConstants.Scenes.MAP_NAME);
            Player.Run(3);
            GlobalState.SceneService.AllowTransition();
            Assert.True(Player.RunUntil(() => SceneManager.GetActiveScene().name == "Map", 100));
        }

        /// <summary>
        /// What the map scene holds of the avatar: MapChunkLoader's caldevan object, tagged
        /// "Avatar", with its MapAvatar (its walk takes six frames unless told).
        /// </summary>
        private static MapAvatar BuildAvatar(float walkDuration = 0.1f)
        {
            var caldevan = new GameObject("caldevan", typeof(RectTransform)) { tag = StringConstants.Tags.AVATAR };
            var avatar = caldevan.AddComponent<MapAvatar>();
            TestEngine.SetField(avatar, "walkDuration", walkDuration);
            return avatar;
        }

        [Fact]
        public void AfterANewMaxLevelTheAvatarMovesAndTheMapShowsTheLiveEvents()
        {
            StartWithEvent("pop_red", Questing.QuestType.Pop, PopupType.LiveEvent);
            // The map scene's GameMap is built here and kept through the load (it hears the win's
            // max level rise), as no scene files exist; the avatar is built with the map scene.
            var map = new GameObject("Map");
            Object.DontDestroyOnLoad(map);
            map.AddComponent<GameMap>();
            SceneManager.activeSceneChanged += (previous, loaded) => BuildAvatar();
            int moves = 0;
            var arrivals = new List<UnityEngine.UI.Button>();
            GlobalState.EventService.Persistent.AddEventHandler<MovePlayerAvatarEvent>(() => moves++);
            GlobalState.EventService.Persistent.AddEventHandler<AvatarDoneMovingEvent>(e => arrivals.Add(e.currentButton));
            Player.Run(1);

            WinAndGoToMap((int)GlobalState.User.maxLevel);
            Assert.True(Player.RunUntil(() => GlobalState.PopupService.Queue.Any(c => c is LiveEvents.UI.LiveEventPopupConfig)
                || GlobalState.PopupService.CurrentPopup is LiveEvents.UI.LiveEventPopup, 100));
            // The main map's level buttons, which would show the avatar where to go, are art: it
            // stays put and reports it is done, with no button.
            Assert.Equal(1, moves);
            Assert.Equal(new UnityEngine.UI.Button[] { null }, arrivals);
        }

        /// <summary>
        /// A short walk arrives while the win popup's overlay still fades (input blocked); a long one
        /// after the map's own quarter second, when it fakes an arrival for the main map.
        /// </summary>
        [Theory]
        [InlineData(0f)]
        [InlineData(0.5f)]
        public void OnTheSideMapTheAvatarPlacedOnItsStepWalksOnToTheNextAndClicksIt(float walkDuration)
        {
            StartWithEvent("side_content_popcup", Questing.QuestType.SideContent, PopupType.SideContentLiveEvent);
            // A player past the start of a map chunk.
            GlobalState.User.maxLevel = 5;
            // What the event's driver prefab holds.
            Resources.Load<GameObject>("LiveEvents/Drivers/SideContentDriver").AddComponent<OpenSideContentMap>();

            // What the side map's chunk prefab holds: a button anchor per step (the second one
            // further up the map) and the progress driver. The button prefab is a UI object in the
            // assets; each clone's Button clicks its MapButton, as the prefab's saved listener would.
            var chunk = Resources.Load<GameObject>("MapChunks/MapChunk_10000");
            var prefab = new GameObject("SideContentMapButton", typeof(RectTransform));
            prefab.transform.SetParent(Resources.Load<GameObject>("TestPrefabs/Prefabs").transform, false);
            prefab.AddComponent<Animator>();
            var mapButton = prefab.AddComponent<SideContentMapButton>();
            TestEngine.SetField(mapButton, "button", prefab.AddComponent<UnityEngine.UI.Button>());
            TestEngine.SetField(mapButton, "buttonIcon", prefab.AddComponent<UnityEngine.UI.Image>());
            TestEngine.SetField(mapButton, "buttonText", prefab.AddComponent<UnityEngine.UI.Text>());
            foreach (int step in new[] { 1, 2 })
            {
                var anchor = new GameObject(step.ToString(), typeof(RectTransform));
                anchor.transform.SetParent(chunk.transform, false);
                anchor.transform.localPosition = new Vector3(0, 100 * (step - 1), 0);
                TestEngine.SetField(anchor.AddComponent<SideContentButtonAnchor>(), "buttonPrefab", prefab);
            }
            var progress = new GameObject("Progress");
            progress.transform.SetParent(chunk.transform, false);
            progress.AddComponent<MapProgressDriver>();
            var buttons = new List<SideContentMapButton>();
            GlobalState.EventService.Persistent.AddEventHandler<LoadMapChunksEvent>(() =>
            {
                buttons = Object.FindObjectsOfType<SideContentMapButton>().OrderBy(b => b.transform.position.y).ToList();
                buttons.ForEach(b => b.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() => b.Click(null)));
                TestEngine.SetField(Object.FindObjectOfType<MapAvatar>(), "walkDuration", walkDuration);
            });

            // The main map shows the event's popup; continuing goes to the side map.
            TestEngine.BuildMapOnLoad();
            GoToMap();
            LiveOpsTests.GiveLiveEventPopupPrefab<LiveEvents.UI.SideContentEventPopup>(PopupType.SideContentLiveEvent);
            Assert.True(Player.RunUntil(() => GlobalState.PopupService.CurrentPopup is LiveEvents.UI.SideContentEventPopup, 100));
            GlobalState.PopupService.CurrentPopup.Affirmative();
            Player.Run(3);
            GlobalState.SceneService.AllowTransition();
            Assert.True(Player.RunUntil(() => buttons.Count == 2, 100));
            LiveEvent side = GlobalState.LiveEventService.Events.Values.Single();

            // The first step won: the map first stands the avatar on it, then walks it to the second.
            int level = 1 + SideContentLevel.levelOffset;
            WinAndGoToMap(level);
            Assert.Equal(1, side.Progress);
            Player.Run(2);
            MapAvatar avatar = Object.FindObjectOfType<MapAvatar>();
            Assert.Equal(buttons[0].transform.position, avatar.transform.position);
            Assert.True(Player.RunUntil(() => GlobalState.SceneService.LevelNumber == level + 1, 100));
            Assert.Equal(buttons[1].transform.position, avatar.transform.position);
            Assert.Contains(GlobalState.PopupService.Queue, c => c is PreLevelPopupConfig && ((PreLevelPopupConfig)c).level == level + 1);
        }

        [Fact]
        public void ASideMapAnimatorStateSendsTheMapProgressSetOnIt()
        {
            TestEngine.StartWithUser();
            var sent = new List<int>();
            GlobalState.EventService.AddEventHandler<SetMapProgressEvent>(e => sent.Add(e.progress));

            // What the animator state holds: the behaviour with the progress set in the inspector.
            // The engine calls it as a StateMachineBehaviour when the state is entered.
            StateMachineBehaviour state = ScriptableObject.CreateInstance<DispatchProgressEvent>();
            TestEngine.SetField(state, "progress", 3);
            state.OnStateEnter(new GameObject("SideMap").AddComponent<Animator>(), default(AnimatorStateInfo), 0);
            Assert.Equal(new[] { 3 }, sent);
        }
    }
}
