/// <summary>
/// Unpooled event carrying the level number and its result; Won is derived and is true only when
/// Result equals LevelResult.Win.
/// </summary>
public class LevelCompleteEvent : GameEvent
{
    public int number;
    public bool Won { get { return Result == LevelResult.Win; } }
    public LevelResult Result { get; private set; }
    
    public LevelCompleteEvent(int number, LevelResult result)
    {
        this.number = number;
        Result = result;
    }
}
