/// <summary>
/// Unpooled event with no payload and an empty constructor.
/// </summary>
public class ExtendQueueEvent : GameEvent
{
    public ExtendQueueEvent()
    {
    }
}
