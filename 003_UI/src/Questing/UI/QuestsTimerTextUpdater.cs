using UnityEngine;
using System;
using UnityEngine.UI;

namespace Questing.UI
{
	/// <summary>
	/// Updates quests timer to countdown to next quests reset time.
	/// </summary>
	public abstract class QuestsTimerTextUpdater : UserStateUITextUpdater
	{
		/// <summary>
		/// 8760 hours; any countdown this long or longer counts as endless and shows the infinity
		/// image instead of digits.
		/// </summary>
		private const int HOURS_IN_YEAR = 365 * 24;

		[SerializeField]
		private Image infinity;

		protected TimeSpan remaining;

		protected override State.StateHandler StateHandler { get { return GlobalState.User.quests; } }
		protected bool IsInfinite { get { return remaining.TotalHours >= HOURS_IN_YEAR; } }

		protected override void Start()
		{
			base.Start();

			GlobalState.SceneService.OnFinishedLoading += OnSceneFinishedLoading;
		}

		protected override void SetTarget()
		{
			base.SetTarget();

			if (Target != null && infinity != null)
			{
				// The infinity image and low-time effects are set only when both a target and the
				// infinity image exist.
				remaining = TimeSpan.FromSeconds((Target as State.Quests).secondsTilReset);
				infinity.gameObject.SetActive(IsInfinite);

				var lowOnTime = LowOnTime(remaining);
				// Passing the opposite as the previous state forces one toggle, so color and
				// animator start in the right state.
				UpdateLowOnTimeEffects(lowOnTime, !lowOnTime);
			}
		}

		protected override void UpdateText(Observable target)
		{
			// Check current low on time effects
			var wasLowOnTime = LowOnTime(remaining);

			base.UpdateText(target);

			// Update low on time effects
			var lowOnTime = LowOnTime(remaining);
			UpdateLowOnTimeEffects(lowOnTime, wasLowOnTime);
		}

		/// <summary>
		/// Toggle color and timer animator trigger
		/// </summary>
		/// <param name="lowOnTime">If set to <c>true</c> low on time.</param>
		protected virtual void UpdateLowOnTimeEffects(bool lowOnTime, bool wasLowOnTime)
		{
			// Only update toggle values on change
			if (lowOnTime != wasLowOnTime)
			{
				ToggleLowOnTimeEffect(lowOnTime);
			}
		}

		/// <summary>
		/// Toggles low on time effects.
		/// </summary>
		protected abstract void ToggleLowOnTimeEffect(bool lowOnTime);

		protected override string BuildString()
		{
			// The base string must be whole seconds that long.Parse accepts; a non-numeric value
			// throws.
			remaining = TimeSpan.FromSeconds(long.Parse(base.BuildString()));

			return IsInfinite ? string.Empty : GetFormattedTime(remaining);
		}

		private string GetFormattedTime(TimeSpan remaining)
		{
			// Hours are not wrapped at 24: 93784 seconds gives "26:03:04".
			return string.Format("{0}:{1:D2}:{2:D2}",
				(int)remaining.TotalHours,
				remaining.Minutes,
				remaining.Seconds);
		}

		private bool LowOnTime(TimeSpan timeSpan)
		{
			// Strictly below the threshold; with a threshold of 2, exactly 2:00:00 is not yet low.
			return timeSpan.TotalHours < Util.SingletonBehaviour<GlobalState>.Instance.Config.quests.lowHoursThreshold;
		}

		protected void OnSceneFinishedLoading()
		{
			// Unsubscribes first so the target is reset once, on the first finished scene load
			// only.
			GlobalState.SceneService.OnFinishedLoading -= OnSceneFinishedLoading;
			if (this == null)
			{
				return;
			}
			SetTarget();
		}
	}
}
