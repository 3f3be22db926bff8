/*
 * Animates a fill bar for a live event's progress on top of LiveEventProgressDisplay. Setup
 * records the bar width, which the base class then uses through RepositionThreshold to place
 * reward markers along the bar. ShowProgress either fills straight to the current value or, when a
 * previous value exists, animates from it with particles. Both paths end in Collect. The bubble
 * shows the count toward the current threshold and refreshes after each reward popup closes.
 */
using System.Collections;
using System.Collections.Generic;
using Analytics.Events;
using LiveEvents.Events;
using Rewards.Model;
using Service;
using UI.Popup;
using UnityEngine;
using UnityEngine.UI;
using Util;

namespace LiveEvents.UI {
  public class LiveEventProgressBar : LiveEventProgressDisplay {
    [SerializeField]
    public Image progressBar;

    [SerializeField]
    private LiveEventProgressBubble progressBubble;

    [SerializeField]
    private float fillTime = 1f;

    [SerializeField]
    protected ParticleSystem fillParticles;

    [SerializeField]
    private bool hideRewardPopup;

    [SerializeField]
    protected float maxBarFill = 1f;

    private float width;
    private float currentFillTime;

    public override void Setup(LiveEvent currentEvent) {
      // Replaces the base list, so closing or confirming a reward popup reruns SetupProgress.
      collectActions = new List<System.Action>() { SetupProgress };

      // Must be read before base.Setup, which positions thresholds using this width.
      width = (progressBar.transform as RectTransform).sizeDelta.x;

      base.Setup(currentEvent);
    }

    protected override void SetupProgress() {
      int thresholdIndex = currentEvent.ThresholdIndex;
      if (progressBubble != null) {
        // Example: Progress 30, Target 120 and maxBarFill 0.9 give 0.25 * 0.9 = 0.225.
        float fillPercent = ((float)currentEvent.Progress / currentEvent.Target) * maxBarFill;
        progressBubble.Setup(currentEvent.Progress, currentEvent.Thresholds[thresholdIndex].amount, fillPercent);
      }
    }

    protected override void ShowProgress() {
      // A PreviousProgress of -1 means there is nothing to animate from, so the bar jumps to the
      // current value without particles.
      if (currentEvent.PreviousProgress != -1) {
        progressBar.fillAmount = ((float)currentEvent.PreviousProgress / currentEvent.Target) * maxBarFill;

        StartCoroutine(BarFillRoutine(currentEvent.PreviousProgress, currentEvent.Progress, currentEvent.Target));
      } else {
        progressBar.fillAmount = ((float)currentEvent.Progress / currentEvent.Target) * maxBarFill;
        fillParticles.gameObject.SetActive(false);
        Collect(hideRewardPopup);
      }
    }

    protected override void RepositionThreshold(GameObject anchor, LiveEvents.Model.ThresholdData threshold) {
      var position = (RectTransform)anchor.transform;
      // Clamped so the marker stays inside the bar's right end: with width 400 and a 40-wide
      // anchor, x never exceeds 180.
      var x = Mathf.Min(GetProgressX(threshold.amount), width / 2 - position.rect.width / 2);
      position.anchoredPosition = new Vector2(x, 8);
    }

    protected float GetProgressX(int progress) {
      // Maps progress to an x centered on the bar. With width 400, Target 100 and maxBarFill 1,
      // progress 0 gives -200, 50 gives 0 and 100 gives 200.
      return ((width / currentEvent.Target) * progress * maxBarFill) - (width / 2);
    }

    private IEnumerator BarFillRoutine(int previous, int current, int target) {
      var blockade = GlobalState.Blockade;
      // Waits until no popup-input blockade remains, then adds its own. Collect's final
      // DecrementBlockadeCount removes it once blockadeCount reaches zero.
      while (blockade.PopupInputBlocked) {
        yield return null;
      }
      blockade.Add(this);

      currentFillTime = 0;

      float maxFillAmount = ((float)current / target) * maxBarFill;
      // Particles run only when the bar grows, starting at the x for the previous value.
      if (maxFillAmount > progressBar.fillAmount) {
        fillParticles.transform.localPosition = new Vector2(GetProgressX(previous), fillParticles.transform.localPosition.y);
        fillParticles.gameObject.SetActive(true);
        fillParticles.Play();
      }

      Vector2 fillEndPosition = new Vector2(GetProgressX(current), 0);
      float initialFill = progressBar.fillAmount;
      Vector3 initialParticlePosition = fillParticles.transform.localPosition;

      GlobalState.EventService.AddEventHandler<PopupSkipAnimationEvent>(SkipProgressAnimation);
      while (currentFillTime <= fillTime) {
        currentFillTime += Time.deltaTime;

        // elapsed can pass 1 on the last frame; Mathf.Lerp clamps it, so neither the fill nor the
        // particles overshoot.
        float elapsed = currentFillTime / fillTime;

        progressBar.fillAmount = Mathf.Lerp(initialFill, maxFillAmount, elapsed);

        var newPosition = fillParticles.transform.localPosition;
        newPosition.x = Mathf.Lerp(initialParticlePosition.x, fillEndPosition.x, elapsed);
        fillParticles.transform.localPosition = newPosition;

        yield return null;
      }

      progressBar.fillAmount = ((float)current / target) * maxBarFill;
      Collect(hideRewardPopup);
      GlobalState.EventService.Dispatch(new EndGoalAnimationEvent());
      GlobalState.EventService.RemoveEventHandler<PopupSkipAnimationEvent>(SkipProgressAnimation);
    }

    private void SkipProgressAnimation() {
      GlobalState.EventService.RemoveEventHandler<PopupSkipAnimationEvent>(SkipProgressAnimation);
      // Moving the clock to the end ends the fill loop early: it runs one more frame, and the code
      // after it still runs.
      currentFillTime = fillTime;
    }

    private void OnDestroy() {
      // A bar destroyed mid-fill never reaches the removal at the end of the fill coroutine.
      GlobalState.EventService.RemoveEventHandler<PopupSkipAnimationEvent>(SkipProgressAnimation);
    }
  }
}
