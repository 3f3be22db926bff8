/// <summary>
/// Generic base for pooled events that carry a Bubble model; Model can only be set by subclasses
/// through its protected setter, and the class also implements BubbleModelEvent.
/// </summary>
public abstract class BaseBubbleModelEvent<T> : PooledEvent<T>, BubbleModelEvent where T : BaseBubbleModelEvent<T>
{
    public Bubble Model { get; protected set; }
}
