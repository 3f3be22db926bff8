/// <summary>
/// Pooled color event with no fields of its own; its Dispatch(BubbleColor) comes from
/// BaseBubbleColorEvent.
/// </summary>
public sealed class ColorEliminatedEvent : BaseBubbleColorEvent<ColorEliminatedEvent>
{
}
