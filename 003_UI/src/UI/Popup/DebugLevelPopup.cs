/*
 * Debug popup for the running level. It shows and edits the remaining shot count, forces the win
 * or lose sequence, restarts the level, hits a boss if one exists, and opens a log viewer. Setup
 * must run before any button handler, because it caches the win and lose sequences from the
 * game-view transform, the level state and any boss.
 */
using System;
using System.Collections.Generic;
using Service;
using Sequence;
using State;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Util;

using Caldevan.BossMode;

namespace UI.Popup
{

    public class DebugLevelPopup : Popup
    {
        [SerializeField]
        private InputField moveCount;
        [SerializeField]
        private GameObject LoggerPrefab;

        private WinLevel winLevelSequence;
        private LoseLevel loseLevelSequence;
        private LevelState currentLevel;
        private BossController boss;
        
        public override void Setup(PopupConfig genericConfig)
        {
            base.Setup(genericConfig);

            var transformService = SingletonBehaviour<GlobalState>.Instance.Services.Get<TransformService>();
            var gameView = transformService.Get(Registry.TransformUsage.GameView);

            winLevelSequence = gameView.GetComponent<WinLevel>();
            loseLevelSequence = gameView.GetComponent<LoseLevel>();

            currentLevel = Level.levelState;
            moveCount.text = currentLevel.remainingBubbles.ToString();
            boss = FindObjectOfType<BossController>();
        }

        public void PressReset()
        {
            // The close actions are replaced rather than appended, so the scene reload is the only
            // action that runs once the popup has closed.
            genericConfig.closeActions = new List<Action>();
            genericConfig.closeActions.Add(() =>
            {
                var sceneService = GlobalState.SceneService;
                int currentLevel = sceneService.LevelNumber;
                GlobalState.User.currentLevel = currentLevel;
                GlobalState.SceneService.TransitionToScene(SceneManager.GetActiveScene().name, true);
            });
            Close();
        }

        public void PressWin()
        {
            // SubtractLife has to run before remainingBubbles is overwritten, because it compares
            // that count with the initial shot count.
            SubtractLife();

            currentLevel.remainingBubbles = 1;
            winLevelSequence.Begin(currentLevel);
        }

        public void PressLose()
        {
            SubtractLife();
            loseLevelSequence.Begin(currentLevel);
        }

        public void DamageBoss()
        {
            if(boss != null)
            {
                CloseIgnoringAnimator();
                boss.OnBossHit();
            }
        }

        public void SetRemainingBubbles(string bubbleCount)
        {
            // int.Parse throws on empty or non-numeric text, and the count is then left unchanged.
            currentLevel.remainingBubbles = int.Parse(bubbleCount);
        }

        private void SubtractLife()
        {
            // A heart is taken only while the remaining count still equals the initial count, for
            // example 25 of 25.
            if(currentLevel.remainingBubbles == currentLevel.initialShotCount)
            {
                var hearts = GlobalState.User.purchasables.hearts;
                hearts.quantity -= 1;
            }
        }

        public void ShowLogs()
        {
            Instantiate(LoggerPrefab, transform, false);
        }
    }
}
