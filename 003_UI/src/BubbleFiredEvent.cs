/*
 * Unpooled event holding the GameObject of a fired bubble, set once by the constructor.
 */
using UnityEngine;

public class BubbleFiredEvent : GameEvent
{
    public GameObject bubble;

    public BubbleFiredEvent(GameObject firedBubble)
    {
        bubble = firedBubble;
    }
}
