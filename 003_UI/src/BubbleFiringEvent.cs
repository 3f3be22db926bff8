/*
 * Unpooled event holding a bubble GameObject passed to the constructor, with the same shape as
 * BubbleFiredEvent.
 */
using UnityEngine;

public class BubbleFiringEvent : GameEvent
{
    public GameObject bubble;

    public BubbleFiringEvent(GameObject firedBubble)
    {
        bubble = firedBubble;
    }
}
