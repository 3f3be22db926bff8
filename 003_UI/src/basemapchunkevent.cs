/// <summary>
/// Base for map chunk events, holding the chunk IDs as an int array that senders fill in.
/// </summary>
public class BaseMapChunkEvent : GameEvent {

    public int[] mapChunkIDs;
}
