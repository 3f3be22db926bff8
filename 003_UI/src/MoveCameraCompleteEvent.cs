/// <summary>
/// Unpooled event with one flag telling whether the finished camera move went up.
/// </summary>
public sealed class MoveCameraCompleteEvent : GameEvent
{
    public bool movedUp;

    public MoveCameraCompleteEvent(bool movedUp)
    {
        this.movedUp = movedUp;
    }
}
