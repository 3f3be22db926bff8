/// <summary>
/// Pooled event whose Dispatch stores only the matched Bubble model before sending it.
/// </summary>
public sealed class BubbleMatchedEvent : BaseBubbleModelEvent<BubbleMatchedEvent>
{
    public static void Dispatch(Bubble model)
    {
        DispatchPooled(e => e.Model = model);
    }
}
