using UnityEngine;

namespace PowerUps
{
	/// <summary>
	/// Logic for the legacy style powerups
	/// </summary>
	public sealed class LegacyPowerUpLogic : PowerUpLogic
	{
		/// <summary>
		/// How many bubbles were remaining the last physics simulation
		/// </summary>
		private int lastBubbleCount;

		/// <summary>
		/// How many previous full sets of this powerup have been played
		/// If using a 4 bubble powerup,
		/// 0 means first 4 bubbles popped
		/// Then 4 more, and current is 1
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
				var levelTypeTotals = Level.levelState.overallTypeTotals;
				var bubbleCount = !levelTypeTotals.ContainsKey(bubbleType) ? 0 : levelTypeTotals[bubbleType];
				// The remaining meter is shared among the remaining bubbles. For example, Max 1,
				// current 0, Progress 0.5 and 5 bubbles give 0.1 each, so the result is ceil(0.5 /
				// 0.1) = 5.
				var filledAmount = (Max - current - Progress) / Mathf.Max(1, bubbleCount);
				return Mathf.Max(0, Mathf.CeilToInt((1 - Progress) / filledAmount));
			}
		}

		public override void Reset()
		{
			base.Reset();
			// current counts completed fills. Once it reaches Max, OnLevelStateChanged stops
			// adding progress.
			current++;
		}

		private void CheckBubblesLegacy(int currentBubbleCount)
		{
			// Only a drop in the count adds progress, and a rise only moves the baseline. The
			// first call starts from zero, so it just records the count.
			if (currentBubbleCount < lastBubbleCount)
			{
				var filledAmount = (Max - current - Progress) / Mathf.Max(1, currentBubbleCount);
				var difference = (lastBubbleCount - currentBubbleCount) * filledAmount;
				Progress += difference;
			}
			lastBubbleCount = currentBubbleCount;
		}

		private void OnLevelStateChanged(Observable target)
		{
			if (current < Max)
			{
				var levelTypeTotals = (target as LevelState).overallTypeTotals;
				CheckBubblesLegacy(!levelTypeTotals.ContainsKey(bubbleType) ? 0 : levelTypeTotals[bubbleType]);
			}
		}
	}
}
