/*
 * Carries a System.Type chosen by the sender in a public field.
 */
using System;


public class SetSnapTypeEvent : GameEvent {

    public Type type;
    public SetSnapTypeEvent(Type type) {
        this.type = type;
    }
}
