/*
 * Pre-level popup for one level; its config carries the level number, stars, target scene and
 * hard-level flag. Setup fills the banner and stars, adds the level transition to the affirmative
 * actions, reports tutorial progress and clears the pre-level boosters. Start then builds the
 * leaderboard and booster buttons and plays the hard-level animation. Accepting dispatches
 * ClearPopupEvent, which PopupManager handles by destroying all popups, before switching scene.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Model;
using Model.Boosters;
using UI.Callbacks;
using Localization;
using UI.Popup;
using UnityEngine.UI;
using Util;
using SideContent;

namespace UI.Popup
{
    [DefaultPopupType(PopupType.PreLevel)]
    public class PreLevelPopupConfig : PopupConfig
    {
        public int level;
        public int stage;
        public long stars;
        public string nextScene;
        public bool isHardLevel;
    }

    public class PreLevelPopup : UI.Popup.Popup
    {
        protected LocalizedText bannerTextInstance { get { return bannerText; } }

        private static string IS_HARD_TRIGGER = "isHardLevel";
        
        /// <summary>
        /// Only these three level types are mapped; the indexer in GetPopupTypeForLevelType throws
        /// KeyNotFoundException for any other.
        /// </summary>
        private static Dictionary<LevelType, PopupType> popupForLevelType = new Dictionary<LevelType, PopupType>
        {
            {LevelType.Rescue, PopupType.PreLevel},
            {LevelType.Rope, PopupType.PreRopeLevel},
            {LevelType.Boss, PopupType.PreBossLevel},
        };

        /// <summary>
        /// Gets the popup type for level type.
        /// </summary>
        /// <returns>The popup type for level type.</returns>
        /// <param name="levelType">Level type.</param>
        public static PopupType GetPopupTypeForLevelType(LevelType levelType)
        {
            return popupForLevelType[levelType];
        }

        /// <summary>
        /// Gets the name of the scene for the given level type.
        /// </summary>
        /// <returns>The scene name.</returns>
        /// <param name="levelType">Level type.</param>
        public static string GetSceneForLevelType(LevelType levelType)
        {
            // Boss levels use their own scene; every other type uses the shared level scene.
            return levelType == LevelType.Boss ? "Scenes/BossLevel" : "Scenes/Level";
        }

        private const int PRELEVEL_BOOSTERS = 2;
        [SerializeField] private LocalizedText bannerText;
        [SerializeField] private Sprite filledStar;
        [SerializeField] private Transform boosterContainer;
        [SerializeField] private GameObject boosterButtonPrefab;
        [SerializeField] private GameObject[] starPositions;
        [SerializeField] private Transform bareBonesAnchor;
        [SerializeField] protected GameObject valentineEffect;

        public PreLevelPopupConfig config;

        public override void Setup(PopupConfig genericConfig)
        {
            base.Setup(genericConfig);
            this.config = genericConfig as PreLevelPopupConfig;
            this.SetBannerText(config.level);

            if (starPositions.Length > 0)
            {
                // Fills the first stars positions, so stars must not exceed starPositions.Length.
                // Example: stars 2 fills positions 0 and 1 and leaves the rest as set in the
                // prefab.
                for (long i=0, loop=config.stars; i<loop; i++)
                {
                    starPositions[i].GetComponent<Image>().sprite = filledStar;
                }
            }

            this.AddAction(ref config.affirmativeActions, TransitionToLevel);

            GlobalState.EventService.Dispatch(new FTUE.TutorialProgressEvent(
                                                FTUE.TutorialTrigger.PreLevelPopup,
                                                config.level));
            // Starts the booster list empty so only toggles activated in this popup reach the
            // level.
            GlobalState.SceneService.PreLevelBoosters.Clear();

            // Makes sure closeActions is a list, with capacity 1, for code that adds to it later.
            this.config.closeActions = this.config.closeActions ?? new System.Collections.Generic.List<System.Action>(1);
        }

        protected virtual void SetBannerText(int levelNumber)
        {
            bannerText.ReformatText(levelNumber);
        }

        protected virtual void SetBannerTextRoman(int levelNumber)
        {
            bannerText.ReformatText(RomanLevelNumbers.ToRoman(levelNumber));
        }

        protected virtual void Start()
        {
            LevelLeaderboardScroller scroller = GetComponentInChildren<LevelLeaderboardScroller>();
            scroller.Setup(config.level);
            
            SetupBoosterButtons();

            // The hard-level animation is skipped while the side content map is open.
            if (config.isHardLevel && !OpenSideContentMap.InMap())
            {
                animator.SetBool(IS_HARD_TRIGGER, true);

                if (this.bareBonesAnchor != null && bareBonesAnchor.childCount > 0)
                {
                    // Only the anchor's first child is animated.
                    Transform theAward = bareBonesAnchor.GetChild(0);
                    Animator excitedAnimator = theAward.GetComponent<Animator>();
                    excitedAnimator.SetBool(IS_HARD_TRIGGER, true);
                }
            }
        }

        private void TransitionToLevel()
        {
            // Cleared before the scene transition so no popups carry over into the level.
            GlobalState.EventService.Dispatch(new ClearPopupEvent());

            GlobalState.User.currentLevel = config.level;
            GlobalState.SceneService.TransitionToScene(config.nextScene, true);
        }

        protected virtual void SetupBoosterButtons()
        {
            Service.SceneService sceneService = GlobalState.SceneService;
            LevelData level = LevelData.FromJSON(sceneService.LevelNumber, sceneService.NextLevelData);
            // Uses the booster list of the first PreLevel entry in the level data, or
            // PRELEVEL_BOOSTERS None entries when there is none. The loop reads the first
            // PRELEVEL_BOOSTERS items, so a level's list must hold at least that many.
            BoosterType[] boosterTypes = level.Boosters != null && level.Boosters.Any(b => b.usage == BoosterUsage.PreLevel) ? level.Boosters.First(b => b.usage == BoosterUsage.PreLevel).boosters :
                Enumerable.Range(0, PRELEVEL_BOOSTERS).Select((i) => BoosterType.None).ToArray();

            for (int i=0; i<PRELEVEL_BOOSTERS; i++)
            {
                GameObject buttonInstance = Instantiate(boosterButtonPrefab, boosterContainer, false);
                PreLevelBoosterButton button = buttonInstance.GetComponent<PreLevelBoosterButton>();
                // The slot index lets an empty (None) button choose which booster to show as
                // locked.
                button.SetBoosterType(boosterTypes[i], i, config.level);
            }
        }

        public override void DisableThemes()
        {
            if (valentineEffect != null)
            {
                valentineEffect.SetActive(false);
            }
        }
    }
}
