using System.Collections.Generic;
using System.IO;
using Spine.Unity;
using UI.Map;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    public sealed class MapTests
    {
        /// <summary>
        /// Starts the splash scene as the host does, with a returning player whose max level is
        /// maxLevel; when the map scene loads, builds what it holds as the host does.
        /// </summary>
        private static void StartOnTheMap(int maxLevel)
        {
            TestEngine.Start();
            File.WriteAllText(Path.Combine(Player.PersistentDataPath, "gs-state.json"),
                "{\"state\":{\"maxLevel\":" + maxLevel + ",\"levels\":{\"1\":{\"score\":1200}}}}");
            SplashScene.BuildLoader();
            TestEngine.BuildMapOnLoad();
        }

        /// <summary>
        /// The map scene's chunk loader, once built.
        /// </summary>
        private static MapChunkLoader Loader => Object.FindObjectOfType<MapChunkLoader>();

        /// <summary>
        /// The chunk prefab of a world (art): its MapWorld with the lock it puts on a world past
        /// the player's progress, and the locked bubbles over it, which clear when the world unlocks.
        /// </summary>
        private static void GiveChunkPrefab(int worldID)
        {
            var chunk = Resources.Load<GameObject>("MapChunks/MapChunk_" + worldID);
            TestEngine.SetField(chunk.AddComponent<MapWorld>(), "lockPrefab", Resources.Load<GameObject>("TestPrefabs/WorldLock"));
            var locked = new GameObject("LockedBubbles");
            locked.transform.SetParent(chunk.transform, false);
            var unlock = locked.AddComponent<UnlockWorld>();
            TestEngine.SetField(unlock, "duration", 0.5f);
            var bubble = new GameObject("Bubble");
            bubble.transform.SetParent(locked.transform, false);
            bubble.AddComponent<SkeletonGraphic>();
            TestEngine.SetField(bubble.AddComponent<LockedWorldBubble>(), "maxSpeed", 4f);
        }

        /// <summary>
        /// What the map overview popup's prefab holds: its world list and the entry prefab with its
        /// texts, friend anchor, icon and animator.
        /// </summary>
        private static UI.Popup.MapPopup GiveMapPopupPrefab()
        {
            var popup = TestEngine.GivePopupPrefab<UI.Popup.MapPopup>(UI.Popup.PopupType.MapOverview);
            MapChunkFactory.GetFactory(factory => TestEngine.SetField(popup, "mapChunkFactory", factory));
            TestEngine.SetField(popup, "scrollingContent", popup.transform);
            TestEngine.SetField(popup, "buttonText", Child(popup.gameObject).AddComponent<Localization.LocalizedText>());
            var entry = Resources.Load<GameObject>("TestPrefabs/MapPopupEntry");
            entry.AddComponent<Animator>();
            var view = entry.AddComponent<UI.Popup.MapPopupEntry>();
            TestEngine.SetField(view, "worldNumber", Child(entry).AddComponent<UnityEngine.UI.Text>());
            TestEngine.SetField(view, "starsText", Child(entry).AddComponent<UnityEngine.UI.Text>());
            TestEngine.SetField(view, "worldName", Child(entry).AddComponent<Localization.LocalizedText>());
            var levels = Child(entry).AddComponent<Localization.LocalizedText>();
            TestEngine.SetField(levels, "localizationKey", "popup_map_levels");
            TestEngine.SetField(view, "levelsText", levels);
            TestEngine.SetField(view, "mapIcon", Child(entry).AddComponent<UnityEngine.UI.Image>());
            TestEngine.SetField(view, "friendAnchor", Child(entry));
            TestEngine.SetField(popup, "worldEntryPrefab", entry);
            return popup;
        }

        private static GameObject Child(GameObject parent)
        {
            var child = new GameObject("Child");
            child.transform.SetParent(parent.transform, false);
            return child;
        }

        [Fact]
        public void ReturningPlayerSeesTheirWorldUnlockAndTheMapPopupChangesWorld()
        {
            StartOnTheMap(21);
            GiveChunkPrefab(1);
            GiveChunkPrefab(2);
            var avatar = new List<string>();
            Player.RunUntil(() => GlobalState.User != null, 600);
            GlobalState.EventService.Persistent.AddEventHandler<AvatarClearNewMapEvent>(() => avatar.Add("clear"));
            GlobalState.EventService.Persistent.AddEventHandler<MovePlayerAvatarEvent>(() => avatar.Add("move"));
            var done = new List<string>();
            GlobalState.EventService.Persistent.AddEventHandler<AvatarDoneClearingNewMapEvent>(() => done.Add("cleared"));
            GlobalState.EventService.Persistent.AddEventHandler<AvatarDoneMovingEvent>(() => done.Add("moved"));

            // The map opens on the world of the player's max level, in its vertical container.
            Assert.True(Player.RunUntil(() => Object.FindObjectOfType<MapWorld>() != null, 600));
            MapWorld world = Object.FindObjectOfType<MapWorld>();
            Assert.Equal(2, Loader.WorldID);
            Assert.Equal("vertical", world.transform.parent.name);

            // Its first level reached, the world's locked bubbles fly off, the avatar clears them and moves in.
            Vector3 start = world.GetComponentInChildren<LockedWorldBubble>().transform.position;
            Player.Run(60);
            Assert.Equal(new[] { "clear", "move" }, avatar);
            Assert.Equal(new[] { "cleared", "moved" }, done);
            Assert.Equal(40, GlobalState.User.maxWorldLevel);
            Assert.True(world.GetComponentInChildren<LockedWorldBubble>().transform.position.x > start.x);

            // The map popup lists the worlds; picking world 1 closes it and reloads the map there.
            GiveMapPopupPrefab();
            Player.Run(2);
            GlobalState.PopupService.Enqueue(new UI.Popup.PopupConfig { Type = UI.Popup.PopupType.MapOverview });
            var entries = Object.FindObjectsOfType<UI.Popup.MapPopupEntry>();
            Assert.Equal(25, entries.Length);
            System.Array.Find(entries, e => e.GetComponentInChildren<UnityEngine.UI.Text>().text == "1").GoToWorld();
            Assert.True(Player.RunUntil(() => Loader != null && Loader.WorldID == 1, 600));
            Assert.Equal(1, GlobalState.SceneService.WorldID);
            // World 1 has no world before it.
            Assert.False(((GameObject)TestEngine.FindField(typeof(MapChunkLoader), "previousWorldArrow").GetValue(Loader)).activeSelf);
        }

        [Fact]
        public void AMapReloadAfterAFacebookLoginOpensNoneOfTheArrivalsFollowUpsWhileAReturnFromAWonLevelDoes()
        {
            // A returning player past the start of a map chunk: the map fakes the avatar's arrival.
            StartOnTheMap(5);
            TestEngine.GiveLoadingScreen();
            int checks = 0;
            GlobalState.EventService.Persistent.AddEventHandler<CheckAppRaterEvent>(() => checks++);
            int maps = 0;
            SceneManager.activeSceneChanged += (previous, loaded) => maps++;
            Assert.True(Player.RunUntil(() => checks == 1, 600));

            // The login swaps in the linked state, and the map reloads; the player leaves the
            // login's popups (logging in, then connected).
            GlobalState.Instance.Services.Get<Service.FBService>().LoginWithReadPermissions();
            Assert.True(Player.RunUntil(() => maps == 2, 600));
            for (int popups = 0; popups < 2; popups++)
            {
                Assert.True(Player.RunUntil(() => GlobalState.PopupService.CurrentPopup != null, 60));
                GlobalState.PopupService.CurrentPopup.Affirmative();
            }
            Player.Run(60);
            Assert.Equal(5, GlobalState.User.maxLevel);
            Assert.Equal(1, checks);

            // A level entered from the map and won: its win popup leads back to the map.
            GlobalState.SceneService.TransitionToScene(StringConstants.Scenes.LEVEL);
            Assert.True(Player.RunUntil(() => maps == 3, 600));
            new GameObject("GameView").AddComponent<Sequence.WinLevel>().Begin(new LevelState { levelNumber = 3 });
            Assert.True(Player.RunUntil(() => GlobalState.PopupService.CurrentPopup != null, 60));
            GlobalState.PopupService.CurrentPopup.Affirmative();
            Assert.True(Player.RunUntil(() => checks == 2, 600));
        }

        [Fact]
        public void TheNextWorldArrowOpensAWorldPastThePlayersProgressUnderItsLock()
        {
            StartOnTheMap(21);
            GiveChunkPrefab(2);
            GiveChunkPrefab(3);
            Assert.True(Player.RunUntil(() => Loader != null && Loader.WorldID == 2, 600));
            Player.Run(2);
            Assert.DoesNotContain(Object.FindObjectOfType<MapWorld>().GetComponentsInChildren<Transform>(), t => t.name.StartsWith("WorldLock"));

            // The scene's next-world arrow holds a MapTransition that knows the loader.
            var arrow = new GameObject("NextWorldArrow").AddComponent<MapTransition>();
            TestEngine.SetField(arrow, "mapLoader", Loader);
            arrow.GoToNextWorld();
            Assert.True(Player.RunUntil(() => Loader != null && Loader.WorldID == 3, 600));
            Player.Run(2);
            MapWorld world = Object.FindObjectOfType<MapWorld>();
            Assert.Equal(3, world.MapData.WorldID);
            Assert.Contains(world.GetComponentsInChildren<Transform>(), t => t.name.StartsWith("WorldLock"));
            Assert.Equal(40, GlobalState.User.maxWorldLevel);
            // World 3 reaches past the player's max level: no arrow leads further.
            Assert.False(((GameObject)TestEngine.FindField(typeof(MapChunkLoader), "nextWorldArrow").GetValue(Loader)).activeSelf);
        }

        /// <summary>
        /// What the pre-level popup's prefab holds: the banner, the friends' leaderboard, the booster
        /// slots' container and the slot prefab (toggle, animator, locked text and the booster
        /// factory with the two boosters the empty slots borrow).
        /// </summary>
        private static void GivePreLevelPopupPrefab()
        {
            var popup = TestEngine.GivePopupPrefab<UI.Popup.PreLevelPopup>(UI.Popup.PopupType.PreLevel);
            var banner = Child(popup.gameObject).AddComponent<Localization.LocalizedText>();
            TestEngine.SetField(banner, "localizationKey", "popup_prelevel_title");
            TestEngine.SetField(popup, "bannerText", banner);
            var scroller = Child(popup.gameObject).AddComponent<UI.Popup.LevelLeaderboardScroller>();
            TestEngine.SetField(scroller, "smallConnectButton", Child(scroller.gameObject));
            TestEngine.SetField(popup, "boosterContainer", Child(popup.gameObject).transform);
            var slot = Resources.Load<GameObject>("TestPrefabs/PreLevelBoosterButton");
            slot.AddComponent<UnityEngine.UI.Toggle>();
            var button = slot.AddComponent<UI.Popup.PreLevelBoosterButton>();
            TestEngine.SetField(button, "animator", slot.AddComponent<Animator>());
            TestEngine.SetField(button, "unlockText", Child(slot).AddComponent<Localization.LocalizedText>());
            var definitions = new List<Model.Boosters.BoosterDefinition>();
            foreach (var booster in new[] { (Model.Boosters.BoosterType.SuperAim, "aimline"), (Model.Boosters.BoosterType.SuperSwap, "extended_queue") })
            {
                var definition = ScriptableObject.CreateInstance<Model.Boosters.BoosterDefinition>();
                TestEngine.SetField(definition, "type", booster.Item1);
                TestEngine.SetField(definition, "boosterName", booster.Item2);
                definitions.Add(definition);
            }
            var factory = ScriptableObject.CreateInstance<Model.Boosters.BoosterFactory>();
            TestEngine.SetField(factory, "definitions", definitions.ToArray());
            TestEngine.SetField(button, "boosterFactory", factory);
            TestEngine.SetField(popup, "boosterButtonPrefab", slot);
        }

        [Fact]
        public void EnteringALevelFromTheMapGoesThroughItsPreLevelPopupIntoTheLevel()
        {
            StartOnTheMap(1);
            GiveChunkPrefab(1);
            Assert.True(Player.RunUntil(() => Object.FindObjectOfType<MapWorld>() != null, 600));
            TestEngine.GiveLoadingScreen();
            GivePreLevelPopupPrefab();
            Player.Run(2);

            // As the map's play button does: the player has hearts, so the level's popup opens.
            EnterLevelHelper.GoToMaxLevel();
            Player.Run(2);
            var popup = (UI.Popup.PreLevelPopup)GlobalState.PopupService.CurrentPopup;
            Assert.Equal(1, popup.config.level);
            Assert.Equal("Scenes/Level", popup.config.nextScene);
            // Level 1 offers no boosters before it: both slots show their locked text.
            var slots = popup.GetComponentsInChildren<UI.Popup.PreLevelBoosterButton>();
            Assert.Equal(2, slots.Length);
            Assert.All(slots, s => Assert.StartsWith("booster_locked_text_", s.GetComponentInChildren<Localization.LocalizedText>().text));

            // Play loads the Level scene, which plays level 1's data.
            popup.Affirmative();
            Assert.True(Player.RunUntil(() => SceneManager.GetActiveScene().name == "Level", 600));
            LevelScene.Build();
            Player.Run(2);
            Assert.Equal(1, Level.levelState.levelNumber);
            Assert.Equal(Resources.Load<TextAsset>("Level_1").text, GlobalState.SceneService.NextLevelData);
            Assert.Equal("Scenes/Map", GlobalState.SceneService.ReturnScene);
        }
    }
}
