/*
 * Sets up an exploding bubble from a combo definition and processes its hit once a settling event
 * names this object as shooter. Setup copies the effect types and the scan definition, which the
 * overrides read by group index for delays and death effects. Precursor definitions supply return
 * items and may replace the death animation for each scan group. The settling handler is added on
 * Start and removed on its first matching event or on destroy.
 */
using System.Collections.Generic;
using UnityEngine;
using Animation;
using Model.Scan;
using PowerUps;
using Util;

public class BubbleExplode : BubbleSuper
{
    protected PowerUpScanDefinition powerUpScanDefinition;
    protected PowerUpComboDefinition comboDefinition;
    protected List<PowerUpComboDefinition> precursorDefinitions = new List<PowerUpComboDefinition>();

    public virtual void Setup(CastingUtil.ScanFunction callback, PowerUpComboDefinition definition, List<PowerUpComboDefinition> precursorDefinitions = null)
    {
        scanFunction = callback;
        comboDefinition = definition;
        deathAnimationType = definition.DeathEffectType;
        explosionAnimationType = definition.ExplosionEffectType;
        powerUpScanDefinition = definition.PowerUpScanDefinition;
        // Copying is skipped for the same list, because clearing it first would empty the source
        // before AddRange; null keeps the current precursors.
        if (precursorDefinitions != null && ReferenceEquals(precursorDefinitions, this.precursorDefinitions) == false)
        {
            this.precursorDefinitions.Clear();
            this.precursorDefinitions.AddRange(precursorDefinitions);
        }
    }

    public virtual void OnSettling(BubbleSettlingEvent startEvent)
    {
        if (startEvent.shooter == gameObject)
        {
            GlobalState.EventService.RemoveEventHandler<BubbleSettlingEvent>(OnSettling);
            ProcessHit();
        }
    }

    public IEnumerable<GameObject> GetReturnItems()
    {
        foreach (PowerUpComboDefinition definition in precursorDefinitions)
        {
            if (definition.ReturnItem != null)
            {
                yield return definition.ReturnItem;
            }
        }

        // This runs only once the caller enumerates to the end, so stopping early keeps the
        // precursors.
        precursorDefinitions.Clear();
    }

    public virtual Vector3 GetExplodeOrigin()
    {
        return transform.position + (Vector3)GetComponent<CircleCollider2D>().offset;
    }

    protected override float GetDelay(int index)
    {
        return powerUpScanDefinition.ScanGroups[index].Delay;
    }

    protected override void SetGroupBubbleDeathEffect(int index)
    {
        ScanGroup group = powerUpScanDefinition.ScanGroups[index];
        AnimationType deathType = AnimationType.None;
        if (group.TryForceBubbleType)
        {
            foreach (PowerUpComboDefinition definition in precursorDefinitions)
            {
                if (definition.Type == group.ForcedBubbleDeathType)
                {
                    deathType = definition.DeathEffectType;
                    break;
                }
            }
        }

        // Fallback when no forced type matched: Random picks any precursor, and other values use
        // their numeric value as the index. With no precursors, Random.Range(0, 0) gives 0, the
        // bounds check fails, and nothing changes.
        if (deathType == AnimationType.None && group.DefaultBubbleType != ScanGroup.SequentialBubbleType.Default)
        {
            int defaultBubbleIndex = group.DefaultBubbleType == ScanGroup.SequentialBubbleType.Random ? Random.Range(0, precursorDefinitions.Count) : (int)group.DefaultBubbleType;
            if (precursorDefinitions.Count > defaultBubbleIndex)
            {
                deathType = precursorDefinitions[defaultBubbleIndex].DeathEffectType;
            }
        }

        // With no match, the value from Setup or from an earlier group stays.
        if (deathType != AnimationType.None)
        {
            deathAnimationType = deathType;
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
