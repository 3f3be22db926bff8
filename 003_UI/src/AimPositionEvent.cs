/*
 * Pooled aim update: Dispatch takes a reusable instance from the event service, overwrites all
 * three of its fields and then sends it, so no value from an earlier dispatch survives on the
 * instance.
 */
using UnityEngine;

public class AimPositionEvent : GameEvent {
    public GameObject aimLine;
    public Vector3 position;
    public bool shouldSnap;

    public static void Dispatch(Vector3 position, GameObject aimLine, bool shouldSnap) {
        var e = GlobalState.EventService.GetPooledEvent<AimPositionEvent>();
        e.position = position;
        e.aimLine = aimLine;
        e.shouldSnap = shouldSnap;
        GlobalState.EventService.DispatchPooled(e);
    }
}
