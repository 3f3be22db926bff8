/*
 * Unpooled game event that pairs a shot modifier type with an array of colors, both stored as the
 * constructor receives them.
 */
using UnityEngine;

public class AddShotModifierEvent : GameEvent {
    public Color[] colors;
    public ShotModifierType type;

    public AddShotModifierEvent(ShotModifierType type, Color[] colors) {
        this.type = type;
        this.colors = colors;
    }
}
