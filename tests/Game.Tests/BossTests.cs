using System.Linq;
using Caldevan.BossMode;
using Caldevan.BossMode.Behaviour;
using Goal;
using Model;
using UI.Popup;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Boss levels. No scene files exist: each test builds what the BossLevel scene holds
    /// (host/LevelScene.cs BuildBoss, as the host does when that scene loads). The boss's animator
    /// is art: a test calls the state behaviour it would enter.
    /// </summary>
    public sealed class BossTests
    {
        /// <summary>
        /// Builds the BossLevel scene's objects; the goal's notice (art) is ended at once.
        /// </summary>
        private static Level BuildBossScene()
        {
            return TestEngine.PastTheIntro(LevelScene.BuildBoss());
        }

        private static Level EnterBossLevel()
        {
            TestEngine.StartWithUser();
            GlobalState.SceneService.LevelNumber = 1;
            GlobalState.SceneService.NextLevelData = Resources.Load<TextAsset>("Level_Boss_1").text;
            return BuildBossScene();
        }

        private static int BoardCount(Level level)
        {
            return level.Loader.bubbleMap.Values.Count(data => data.Type != BubbleType.Ceiling);
        }

        /// <summary>
        /// The shields the boss's health display shows, full or not.
        /// </summary>
        private static bool[] Shields()
        {
            return Object.FindObjectOfType<BossHealthDisplay>().GetComponentsInChildren<Image>()
                .Select(image => image.sprite.name == "BossHpFull").ToArray();
        }

        /// <summary>
        /// A blast of the shot (a super bubble's hit group) reaches the boss when hitBoss is set.
        /// </summary>
        private static void Shoot(Level level, bool hitBoss)
        {
            GlobalState.EventService.Dispatch(new BubbleFiredEvent(null));
            level.Loader.PlaceShot(BubbleType.Green, BubbleData.GetWorldPosition(0, 3)).CheckForMatches();
            if (hitBoss)
            {
                Object.FindObjectOfType<BossBubbleHit>().GetHit(Animation.AnimationType.FourComboPop);
            }
            GlobalState.EventService.Dispatch(new BubbleSettledEvent());
            Player.Run(10);
        }

        /// <summary>
        /// The boss's animator enters its SpawnPuzzle state after a hit.
        /// </summary>
        private static void SpawnPuzzle()
        {
            Animator boss = Object.FindObjectOfType<BossController>().GetComponent<Animator>();
            ScriptableObject.CreateInstance<SpawnPuzzle>().OnStateEnter(boss, default(AnimatorStateInfo), 0);
            Player.Run(1);
        }

        [Fact]
        public void ABossLevelOpensItsSceneWithTheFirstPuzzleAndAShieldPerPuzzle()
        {
            TestEngine.StartWithUser();
            EnterLevelHelper.GoToLevel(1, LevelType.Boss, "Level_Boss_1");
            Player.Run(2);
            var config = Assert.IsType<PreLevelPopupConfig>(GlobalState.PopupService.CurrentPopup.Config);
            Assert.Equal(PopupType.PreBossLevel, config.Type);

            // The popup's play button (PreLevelPopup, art not built here) loads its scene.
            TestEngine.GiveLoadingScreen();
            GlobalState.SceneService.TransitionToScene(config.nextScene, true);
            Assert.True(Player.RunUntil(() => SceneManager.GetActiveScene().name == StringConstants.Scenes.BOSS_LEVEL_NAME, 100));
            Level level = BuildBossScene();

            Assert.IsType<BossModeGoal>(level.Goal);
            Assert.Equal(0, LevelLoader.currentLevelLoaded);
            Assert.Equal(19, BoardCount(level));
            Assert.Equal(new[] { true, true }, Shields());
            Assert.Equal(2, Level.levelState.redBaronShieldsRemaining);
        }

        [Fact]
        public void AHitBreaksAShieldAndTheNextPuzzleTakesTheBoard()
        {
            Level level = EnterBossLevel();
            var firstPuzzle = level.Loader.bubbleMap.Values.Select(data => data.model.gameObject).ToList();
            int finished = -1;
            int loaded = 0;
            GlobalState.EventService.AddEventHandler<StartNextPuzzleEvent>(() => finished = LevelLoader.currentLevelLoaded);
            GlobalState.EventService.AddEventHandler<NextPuzzleLoadedEvent>(() => loaded++);

            Shoot(level, true);
            Assert.Equal(new[] { false, true }, Shields());
            Assert.Equal(1, Level.levelState.redBaronShieldsRemaining);
            Assert.False(level.Goal.Complete);
            Assert.Null(GlobalState.PopupService.CurrentPopup);

            SpawnPuzzle();
            Assert.Equal(1, LevelLoader.currentLevelLoaded);
            Assert.All(firstPuzzle, view => Assert.True(view == null));
            Assert.Equal(10, BoardCount(level));
            Assert.Equal(10, Level.levelState.currentPuzzleColorTotals.Values.Sum());
            // Sent while the finished puzzle was still the current one (its colour cycles let go).
            Assert.Equal(0, finished);
            Assert.Equal(1, loaded);
        }

        [Fact]
        public void BreakingTheLastShieldWinsThroughTheBossWinPopup()
        {
            Level level = EnterBossLevel();
            Shoot(level, true);
            SpawnPuzzle();
            Shoot(level, true);

            Assert.True(level.Goal.Complete);
            Assert.Equal(new[] { false, false }, Shields());
            var shown = Assert.IsType<WinLevelPopupConfig>(GlobalState.PopupService.CurrentPopup.Config);
            Assert.Equal(PopupType.WinBossLevel, shown.Type);
            Assert.Equal(GlobalState.User.levels[1].stars, shown.stars);
            Assert.True(GlobalState.User.levels[1].stars >= 1);
            Assert.Equal(2, GlobalState.User.maxLevel);
            TestEngine.GiveLoadingScreen();
            GlobalState.PopupService.CurrentPopup.Affirmative();
            Assert.True(Player.RunUntil(() => SceneManager.GetActiveScene().name == "Map", 100));
        }

        [Fact]
        public void OutOfMovesLosesThroughTheBossLosePopupWhoseRetryLoadsTheBossScene()
        {
            Level level = EnterBossLevel();
            EconomyTests.GiveOutOfMovesPrefab();
            Level.levelState.remainingBubbles = 1;

            Shoot(level, false);
            GlobalState.PopupService.CurrentPopup.Close();
            Assert.Equal(1, GlobalState.User.levels[1].timesLost);

            TestEngine.GiveLoadingScreen();
            Player.Run(2);
            Assert.Equal(PopupType.LoseBossLevel, GlobalState.PopupService.CurrentPopup.Config.Type);
            GlobalState.PopupService.CurrentPopup.Affirmative();
            Assert.True(Player.RunUntil(() => SceneManager.GetActiveScene().name == StringConstants.Scenes.BOSS_LEVEL_NAME, 100));
        }
    }
}
