/// <summary>
/// Pooled event whose Dispatch stores the initiating Bubble on a reused instance before sending it.
/// </summary>
public sealed class NoMatchEvent : PooledEvent<NoMatchEvent>
{
    public Bubble initiator;

    public static void Dispatch(Bubble initiator)
    {
        DispatchPooled(e => e.initiator = initiator);
    }
}
