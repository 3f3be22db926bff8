/*
 * Unpooled event carrying a single BubbleColor, which its constructor sets.
 */
using UnityEngine;

public class ChangeTVColorEvent : GameEvent {
    public BubbleColor color;

    public ChangeTVColorEvent(BubbleColor color) {
        this.color = color;
    }
}
