/*
 * Shows, on the map, the next level-up challenge reward that lies in a later world than the
 * player's current one. Start scans the thresholds from the challenge's current index, builds the
 * first match with a tappable image and turns the view on only if the challenge schedule covers
 * now. A deferred hide covers challenges near the level cap. The banner listens for the
 * challenge's completion event to hide itself and unsubscribes on destroy.
 */
using System;
using System.Collections.Generic;
using Analytics.Events;
using Questing;
using UnityEngine;
using Util;
using UnityEngine.UI;
using UI.Popup;

namespace LiveEvents.LevelUpChallenge.UI.Rewards
{
    public class LockedRewardsBanner : MonoBehaviour
    {
        /// <summary>
        /// Only turned on here when a reward qualifies; otherwise it keeps its scene state unless a
        /// hide path runs.
        /// </summary>
        [SerializeField] private GameObject view;
        [SerializeField] private RectTransform rewardContainer;
        [SerializeField] private List<GameObject> rewardPrefabsList;

        /// <summary>
        /// Stays null outside the normal section or with no current challenge, which also skips the
        /// OnDestroy unsubscribe.
        /// </summary>
        private LiveEvent levelUpChallenge;
        
        private void Start()
        {
            // Outside the normal section the banner hides and never subscribes.
            if (!SingletonBehaviour<GlobalState>.Instance.InNormalSection)
            {
                view.SetActive(false);

                return;
            }

            levelUpChallenge = GlobalState.LiveEventService.CurrentLevelUpChallenge;
            var currentWorld = global::UI.Map.MapUtil.WorldForLevel((int) GlobalState.User.maxLevel);
            var showAnyRewards = false;
            if (levelUpChallenge != null)
            {
                // Threshold amounts are offsets from the start level: starting at 100 with a last
                // amount of 30 gives 130.
                var maxLevelInContest = levelUpChallenge.Thresholds[levelUpChallenge.Thresholds.Count - 1].amount + levelUpChallenge.StartedAtLevel;
                // With a max level of 500, a start at 480 or later, or a last reward at 500 or
                // beyond, hides the banner. The hide is deferred three frames, so it runs after
                // the SetActive(true) below and wins.
                if (levelUpChallenge.StartedAtLevel >= SingletonBehaviour<GlobalState>.Instance.Config.level.maxLevel - 20
                    || maxLevelInContest >= SingletonBehaviour<GlobalState>.Instance.Config.level.maxLevel)
                {
                    Util.FrameUtil.AfterFrames(3, () =>
                    {
                        view.SetActive(false);
                    });
                }

                // Starts at ThresholdIndex, so thresholds already passed are skipped.
                for (int i = levelUpChallenge.ThresholdIndex, n = levelUpChallenge.Thresholds.Count; i < n; ++i)
                {
                    var threshold = levelUpChallenge.Thresholds[i];
                    int rewardLevel = threshold.amount + (int) levelUpChallenge.StartedAtLevel;
                    // Only a reward in a later world than the current one qualifies, and the loop
                    // stops at the first match, so at most one reward is shown.
                    if (global::UI.Map.MapUtil.WorldForLevel(rewardLevel) > currentWorld)
                    {
                        // The prefab index is clamped to the last prefab; the detail popup still
                        // gets the threshold index.
                        var prefabIndex = i;
                        if (prefabIndex >= rewardPrefabsList.Count)
                        {
                            prefabIndex = rewardPrefabsList.Count - 1;
                        }

                        // The Button is added to the first Image found in the prefab.
                        var button = Instantiate(rewardPrefabsList[prefabIndex], rewardContainer, false)
                            .GetComponentInChildren<Image>().gameObject.AddComponent<Button>();
                        // Copied because a for-loop variable is shared across iterations, so the
                        // listener needs its own value of i.
                        int idx = i;
                        button.onClick.AddListener(()=> LaunchDetailPopup(idx, rewardLevel));
                        showAnyRewards = true;
                        break;
                    }
                }

                // Outside the schedule a found reward doesn't turn the view on.
                if (!Util.DateTimeUtil.IsNowInRange(levelUpChallenge.ScheduleData.startDate, levelUpChallenge.ScheduleData.endDate))
                {
                    showAnyRewards = false;
                }
                if (showAnyRewards)
                {
                    view.SetActive(true);
                }

                // Subscribes whenever a challenge exists, even if the view was not turned on.
                GlobalState.EventService.AddEventHandler<LiveEvents.Events.LiveEventCompleteEvent>(OnLiveEventComplete);
            }
        }

        /// <summary>
        /// Rewards come from the Win-type live event for that threshold index; EnqueueIfNotExist
        /// keeps repeated taps from queuing duplicates.
        /// </summary>
        public void LaunchDetailPopup(int thresholdIndex, long rewardLevel)
        {
            var config = new LevelUpChallengeRewardDetailPopupConfig();
            config.Type = PopupType.LevelUpChallengeRewardDetail;
            config.threshold = thresholdIndex;
            config.rewards = GlobalState.LiveEventService.GetEventByType(QuestType.Win).GetRewards(thresholdIndex);
            config.level = rewardLevel;
            GlobalState.PopupService.EnqueueIfNotExist(config);
        }

        private void OnDestroy()
        {
            // Matches the condition under which Start subscribed.
            if (levelUpChallenge != null)
            {
                GlobalState.EventService.RemoveEventHandler<LiveEvents.Events.LiveEventCompleteEvent>(
                    OnLiveEventComplete);
            }
        }

        private void OnLiveEventComplete(LiveEvents.Events.LiveEventCompleteEvent gameEvent)
        {
            // Only the challenge's own key hides the banner; the handler then removes itself.
            if (levelUpChallenge != null && levelUpChallenge.ScheduleData.EventKey == gameEvent.eventKey)
            {
                GlobalState.EventService.RemoveEventHandler<LiveEvents.Events.LiveEventCompleteEvent>(
                    OnLiveEventComplete);
                view.SetActive(false);
            }
        }
    }
}
