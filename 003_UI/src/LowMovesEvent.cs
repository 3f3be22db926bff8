/// <summary>
/// Unpooled event carrying the move count passed to the constructor.
/// </summary>
public sealed class LowMovesEvent : GameEvent
{
    public int moves;
    
    public LowMovesEvent(int moves)
    {
        this.moves = moves;
    }
}
