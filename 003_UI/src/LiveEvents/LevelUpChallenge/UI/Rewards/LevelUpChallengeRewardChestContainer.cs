/*
 * Shows the chest for a level-up challenge threshold and plays its opening. Setup stores the
 * owning popup and the threshold, spawns the chest prefab for that threshold and shows the open
 * button. Open subscribes to animation-complete events, plays the chest sound, fires the "Open"
 * animator trigger and hides the button. When the completion event for this chest arrives, the
 * handler unsubscribes and calls the popup's OnChestOpen with the stored threshold. Setup must run
 * before Open, because Open needs the chest to exist.
 */
using Animation;
using System.Collections.Generic;
using UnityEngine;

namespace LiveEvents.LevelUpChallenge.UI.Rewards
{
    public class LevelUpChallengeRewardChestContainer : MonoBehaviour
    {
        private const string OPEN_CHEST_TRIGGER = "Open";
        private const string OPEN_CHEST_SOUND = "ChestOpen";

        [SerializeField] private UI.Rewards.LevelUpChallengeRewardClaimPopup parentPopup;
        [SerializeField] private List<GameObject> rewardPrefabsList = default;
        [SerializeField] private GameObject openButton = default;

        private int threshold;
        /// <summary>
        /// The object whose animation-complete event ends the opening; completion events from other
        /// objects are ignored.
        /// </summary>
        private GameObject blockingAnimation;
        private GameObject chest;

        public void Setup(UI.Rewards.LevelUpChallengeRewardClaimPopup parentPopup, int threshold)
        {
            this.parentPopup = parentPopup;
            this.threshold = threshold;
            CreateChest(threshold);
            DisplayButtons();
        }

        public void Open()
        {
            GlobalState.EventService.AddEventHandler<AnimationCompleteEvent>(OnOpenComplete);

            Sound.PlaySoundEvent.Dispatch(GlobalState.AssetService.LoadAsset<Sound.SoundDefinition>(OPEN_CHEST_SOUND));
            blockingAnimation = chest;
            chest.GetComponent<Animator>().SetTrigger(OPEN_CHEST_TRIGGER);
            HideButtons();
        }

        private void CreateChest(int threshold)
        {
            // Any earlier chest is destroyed, so repeated setups leave only one chest.
            if (chest != null)
            {
                Destroy(chest);
            }

            // Thresholds past the end of the list use the last prefab: with 3 prefabs, a threshold
            // of 5 uses index 2. Only this local copy is clamped, and the stored field keeps the
            // original value.
            if (threshold >= rewardPrefabsList.Count)
            {
                threshold = rewardPrefabsList.Count - 1;
            }

            chest = Instantiate(rewardPrefabsList[threshold], this.transform, false);
        }

        private void OnOpenComplete(AnimationCompleteEvent gameEvent)
        {
            if (gameEvent.gameObject == blockingAnimation)
            {
                // The handler unsubscribes before notifying the popup, so one opening produces
                // exactly one notification.
                GlobalState.EventService.RemoveEventHandler<AnimationCompleteEvent>(OnOpenComplete);
                parentPopup.OnChestOpen(threshold);
            }
        }

        private void HideButtons()
        {
            openButton.gameObject.SetActive(false);
        }

        private void DisplayButtons()
        {
            openButton.gameObject.SetActive(true);
        }
    }
}
