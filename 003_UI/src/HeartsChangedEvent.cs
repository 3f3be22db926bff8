/// <summary>
/// Unpooled event carrying the heart count before and after a change, both stored as longs.
/// </summary>
public sealed class HeartsChangedEvent : GameEvent
{
    public long previous;
    public long current;
    public HeartsChangedEvent(long previous, long current)
    {
        this.previous = previous;
        this.current = current;
    }
}
