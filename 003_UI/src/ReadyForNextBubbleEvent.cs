/// <summary>
/// Empty event; only its type is meaningful to subscribers.
/// </summary>
public class ReadyForNextBubbleEvent : GameEvent {
}
