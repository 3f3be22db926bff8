/*
 * Debug popup that edits the user's state directly: coins, hearts, current and unlocked level,
 * locale, tutorial forcing and unlimited lives. Its buttons also wipe tutorials, zero the
 * boosters, reset or unlock all levels, and clear live events. Setup fills every field from the
 * user and translation services and then subscribes the two toggles. The input handlers parse the
 * field text, not the string passed in, and write it straight back. Changes to levels, locale,
 * reset, unlock and live events reload the current scene so that it shows the new state.
 */
using System.Collections.Generic;
using System.Linq;
using LiveEvents.State;
using Service;
using State;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UI.Popup
{
    public class DebugPopup : Popup
    {
        [SerializeField]
        private InputField coinInput;
        [SerializeField]
        private InputField heartsInput;
        [SerializeField]
        private InputField currentLevelInput;
        [SerializeField]
        private InputField unlockedLevelInput;
        [SerializeField]
        private InputField currentLanguageInput;
        [SerializeField]
        private Text deviceLocaleText;
        [SerializeField]
        private Toggle forceTutorialsToggle;
        [SerializeField]
        private Toggle unlimitedLivesToggle;
        [SerializeField]
        private GameObject LoggerPrefab;

        public override void Setup(PopupConfig genericConfig)
        {
            base.Setup(genericConfig);

            var userService = GlobalState.User;

            coinInput.text = userService.purchasables.coins.quantity.ToString();
            heartsInput.text = userService.purchasables.hearts.quantity.ToString();
            currentLevelInput.text = userService.currentLevel.ToString();
            unlockedLevelInput.text = userService.maxLevel.ToString();
            currentLanguageInput.text = GlobalState.TranslationService.CurrentLocale;
            deviceLocaleText.text = gs.GS.Api.GetIdentifier<string>("locale");
            forceTutorialsToggle.isOn = userService.tutorials.forceTutorials;
            // Listeners are added after isOn is set, so filling the toggles in Setup does not call
            // the handlers.
            forceTutorialsToggle.onValueChanged.AddListener(OnForceTutorialsToggleChange);
            unlimitedLivesToggle.isOn = userService.purchasables.hearts.UnlimitedLives;
            unlimitedLivesToggle.onValueChanged.AddListener(OnUnlimitedLivesToggleChange);
        }

        public void ChangedCoinInput(string newInput)
        {
            // int.Parse throws on empty or non-numeric field text, and the stored quantity is then
            // left unchanged.
            GlobalState.User.purchasables.coins.quantity = int.Parse(coinInput.text);
        }

        public void ChangedHeartsInput(string newInput)
        {
            GlobalState.User.purchasables.hearts.quantity = int.Parse(heartsInput.text);
        }

        public void ChangedCurrentLevelInput(string newInput)
        {
            GlobalState.User.currentLevel = int.Parse(currentLevelInput.text);
            // If a level-up challenge is running, it adjusts to the new level before the scene
            // reloads.
            if (GlobalState.LiveEventService.CurrentLevelUpChallenge != null)
            {
                GlobalState.LiveEventService.CurrentLevelUpChallenge.DebugOffsetEventStartLevelAfterUserUpdate();
            }
            
            GlobalState.SceneService.ReloadCurrentScene();
        }

        public void ChangedUnlockedLevelInput(string newInput)
        {
            GlobalState.User.maxLevel = int.Parse(unlockedLevelInput.text);
            if (GlobalState.LiveEventService.CurrentLevelUpChallenge != null)
            {
                GlobalState.LiveEventService.CurrentLevelUpChallenge.DebugOffsetEventStartLevelAfterUserUpdate();
            }
            
            GlobalState.SceneService.ReloadCurrentScene();
        }

        public void ChangeCurrentLanguageInput(string newInput)
        {
            GlobalState.TranslationService.DebugSetCurrentLocale(currentLanguageInput.text);
            GlobalState.SceneService.ReloadCurrentScene();
        }

        public void OnForceTutorialsToggleChange(bool newValue)
        {
            GlobalState.User.tutorials.forceTutorials = newValue;
        }

        public void OnGoldenHeartToggleChange(bool newValue)
        {
            var hearts = GlobalState.User.purchasables.hearts;
            if (newValue)
            {
                // Switching on grants one golden heart when none is owned, and then activates a
                // golden heart.
                if (hearts.GoldenHeartQuantity == 0)
                {
                    hearts.GoldenHeartQuantity += 1;
                }
                hearts.ActivateGoldenHeart();
            }
            else
            {
                hearts.DeactivateGoldenHeart();
            }
        }

        public void OnUnlimitedLivesToggleChange(bool toggleValue)
        {
            var hearts = GlobalState.User.purchasables.hearts;
            if (toggleValue)
            {
                // The argument passed to ActivateUnlimitedLives is int.MaxValue, the largest int.
                hearts.ActivateUnlimitedLives(int.MaxValue);
            }
            else
            {
                hearts.DeactivateUnlimitedLives();
            }
        }

        public void PressWipeTutorials()
        {
            GlobalState.User.tutorials.WipeProgress();
            // Tutorial quests are forced only after the tutorial progress has been wiped.
            GlobalState.QuestService.ForceTutorialQuests();
        }

        public void ResetPurchasables()
        {
            // Only the five booster counts are zeroed; coins and hearts are left as they are.
            GlobalState.User.purchasables.boosters.aimline = 0;
            GlobalState.User.purchasables.boosters.extended_queue = 0;
            GlobalState.User.purchasables.boosters.fireworks = 0;
            GlobalState.User.purchasables.boosters.rainbows = 0;
            GlobalState.User.purchasables.boosters.umbrella = 0;
        }

        public void PressReset()
        {
            var userService = GlobalState.User;

            // Both level numbers go back to 1 and per-level data is reset. The close-tween handler
            // is then called directly with null before the reload.
            userService.maxLevel = 1;
            userService.currentLevel = 1;
            userService.levels.Reset();

            OnCloseTweenComplete(null);
            GlobalState.SceneService.ReloadCurrentScene();
        }

        public void PressUnlock()
        {
            var userService = GlobalState.User;

            // Both the current and the unlocked level are set to the configured last level.
            userService.maxLevel = Util.SingletonBehaviour<GlobalState>.Instance.Config.level.maxLevel;
            userService.currentLevel = Util.SingletonBehaviour<GlobalState>.Instance.Config.level.maxLevel;

            OnCloseTweenComplete(null);
            GlobalState.SceneService.ReloadCurrentScene();
        }

        public void ResetLiveEvents()
        {
            var events = GlobalState.LiveEventService;
            // The loop enumerates a ToList copy, so entries can be removed from Events inside it.
            foreach (var pair in events.Events.ToList())
            {
                var key = pair.Key;
                var value = pair.Value;
                // For each event, its handlers are removed and a completion event is dispatched
                // before the entry is dropped.
                value.RemoveHandlers();
                GlobalState.EventService.Dispatch(new LiveEvents.Events.LiveEventCompleteEvent(key));
                events.Events.Remove(key);
            }

            {
                // After every event is removed, the stored event state and completed-event
                // progress are wiped, and the scene reloads once.
                LiveEventState eventsData = GlobalState.User.events;
                eventsData.ResetEventState();
                eventsData.completedEvents.WipeProgress();
                GlobalState.SceneService.ReloadCurrentScene();
            }
        }

        public void ShowLogs()
        {
            Instantiate(LoggerPrefab, transform, false);
        }
    }
}
