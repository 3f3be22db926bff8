/// <summary>
/// Payload-free event; receiving its type is the whole signal.
/// </summary>
public sealed class ShowWinLevelPopupEvent : GameEvent {
}
