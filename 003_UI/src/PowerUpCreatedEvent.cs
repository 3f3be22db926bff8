/*
 * Carries the button GameObject of a created power-up as a readonly field fixed at construction.
 */
using UnityEngine;


public class PowerUpCreatedEvent : GameEvent {

    public readonly GameObject button;

    public PowerUpCreatedEvent(GameObject button) {
        this.button = button;
    }

}
