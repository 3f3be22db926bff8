/*
 * Fills a power-up meter by a fixed share of Max for each popped bubble of its type. The share is
 * set from the level's bubble count for that type when the logic is built. Fired bubbles are
 * remembered, and if one of them later pops as this type it adds only a tenth of the share. Every
 * matching pop passes the bubble to DoBubblePop before Progress rises.
 */
using System.Collections.Generic;
using UnityEngine;

namespace PowerUps {
  public sealed class NewPowerUpLogic : PowerUpLogic
  {
    private const float SHOOTER_ADJUSTMENT = 0.10f;

    private int bubbleCount;
    /// <summary>
    /// Bubbles fired by the player; a matching pop removes the bubble from this set and uses the
    /// reduced fill.
    /// </summary>
    private readonly HashSet<GameObject> shooters = new HashSet<GameObject>();

    public NewPowerUpLogic(BubbleType bubbleType) : base(bubbleType)
    {
      if (Level.levelState.overallTypeTotals.ContainsKey(bubbleType))
      {
        // Read once at construction; if the type is absent it stays 0 and FillRate falls back to
        // dividing by 1.
        bubbleCount = Level.levelState.overallTypeTotals[bubbleType];
      }
      else 
      {
        Debug.LogWarningFormat("Level being loaded with {0} bubble power but no bubbles of that type", bubbleType);
      }

      GlobalState.EventService.AddEventHandler<BubbleFiredEvent>(OnBubbleFired);
      GlobalState.EventService.AddEventHandler<BubbleDestroyedEvent>(CheckBubbles);
    }

    private float FillRate
    {
      // Example: Max 1 with 20 bubbles of this type gives 0.05 per pop.
      get { return Max / Mathf.Max(1, bubbleCount); }
    }

    public override int RemainingBubbles
    {
      get
      {
        // Example: Progress 0.4 with FillRate 0.05 gives ceil(12) = 12 bubbles.
        return Mathf.Max(0, Mathf.CeilToInt((1f - Progress) / FillRate));
      }
    }

    private void OnBubbleFired(BubbleFiredEvent gameEvent)
    {
      shooters.Add(gameEvent.bubble);
    }

    private void CheckBubbles(BubbleDestroyedEvent gameEvent)
    {
      Bubble poppedBubble = gameEvent.bubble.GetComponent<BubbleModelBehaviour>().Model;
      if (poppedBubble.type == bubbleType)
      {
        float fillAmount = FillRate;

        if (shooters.Contains(gameEvent.bubble))
        {
          shooters.Remove(gameEvent.bubble);
          // Example: a share of 0.05 becomes 0.005 for a fired bubble.
          fillAmount *= SHOOTER_ADJUSTMENT;
        }

        DoBubblePop(gameEvent.bubble);

        Progress += fillAmount;
      }
    }
  }
}
