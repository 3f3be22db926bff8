/*
 * Pooled event whose Dispatch stores the given bubble GameObject on a reused instance and then
 * sends it.
 */
using UnityEngine;

public sealed class SetShooterBubbleEvent : PooledEvent<SetShooterBubbleEvent>
{
    public GameObject bubble;

    public static void Dispatch(GameObject bubble)
    {
        DispatchPooled(e => e.bubble = bubble);
    }
}
