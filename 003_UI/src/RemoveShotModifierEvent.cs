/*
 * Carries a shot modifier type with its animation and bubble objects. The constructor's shooter
 * argument is stored in the field named bubble.
 */
using UnityEngine;


public class RemoveShotModifierEvent : GameEvent {

    public ShotModifierType type;
    public GameObject animation;
    public GameObject bubble;

    public RemoveShotModifierEvent(ShotModifierType type, GameObject animation, GameObject shooter) {

        this.type = type;
        this.animation = animation;
        this.bubble = shooter;
    }

}
