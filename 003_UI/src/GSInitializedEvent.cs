/// <summary>
/// Sent once the gs backend client has finished initialising; handlers then may read GS.Api.
/// </summary>
public sealed class GSInitializedEvent : GameEvent
{
}
