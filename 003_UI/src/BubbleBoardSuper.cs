/*
 * A board bubble that bursts with the wx power-up when its own bubble snaps or pops, announcing
 * the activation with the bubble's color before running the hit.
 */
using Util;
using UnityEngine;
using PowerUps;
using System.Collections.Generic;

public class BubbleBoardSuper : BubbleExplode
{
    [SerializeField] protected PowerUpComboDefinition wx;
    protected Bubble model;

    protected override void Start()
    {
        Setup(() => { return CastingUtil.GetBubblesInScan(GetExplodeOrigin(), wx.PowerUpScanDefinition); }, wx, new List<PowerUpComboDefinition>());
        model = GetComponent<BubbleAttachments>().Model;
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
        // Called directly so both handlers are removed before ProcessHit and the burst happens
        // only once per bubble.
        OnDestroy();
        ProcessHit();
    }
}
