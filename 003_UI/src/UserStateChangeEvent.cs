/*
 * Carries state change args. The protected constructor means only subclasses such as
 * StartUserStateChangeEvent can be created.
 */
using gs;
using UnityEngine;


public class UserStateChangeEvent : GameEvent {

    public StateEventArgs Args { get; private set; }

    protected UserStateChangeEvent(StateEventArgs args) {

        Args = args;
    }

}
