/*
 * Carries origin and destination RectTransforms for positioning the player avatar, both set in the
 * constructor and left as public fields.
 */
using UnityEngine;


public class SetPlayerAvatarPositionEvent : GameEvent {

    public RectTransform origin;
    public RectTransform destination;

    public SetPlayerAvatarPositionEvent(RectTransform origin, RectTransform destination) {

        this.origin = origin;
        this.destination = destination;
    }

}
