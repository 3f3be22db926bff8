/// <summary>
/// Unpooled event whose bossLevel flag stays false unless a sender sets it after construction.
/// </summary>
public sealed class LevelIntroCompleteEvent : GameEvent
{
    public bool bossLevel;

    public LevelIntroCompleteEvent() : base() { }
}
