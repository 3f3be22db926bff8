using System;

/// <summary>
/// An event taken from the EventService pool and handed back after dispatch, so handlers must copy
/// its fields rather than keep the event.
/// </summary>
public abstract class PooledEvent<T> : GameEvent where T : PooledEvent<T>
{
    protected static void DispatchPooled()
    {
        DispatchPooled(null);
    }

    /// <summary>
    /// init fills the pooled instance before it is dispatched.
    /// </summary>
    protected static void DispatchPooled(Action<T> init)
    {
        var service = GlobalState.EventService;
        T gameEvent = service.GetPooledEvent<T>();
        if (init != null)
        {
            init(gameEvent);
        }
        service.DispatchPooled(gameEvent);
    }
}
