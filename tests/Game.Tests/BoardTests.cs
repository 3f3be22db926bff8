/*
 * Plays level 1 and checks the board's rules: three of a colour pop and a pair stays, bubbles cut
 * from the ceiling fall, meeting the goal wins and saves stars, running out of moves loses, and
 * the goals notice after the intro holds input until it goes. Each test starts the level scene
 * through TestEngine.EnterLevel or LevelScene.Build, advances frames with Player.Run or
 * Player.RunUntil where a result takes time, and answers popups through
 * GlobalState.PopupService.CurrentPopup.
 */
using System.Linq;
using Model;
using Reaction;
using Sequence;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    public class BoardTests
    {
        [Fact]
        public void MatchOfThreePopsAndOfTwoDoesNot()
        {
            Level level = TestEngine.EnterLevel();
            // Level 1 fills rows 0 to 3; the yellow at (8,3) has no yellow neighbour.
            Bubble yellow = TestEngine.At(level, 8, 3);

            // The pair at (8,3) and (9,3) is fewer than three, so both stay alive.
            Bubble two = TestEngine.Shoot(level, BubbleType.Yellow, 9, 3);
            Assert.True(two.IsAlive);
            Assert.True(yellow.IsAlive);

            // This yellow makes the group three, so both earlier yellows die and the score rises,
            // while the bubble at (7,3) beside them stays.
            TestEngine.Shoot(level, BubbleType.Yellow, 8, 4);
            Assert.Equal(BubbleState.Dead, yellow.State);
            Assert.Equal(BubbleState.Dead, two.State);
            Assert.True(TestEngine.At(level, 7, 3).IsAlive);
            Assert.True(Level.levelState.score > 0);
        }

        [Fact]
        public void BubbleCutFromCeilingFallsAndMeetingGoalWinsAndSavesStars()
        {
            Level level = TestEngine.EnterLevel();
            Bubble yellow = TestEngine.At(level, 8, 3);
            TestEngine.Shoot(level, BubbleType.Yellow, 9, 3);
            Assert.True(yellow.IsAlive);

            // The yellows hang only from the blues; popping them drops the yellows and frees the target.
            TestEngine.Shoot(level, BubbleType.Blue, 7, 4);
            // Falling bubbles and the win need frames; ten are run before checking.
            Player.Run(10);

            Assert.Equal(BubbleState.Dead, yellow.State);
            Assert.True(level.Goal.Complete);
            // The win stores at least one star for level 1 and raises maxLevel to 2.
            Assert.True(GlobalState.User.levels[1].stars >= 1);
            Assert.Equal(2, GlobalState.User.maxLevel);
            // The level scene's gameplay recorder sends the won round's moves.
            Assert.Contains(gs.GS.Api.Analytics.Recorded, r => (string)r["id"] == "ROUND_MOVES");

            // The win popup shows the stars and the score; leaving it goes back to the map.
            var shown = Assert.IsType<UI.Popup.WinLevelPopupConfig>(GlobalState.PopupService.CurrentPopup.Config);
            Assert.Equal(1, shown.level);
            Assert.Equal(GlobalState.User.levels[1].stars, shown.stars);
            Assert.Equal(Level.levelState.score, shown.score);
            // Called before Affirmative, which starts the change to the Map scene; RunUntil then
            // allows up to 100 frames for it.
            TestEngine.GiveLoadingScreen();
            GlobalState.PopupService.CurrentPopup.Affirmative();
            Assert.True(Player.RunUntil(() => SceneManager.GetActiveScene().name == "Map", 100));
        }

        [Fact]
        public void NoMovesLeftLoses()
        {
            Level level = TestEngine.EnterLevel();
            EconomyTests.GiveOutOfMovesPrefab();
            LevelResult? result = null;
            GlobalState.EventService.AddEventHandler<LevelCompleteEvent>(e => result = e.Result);
            // One bubble left makes the next shot the last, so it brings the out-of-moves offer
            // rather than a result.
            Level.levelState.remainingBubbles = 1;

            TestEngine.Shoot(level, BubbleType.Green, 0, 0);
            // Declining the extra moves loses.
            Assert.Null(result);
            // Closing the offer declines it; only then does the handler above get Lose, and this
            // first loss sets timesLost to 1.
            GlobalState.PopupService.CurrentPopup.Close();

            Assert.Equal(LevelResult.Lose, result);
            Assert.Equal(1, GlobalState.User.levels[1].timesLost);

            // The lose popup's retry plays the level again; where replay is off it goes to the map.
            TestEngine.GiveLoadingScreen();
            Player.Run(2);
            Assert.Equal(UI.Popup.PopupType.LoseLevel, GlobalState.PopupService.CurrentPopup.Config.Type);
            GlobalState.PopupService.CurrentPopup.Affirmative();
            Assert.True(Player.RunUntil(() => SceneManager.GetActiveScene().name == "Level", 100));
            // A fresh LoseLevel gets one frame to start, then NoReplayOnLoseEvent is dispatched
            // before Begin opens its popup for level 1.
            var lose = new GameObject("GameView").AddComponent<LoseLevel>();
            Player.Run(1);
            GlobalState.EventService.Dispatch(new NoReplayOnLoseEvent());
            lose.Begin(new LevelState { levelNumber = 1 });
            Player.Run(2);
            GlobalState.PopupService.CurrentPopup.Affirmative();
            Assert.True(Player.RunUntil(() => SceneManager.GetActiveScene().name == "Map", 100));
        }

        [Fact]
        public void AfterTheIntroTheGoalsNoticeSlidesOutAndHoldsInputUntilItEnds()
        {
            TestEngine.StartWithUser();
            int intros = 0;
            int queuesDone = 0;
            GlobalState.EventService.AddEventHandler<LevelIntroCompleteEvent>(() => intros++);
            GlobalState.EventService.AddEventHandler<Slideout.SlideoutQueueCompleteEvent>(() => queuesDone++);
            GlobalState.SceneService.LevelNumber = 1;
            GlobalState.SceneService.NextLevelData = Resources.Load<TextAsset>("Level_1").text;

            LevelScene.Build();
            // Up to ten frames for the notice to appear; by then the intro event has fired exactly
            // once and input is blocked.
            Assert.True(Player.RunUntil(() => Object.FindObjectOfType<Slideout.SlideoutInstance>() != null, 10));
            Assert.Equal(1, intros);
            Assert.True(GlobalState.Blockade.InputBlocked);

            // Its animation (art) ends the notice.
            Object.Destroy(Object.FindObjectOfType<Slideout.SlideoutInstance>().gameObject);
            // Two frames after the notice is gone, input must be free and the slideout queue must
            // report completion exactly once.
            Player.Run(2);
            Assert.False(GlobalState.Blockade.InputBlocked);
            Assert.Equal(1, queuesDone);
        }
    }
}
