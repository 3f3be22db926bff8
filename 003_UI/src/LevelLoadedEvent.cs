/// <summary>
/// Unpooled event carrying the number of the loaded level.
/// </summary>
public class LevelLoadedEvent : GameEvent 
{
    public int number;

	public LevelLoadedEvent(int number)
    {
        this.number = number;
	}
}
