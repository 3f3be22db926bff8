/// <summary>
/// Unpooled event carrying a single integer roll value.
/// </summary>
public sealed class LevelRollTypeEvent : GameEvent
{
    public int roll;
    
    public LevelRollTypeEvent(int roll)
    {
        this.roll = roll;
    }
}
