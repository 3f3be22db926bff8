/*
 * Carries a Button in currentButton, which the parameterless constructor leaves null, so handlers
 * must allow for null.
 */
using UnityEngine.UI;


public class AvatarDoneMovingEvent : GameEvent {

    public readonly Button currentButton;

    public AvatarDoneMovingEvent(Button button) {
        currentButton = button;
    }

    public AvatarDoneMovingEvent() {
    }

}
