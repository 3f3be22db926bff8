/// <summary>
/// Unpooled event carrying the shot count passed to the constructor.
/// </summary>
public class ShotsRemainingEvent : GameEvent
{
    public int shots;
    
    public ShotsRemainingEvent(int shots)
    {
        this.shots = shots;
    }
}
