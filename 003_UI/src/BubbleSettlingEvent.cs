/*
 * Unpooled event whose public shooter field the constructor leaves null, so a sender that needs it
 * assigns it after construction.
 */
using UnityEngine;

public class BubbleSettlingEvent : GameEvent
{
    public GameObject shooter;

    public BubbleSettlingEvent()
    {
    }
}
