/*
 * Pops the bubble, then announces the settling shooter bubble and the settled board, in that
 * order.
 */
using UnityEngine;

public class ShooterBubbleBreaker : BubbleBreaker
{
    protected override void KillBubble(GameObject bubble)
    {
        base.KillBubble(bubble);
        
        var events = GlobalState.EventService;
        events.Dispatch(new BubbleSettlingEvent {shooter = bubble});
        events.Dispatch(new BubbleSettledEvent());
    }
}
