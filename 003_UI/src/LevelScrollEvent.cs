/// <summary>
/// Unpooled event carrying one flag that says whether scrolling is on.
/// </summary>
public sealed class LevelScrollEvent : GameEvent
{
    public bool scrolling;
    
    public LevelScrollEvent(bool scrolling)
    {
        this.scrolling = scrolling;
    }
}
