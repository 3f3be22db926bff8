/// <summary>
/// Creating this event resets Level.levelState.wsExtraBubbles to zero, even before it is
/// dispatched.
/// </summary>
public sealed class LevelStartEvent : GameEvent
{
    public LevelStartEvent()
    {
        Level.levelState.wsExtraBubbles = 0;
    }
}
