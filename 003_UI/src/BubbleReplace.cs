/*
 * A replacer power-up that takes its scan, effects and precursor combos from a combo definition,
 * waits for its own shot to settle, and then runs the inherited replace reactions. Start
 * subscribes to settling events; OnSettling ignores other shooters, unsubscribes and calls
 * ProcessHit. Per-group delays and death effects come from the scan definition's groups, with the
 * death effect optionally borrowed from a precursor combo.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Model.Scan;
using Util;
using PowerUps;

public class BubbleReplace : BubbleSuperReplacer
{
	protected PowerUpScanDefinition powerUpScanDefinition;

	protected PowerUpComboDefinition comboDefinition;

	protected List<PowerUpComboDefinition> precursorDefinitions = new List<PowerUpComboDefinition>();

	public virtual void Setup(
		CastingUtil.ScanFunction callback
		, PowerUpComboDefinition definition
		, List<PowerUpComboDefinition> precursorDefinitions = null)
	{
		scanFunction = callback;
		comboDefinition = definition;

		deathAnimationType = definition.DeathEffectType;
		explosionAnimationType = definition.ExplosionEffectType;

		powerUpScanDefinition = definition.PowerUpScanDefinition;

		// The reference check keeps Clear from emptying the list when the caller passes this
		// instance's own list.
		if (precursorDefinitions != null && precursorDefinitions != this.precursorDefinitions)
		{
			this.precursorDefinitions.Clear();
			this.precursorDefinitions.AddRange(precursorDefinitions);
		}
	}

	public virtual void OnSettling(BubbleSettlingEvent startEvent)
	{
		if (startEvent.shooter == gameObject)
		{
			// Unsubscribing before processing means a later settling event for the same shooter
			// cannot start the hit a second time.
			GlobalState.EventService.RemoveEventHandler<BubbleSettlingEvent>(OnSettling);
			ProcessHit();
		}
	}

	public IEnumerable<GameObject> GetReturnItems()
	{
		// This is an iterator, so nothing runs until it is enumerated, and the precursors are
		// cleared only after a caller reads it to the end.
		foreach(var definition in precursorDefinitions)
		{
			if (definition.ReturnItem != null)
			{
				yield return definition.ReturnItem;
			}
		}

		precursorDefinitions.Clear();
	}

	public virtual Vector3 GetExplodeOrigin()
	{
		// Adds the collider's local offset directly to the world position.
		return transform.position + (Vector3)GetComponent<CircleCollider2D>().offset;
	}

	protected override float GetDelay(int index)
	{
		// index must be within ScanGroups; CreateReactions passes one index per scanned group.
		return powerUpScanDefinition.ScanGroups[index].Delay;
	}

	protected override void SetGroupBubbleDeathEffect(int index)
	{
		var scanGroup = powerUpScanDefinition.ScanGroups[index];
		// Resolution order: a precursor matching the forced type, else a default or random
		// precursor index, else the current effect is kept.
		var animationType = Animation.AnimationType.None;

		if (scanGroup.TryForceBubbleType)
		{
			foreach (var definition in precursorDefinitions)
			{
				if (definition.Type == scanGroup.ForcedBubbleDeathType)
				{
					animationType = definition.DeathEffectType;
					break;
				}
			}
		}

		if (animationType == Animation.AnimationType.None
			&& scanGroup.DefaultBubbleType != ScanGroup.SequentialBubbleType.Default)
		{
			// The enum value doubles as a precursor index: a value of 1 picks the second
			// precursor, and if fewer precursors exist nothing is picked.
			int bubbleIndex = (int)scanGroup.DefaultBubbleType;

			if (scanGroup.DefaultBubbleType == ScanGroup.SequentialBubbleType.Random)
			{
				// The upper bound is exclusive; with no precursors this yields 0 and the count
				// check below fails, so the effect stays unchanged.
				bubbleIndex = Random.Range(0, precursorDefinitions.Count);
			}

			if (precursorDefinitions.Count > bubbleIndex)
			{
				animationType = precursorDefinitions[bubbleIndex].DeathEffectType;
			}
		}

		// When nothing was found the previous group's effect stays in place, since
		// deathAnimationType carries over between groups.
		if (animationType != Animation.AnimationType.None)
		{
			deathAnimationType = animationType;
		}
	}

	protected virtual void Start()
	{
		GlobalState.EventService.AddEventHandler<BubbleSettlingEvent>(OnSettling);
	}

	protected virtual void OnDestroy()
	{
		GlobalState.EventService.RemoveEventHandler<BubbleSettlingEvent>(OnSettling);
	}
}
