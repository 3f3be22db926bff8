using System.Collections.Generic;
using UnityEngine;

namespace PowerUps
{
	/// <summary>
	/// Logic for the newer powerups
	/// </summary>
	public sealed class NewPowerUpLogic : PowerUpLogic
	{
		/// <summary>
		/// Balances the bubbles that are currently shooters in the level
		/// If they'll both appear as shooter or be buried, sometimes it's great,
		/// but sometimes it's neither of these
		/// </summary>
		private const float SHOOTER_ADJUSTMENT = 0.1f;

		/// <summary>
		/// Taken once at construction. Bubbles added to the level later don't change FillRate.
		/// </summary>
		private int bubbleCount;
		private readonly HashSet<GameObject> shooters = new HashSet<GameObject>();

		public NewPowerUpLogic(BubbleType bubbleType) : base(bubbleType)
		{
			if (Level.levelState.overallTypeTotals.ContainsKey(bubbleType))
			{
				bubbleCount = Level.levelState.overallTypeTotals[bubbleType];
			}
			else
			{
				Debug.LogWarningFormat("Level being loaded with {0} bubble power but no bubbles of that type", 
					bubbleType);
			}

			GlobalState.EventService.AddEventHandler<BubbleFiredEvent>(OnBubbleFired);

			//Note: This must be called after the level data has been loaded to ensure that the amount is correctly counted
			GlobalState.EventService.AddEventHandler<BubbleDestroyedEvent>(CheckBubbles);
		}



		/// <summary>
		/// How much each bubble is worth to the meter
		/// </summary>
		private float FillRate
		{
			get
			{
				// Zero bubbles are treated as one. For example, Max 1 and 20 bubbles give 0.05 per
				// bubble.
				return Max / Mathf.Max(1, bubbleCount);
			}
		}

		public override int RemainingBubbles
		{
			get
			{
				// For example, Progress 0.4 at a FillRate of 0.05 gives ceil(0.6 / 0.05) = 12.
				return Mathf.Max(0, Mathf.CeilToInt((1 - Progress) / FillRate));
			}
		}

		/// <summary>
		/// Keeps track of the bubbles that will appear in the next shot
		/// </summary>
		private void OnBubbleFired(BubbleFiredEvent gameEvent)
		{
			// Fired bubbles stay in the set until they pop, so each one counts as a shooter only
			// once.
			shooters.Add(gameEvent.bubble);
		}

		/// <summary>
		/// Sees if a destroyed bubble should count towards powerups
		/// and does the effect for it
		/// </summary>
		private void CheckBubbles(BubbleDestroyedEvent gameEvent)
		{
			var bubble = gameEvent.bubble.GetComponent<BubbleModelBehaviour>().Model;
			if (bubble.type == bubbleType)
			{
				// Other bubble types add nothing. A popped shooter counts a tenth, so 0.05 becomes
				// 0.005.
				var progress = FillRate;
				if (shooters.Contains(gameEvent.bubble))
				{
					shooters.Remove(gameEvent.bubble);
					progress *= SHOOTER_ADJUSTMENT;
				}
				DoBubblePop(gameEvent.bubble);
				Progress += progress;
			}
		}
	}
}
