/*
 * Carries the RectTransform target for the map snap, set at construction.
 */
using UnityEngine;

public class SnapMapToLocationEvent : GameEvent {
    public RectTransform target;

    public SnapMapToLocationEvent(RectTransform target) {
        this.target = target;
    }
}
