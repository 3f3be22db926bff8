/*
 * Fills a power-up meter from how many bubbles of its type are still on the board. It does this by
 * listening to level-state changes rather than to individual pops. Each drop in that count adds
 * progress at a rate equal to the remaining headroom (Max minus current minus Progress) spread
 * over the bubbles left. As a result, the last bubbles fill more. Every Reset raises current,
 * which lowers the headroom for later charges.
 */
using System.Collections.Generic;
using UnityEngine;

namespace PowerUps {
  public sealed class LegacyPowerUpLogic : PowerUpLogic
  {
    /// <summary>
    /// Bubble count seen on the previous level-state change; starts at 0, so the first change only
    /// records a baseline and adds no progress.
    /// </summary>
    private int lastBubbleCount;
    /// <summary>
    /// Counts resets and is subtracted from Max in both rate formulas.
    /// </summary>
    private float current;

    public LegacyPowerUpLogic(BubbleType bubbleType) : base(bubbleType)
    {
      Debug.Log("using legacy system");
      Level.levelState.AddListener(OnLevelStateChanged);
    }

    public override int RemainingBubbles
    {
      get
      {
        Dictionary<BubbleType, int> totalBubbles = Level.levelState.overallTypeTotals;
        int totalOfBubbleType = totalBubbles.ContainsKey(bubbleType) ? totalBubbles[bubbleType] : 0;
        // Example: Max 3, current 0, Progress 0.5, 10 bubbles left gives rate (3-0-0.5)/10 = 0.25
        // and ceil(0.5/0.25) = 2 bubbles remaining.
        float rate = (Max - current - Progress)  / Mathf.Max(1, totalOfBubbleType);
        return Mathf.Max(0, Mathf.CeilToInt((1f - Progress) / rate));
      }
    }

    public override void Reset()
    {
      base.Reset();
      current++;
    }

    private void CheckBubblesLegacy(int currentBubbleCount)
    {
      // Only a falling count adds progress; a rise just moves the baseline below.
      if (currentBubbleCount < lastBubbleCount)
      {
        // Rate uses the new, smaller count. Example: Max 1, current 0, Progress 0, count going
        // from 10 to 8 gives rate 1/8 = 0.125 and diff 0.25.
        float rate = (Max - current - Progress) / Mathf.Max(1, currentBubbleCount);
        float diff = (lastBubbleCount - currentBubbleCount) * rate;

        Progress += diff;
      }

      lastBubbleCount = currentBubbleCount;
    }

    private void OnLevelStateChanged(Observable target)
    {
      // Once current reaches Max, level changes are ignored and lastBubbleCount stops updating.
      if (current < Max)
      {
        Dictionary<BubbleType, int> totalBubbles = (target as LevelState).overallTypeTotals;
        int totalOfBubbleType = totalBubbles.ContainsKey(bubbleType) ? totalBubbles[bubbleType] : 0;
        CheckBubblesLegacy(totalOfBubbleType);
      }
    }
  }
}
