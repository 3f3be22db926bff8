/*
 * Drives the game through TestEngine and frame-by-frame Player runs to check three things: where
 * the splash scene routes a new or returning player, how PopupService orders and closes queued
 * popups, and that entering a level with no hearts is stopped by a popup. Each test starts the
 * engine itself. The popup tests wait for GlobalState.User and two more frames before they touch
 * the services.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UI.Popup;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    public sealed class ScenesTests
    {
        /// <summary>
        /// The splash scene's start objects as the host makes them: GlobalState and the splash loader,
        /// whose onReady the scene wires to the consent check before the intro state that enables the
        /// buttons; a player's hand accepts the consent popup a first play may ask for.
        /// </summary>
        private static void StartSplash()
        {
            TestEngine.Start();
            SplashScene.BuildLoader().gameObject.AddComponent<AutoPlayer>();
        }

        /// <summary>
        /// What a popup prefab holds at the least: the Popup component, inactive until shown.
        /// </summary>
        private static void GivePrefab(PopupType type)
        {
            TestEngine.GivePopupPrefab<Popup>(type);
        }

        [Fact]
        public void NewPlayerStartsInLevelOne()
        {
            StartSplash();
            // RunUntil returns whether the condition came true within the limit of 600 it is
            // given, so a player who never reaches the Level scene fails here instead of hanging.
            Assert.True(Player.RunUntil(() => SceneManager.GetActiveScene().name == "Level", 600));
            Assert.Equal(1, GlobalState.SceneService.LevelNumber);
            // A new player's level data is the text of the Level_1 resource, and finishing it
            // returns to the map scene.
            Assert.Equal(Resources.Load<TextAsset>("Level_1").text, GlobalState.SceneService.NextLevelData);
            Assert.Equal("Scenes/Map", GlobalState.SceneService.ReturnScene);
        }

        [Fact]
        public void ReturningPlayerGoesToTheMap()
        {
            StartSplash();
            // The save is written right after StartSplash and before any frame runs, so the splash
            // already sees a level 1 score of 1200 and sends the player to Map instead of Level.
            File.WriteAllText(Path.Combine(Player.PersistentDataPath, "gs-state.json"),
                "{\"state\":{\"levels\":{\"1\":{\"score\":1200}}}}");
            Assert.True(Player.RunUntil(() => SceneManager.GetActiveScene().name == "Map", 600));
            Assert.Equal("Scenes/Splash", GlobalState.SceneService.PreviousScene);
        }

        [Fact]
        public void PopupsShowOneAtATimeByPriorityAndClosingRunsCloseActions()
        {
            TestEngine.Start();
            Player.RunUntil(() => GlobalState.User != null, 600);
            Player.Run(2);
            // Without a Generic prefab the service would have nothing to instantiate for these
            // configs.
            GivePrefab(PopupType.Generic);
            var shown = new List<string>();
            GlobalState.EventService.AddEventHandler<PopupDisplayedEvent>(e => shown.Add(e.Popup.Config.title));
            bool closed = false;
            Service.PopupService popups = GlobalState.PopupService;

            var first = new GenericPopupConfig { title = "first" };
            first.closeActions.Add(() => closed = true);
            popups.Enqueue(first);
            popups.Enqueue(new GenericPopupConfig { title = "low", Priority = PopupPriority.Low });
            popups.Enqueue(new GenericPopupConfig { title = "veryHigh", Priority = PopupPriority.VeryHigh });
            popups.Enqueue(new GenericPopupConfig { title = "normal" });
            // Only the first enqueued popup shows at once. The other three wait in the queue
            // whatever their priority.
            Assert.Equal(new[] { "first" }, shown);

            // There is one close per popup. Each frame after a close lets the service show the
            // next queued popup: VeryHigh first, then the one with no priority set, then Low.
            for (int i = 0; i < 4; i++)
            {
                popups.CurrentPopup.Close();
                Player.Frame();
            }

            // Closing "first" ran the action added to its closeActions.
            Assert.True(closed);
            Assert.Equal(new[] { "first", "veryHigh", "normal", "low" }, shown);
            Assert.Empty(popups.Queue);
        }

        [Fact]
        public void EnterLevelWithNoHeartsQueuesOutOfHearts()
        {
            TestEngine.Start();
            Player.RunUntil(() => GlobalState.User != null, 600);
            Player.Run(2);
            GivePrefab(PopupType.OutOfHearts);
            // Zero hearts makes the level entry below fail.
            GlobalState.User.purchasables.hearts.quantity = 0;

            EnterLevelHelper.GoToLevel(1, LevelType.Rescue);

            // Instead of loading the level, the out-of-hearts popup is shown and no next level
            // data is set.
            Assert.Equal(PopupType.OutOfHearts, GlobalState.PopupService.CurrentPopup.Config.Type);
            Assert.Null(GlobalState.SceneService.NextLevelData);
        }
    }
}
