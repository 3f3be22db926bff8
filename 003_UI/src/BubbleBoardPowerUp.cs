/*
 * A power-up attached under a bubble that bursts when that bubble snaps or pops: it announces the
 * activation with the bubble's color, hides its child objects, detaches from the bubble's events
 * and runs the hit.
 */
using Util;
using UnityEngine;
using PowerUps;
using System.Collections.Generic;

public class BubbleBoardPowerUp : BubbleExplode
{
    [SerializeField] protected PowerUpComboDefinition powerUpDefinition;
    protected Bubble model;

    public override Vector3 GetExplodeOrigin()
    {
        // The script sits on a child, so the origin is the parent's position shifted by the offset
        // of the collider found on or above it.
        return transform.parent.position + (Vector3)GetComponentInParent<CircleCollider2D>().offset;
    }

    protected override void Start()
    {
        Setup(() => { return CastingUtil.GetBubblesInScan(GetExplodeOrigin(), powerUpDefinition.PowerUpScanDefinition); }, powerUpDefinition, new List<PowerUpComboDefinition>());
        model = gameObject.GetComponentInParent<BubbleAttachments>().Model;
        model.OnSnap += OnSnap;
        model.OnPopped += OnPop;
    }

    protected override void OnDestroy()
    {
        if (model != null)
        {
            model.OnSnap -= OnSnap;
            model.OnPopped -= OnPop;
        }
    }

    private void OnSnap(Bubble bubble, Bubble collidingBubble = null)
    {
        OnSnapOrPop();
    }

    private void OnPop(Bubble bubble)
    {
        OnSnapOrPop();
    }

    private void OnSnapOrPop()
    {
        GlobalState.EventService.Dispatch(new ActivateObstaclePowerUpEvent(model.Color, comboDefinition));
        foreach (Transform child in transform)
        {
            child.gameObject.SetActive(false);
        }
        // Called directly so both handlers are unhooked and the burst runs only once.
        OnDestroy();
        ProcessHit();
    }
}
