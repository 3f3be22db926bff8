/// <summary>
/// Reuses BaseMapChunkEvent's chunk ID array as a type separate from UnloadMapChunksEvent, so
/// handlers can tell the two apart.
/// </summary>
public class LoadMapChunksEvent : BaseMapChunkEvent {

}
