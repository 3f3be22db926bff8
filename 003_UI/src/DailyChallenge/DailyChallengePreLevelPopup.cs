/*
 * Pre-level popup for a daily challenge level. Setup reads the PreLevelPopupConfig and sets the
 * banner from its level number. It adds a delayed scene transition as an affirmative action,
 * clears any pre-level boosters chosen earlier and marks the daily challenge service as playing
 * that level. Start then builds exactly two booster buttons, taking their types from the level's
 * first PreLevel booster group, or BoosterType.None when there is none. SetupBoosterButtons reads
 * config.level, so Setup has to have run before Start.
 */
using System.Linq;
using DailyChallenge;
using Localization;
using Model;
using Model.Boosters;
using UI.Popup;
using UnityEngine;
using UnityEngine.SceneManagement;
using Util;
using Object = UnityEngine.Object;

namespace DailyChallenge {
    public class DailyChallengePreLevelPopup : Popup {
        private const int PRELEVEL_BOOSTERS = 2;

        [SerializeField] LocalizedText bannerText;
        [SerializeField] Transform boosterContainer;
        [SerializeField] GameObject boosterButtonPrefab;

        PreLevelPopupConfig config;

        public override void Setup(PopupConfig genericConfig) {
            base.Setup(genericConfig);
            // Setup expects a PreLevelPopupConfig; any other type makes config null, and the next
            // line then throws a NullReferenceException.
            config = genericConfig as PreLevelPopupConfig;
            SetBannerText(config.level);
            AddAction(ref config.affirmativeActions, TransitionToLevel);
            GlobalState.SceneService.PreLevelBoosters.Clear();
            GlobalState.DailyChallengeService.IsPlayingDailyChallenge = true;
            // Show the event popup on the next level load.
            GlobalState.DailyChallengeService.ShowEventPopup = true;
            GlobalState.DailyChallengeService.CurrentLevel = config.level;
        }

        void SetBannerText(int levelNumber) {
            bannerText.ReformatText(levelNumber);
        }

        void Start() {
            SetupBoosterButtons();
        }

        private void TransitionToLevel() {
            FrameUtil.AfterFrames(30, () => {
                GlobalState.SceneService.TransitionToScene("Scenes/Level");
            });
        }

        void OpenEventPopup() {
            PopupHelper.Enqueue(PopupType.DailyChallengeEvent);
        }

        void SetupBoosterButtons() {
            var sceneService = GlobalState.SceneService;
            var levelData = LevelData.FromJSON(sceneService.LevelNumber, sceneService.NextLevelData);
            BoosterType[] boosters;
            if (levelData.Boosters != null && levelData.Boosters.Any(b => b.usage == BoosterUsage.PreLevel)) {
                boosters = levelData.Boosters.First(b => b.usage == BoosterUsage.PreLevel).boosters;
            } else {
                boosters = MathUtil.Range(PRELEVEL_BOOSTERS).Select(i => BoosterType.None).ToArray();
            }

            // The loop indexes boosters up to PRELEVEL_BOOSTERS, so a PreLevel group with fewer
            // than two entries throws IndexOutOfRangeException, and any extra entries are ignored.
            for (var i = 0; i < PRELEVEL_BOOSTERS; i++) {
                var container = Object.Instantiate(boosterButtonPrefab, boosterContainer, false);
                var boosterButton = container.GetComponent<PreLevelBoosterButton>();
                // Each button receives its slot index (0 or 1) together with the challenge level
                // number.
                boosterButton.SetBoosterType(boosters[i], i, config.level);
            }
        }
    }
}
