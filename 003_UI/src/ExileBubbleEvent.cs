/*
 * Carries the bubble GameObject to exile. Dispatch fills an event taken from the event service's
 * pool and sends it through the pooled dispatch path.
 */
using UnityEngine;


public class ExileBubbleEvent : GameEvent {

    public GameObject bubble;

    public static void Dispatch(GameObject bubble) {

        var evt = GlobalState.EventService.GetPooledEvent<ExileBubbleEvent>();
        evt.bubble = bubble;
        GlobalState.EventService.DispatchPooled(evt);
    }

}
