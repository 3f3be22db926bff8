/*
 * A replacer bubble whose burst area depends on what struck it. It starts with the small-area
 * definition and switches to the big one when the snapping bubble is colorless, matches matchColor
 * or is rainbow, or when it pops without an earlier mismatched snap. Either way it then announces
 * the activation, detaches from its bubble's events and runs the hit.
 */
using Util;
using UnityEngine;
using PowerUps;
using System.Collections.Generic;

public class BubbleBoardReplacer : BubbleReplace
{
    [SerializeField] protected PowerUpComboDefinition smallAreaDefinition;
    [SerializeField] protected PowerUpComboDefinition bigAreaDefinition;
    [SerializeField] protected BubbleColor matchColor;

    private bool noMatchSnap = false;

    protected override void Start()
    {
        SetPowerUp(smallAreaDefinition);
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

    private void SetPowerUp(PowerUpComboDefinition definition)
    {
        // The lambda captures this definition, so each call rebinds the scan to it.
        Setup(() => { return CastingUtil.GetBubblesInScan(GetExplodeOrigin(), definition.PowerUpScanDefinition); }, definition, new List<PowerUpComboDefinition>());
    }

    private void OnSnap(Bubble bubble, Bubble collidingBubble = null)
    {
        // A snap with no colliding bubble keeps the small area.
        if (collidingBubble != null)
        {
            if (collidingBubble.type != BubbleType.Colorless && collidingBubble.Color != matchColor && collidingBubble.Color != BubbleColor.Rainbow)
            {
                noMatchSnap = true;
            }
            else
            {
                SetPowerUp(bigAreaDefinition);
            }
        }
        OnSnapOrPop();
    }

    private void OnPop(Bubble bubble)
    {
        if (!noMatchSnap)
        {
            SetPowerUp(bigAreaDefinition);
        }
        OnSnapOrPop();
    }

    private void OnSnapOrPop()
    {
        GlobalState.EventService.Dispatch(new ActivateObstaclePowerUpEvent(model.Color, comboDefinition));
        OnDestroy();
        ProcessHit();
    }
}
