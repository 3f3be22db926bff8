/*
 * Base for live event progress widgets. It builds one reward marker per threshold, lets subclasses
 * place the markers and show progress, then collects rewards for thresholds that are reached.
 * While it works it holds an input blockade, counted in blockadeCount so the blockade is released
 * only when the last hold ends. If nobody calls Setup with an event, Start runs auto-setup at end
 * of frame, which picks the side-content or end-of-level event or destroys the widget when events
 * can't be shown. Auto-setup claims all rewards through the service instead of showing reward
 * popups.
 */
using System.Collections.Generic;
using System.Linq;
using LiveEvents.Model;
using Rewards.Model;
using Service;
using UI.Popup;
using UnityEngine;
using Util;

namespace LiveEvents.UI {
  public class LiveEventProgressDisplay : MonoBehaviour, Registry.Blockade {
    [SerializeField]
    private GameObject thresholdPrefab;

    [SerializeField]
    private RectTransform thresholdContainer;

    [SerializeField]
    private float collectDelay;

    [SerializeField]
    private string multipleRewardIcon = "trophy";

    protected LiveEvent currentEvent;
    protected List<System.Action> collectActions = new List<System.Action>();
    protected List<GameObject> thresholdObjects = new List<GameObject>();

    private bool setupFinished;
    private bool isAutoSetup;

    private int blockadeCount;

    /// <summary>
    /// Blocks both general input and popup input while held.
    /// </summary>
    public Registry.BlockadeType BlockadeType { get { return Registry.BlockadeType.Input | Registry.BlockadeType.PopupInput; } }

    public void Setup() {
      isAutoSetup = true;
      var service = GlobalState.LiveEventService;
      if (service.CanShowEvents()) {
        if (SingletonBehaviour<GlobalState>.Instance.CurrentGameSection == GameSection.SideContent) {
          Setup(service.GetEventByType(Questing.QuestType.SideContent));
        } else {
          Setup(service.GetEndOfLevelEvent());
        }
      } else {
        Destroy(gameObject);
      }
    }

    public virtual void Setup(LiveEvent currentEvent) {
      this.currentEvent = currentEvent;
 
      SetupThresholds();
      SetupProgress();
      setupFinished = true;
      FrameUtil.AfterDelay(0.25f, ShowProgress);
    }

    protected virtual void ShowProgress() {
      // Raises the count that the DecrementBlockadeCount at the end of Collect lowers again.
      IncrementBlockadeCount();
      Collect(true);
    }

    protected virtual void RepositionThreshold(GameObject anchor, ThresholdData threshold) {
    }

    protected virtual void SetupProgress() {
    }

    private void SetupThresholds() {
      if (thresholdPrefab != null) {
        for (int i = 0, iMax = currentEvent.Thresholds.Count; i < iMax; i++) {
          ThresholdData threshold = currentEvent.Thresholds[i];
          var thresholdObject = Instantiate(thresholdPrefab, Vector3.zero, Quaternion.identity, thresholdContainer);
          var component = thresholdObject.GetComponent<LiveEventThreshold>();
          component.SetMultipleRewardIcon(multipleRewardIcon);
          // Thresholds already collected start out checked.
          component.Setup(currentEvent.GetRewards(i).ToList(), threshold.amount, currentEvent.IsThresholdCollected(i));
          thresholdObjects.Add(thresholdObject);
          RepositionThreshold(thresholdObject, threshold);
        }
      }
    }

    protected void Collect(bool hideRewardPopup = false) {
      if (isAutoSetup) {
        // Auto-setup removes the blockade directly and claims everything after collectDelay,
        // whatever blockadeCount is.
        FrameUtil.AfterDelay(collectDelay, () => {
          GlobalState.Blockade.Remove(this);
          GlobalState.LiveEventService.ClaimAllRewards();
        });
      }

      for (int i = 0, iMax = currentEvent.Thresholds.Count; i < iMax; i++) {
        // Markers are matched to thresholds by index, so thresholdObjects holds one per threshold
        // in order; when none were built, nothing is marked.
        if (currentEvent.CanCollectThreshold(i) && thresholdObjects.Count > 0) {
          LiveEventThreshold thresholdObject = thresholdObjects[i].GetComponent<LiveEventThreshold>();
          // Copies the loop index so each delayed callback collects its own threshold.
          int tempIndex = i;
          thresholdObject.Collect();
          if (!hideRewardPopup && !isAutoSetup) {
            IncrementBlockadeCount();
            var rewards = currentEvent.GetRewards(i);
            // Each pending popup holds the blockade until it is queued, and collectActions run
            // when the reward popup is closed or confirmed.
            FrameUtil.AfterDelay(collectDelay, () => {
              currentEvent.CollectThreshold(tempIndex);
              GlobalState.PopupService.EnqueueInFront(new RewardPopupConfig {
                Type = PopupType.Reward,
                rewardTextKey = currentEvent.Definition.translations.reward,
                multipleTextReward = currentEvent.Definition.translations.multipleReward,
                rewards = rewards,
                closeActions = collectActions,
                affirmativeActions = collectActions
              });
              DecrementBlockadeCount();
            });
          }
        }
      }

      // Releases the hold taken before Collect. The count floors at zero, so an extra call still
      // just removes the blockade.
      DecrementBlockadeCount();
    }

    protected void IncrementBlockadeCount() {
      if (blockadeCount == 0) {
        GlobalState.Blockade.Add(this);
      }

      blockadeCount++;
    }

    protected void DecrementBlockadeCount() {
      blockadeCount = System.Math.Max(0, blockadeCount - 1);

      if (blockadeCount == 0) {
        GlobalState.Blockade.Remove(this);
      }
    }

    private void Start() {
      FrameUtil.AtEndOfFrame(() => {
        // Skips auto-setup when Setup with an event has already run.
        if (!setupFinished) {
          Setup();
        }
      });
    }
  }
}
