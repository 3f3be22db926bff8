/*
 * Kills the shot bubble through the base breaker, then dispatches a settling event carrying it and
 * a settled event right after.
 */
using UnityEngine;
using PowerUps;

public class ShooterBubbleBreaker : BubbleBreaker
{
    protected override void KillBubble(GameObject bubble)
    {
        base.KillBubble(bubble);

        var es = GlobalState.EventService;
        es.Dispatch(new BubbleSettlingEvent { shooter = bubble });
        es.Dispatch(new BubbleSettledEvent());
    }
}
