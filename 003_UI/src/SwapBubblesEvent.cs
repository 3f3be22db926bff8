/// <summary>
/// Pooled event with no fields; Dispatch sends a pooled instance with nothing to fill.
/// </summary>
public sealed class SwapBubblesEvent : PooledEvent<SwapBubblesEvent>
{
    public static void Dispatch()
    {
        DispatchPooled();
    }
}
