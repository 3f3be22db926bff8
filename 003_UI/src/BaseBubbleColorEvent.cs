/*
 * Shared base for color events: the self-referencing type parameter makes the inherited Dispatch
 * fill and send an instance of the concrete subclass.
 */
using UnityEngine;

public abstract class BaseBubbleColorEvent<T> : PooledEvent<T> where T : BaseBubbleColorEvent<T> 
{
    public BubbleColor color;

    public static void Dispatch(BubbleColor color)
    {
        DispatchPooled(e => e.color = color);
    }
}
