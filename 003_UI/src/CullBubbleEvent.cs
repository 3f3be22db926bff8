/// <summary>
/// Pooled event whose Dispatch stores the Bubble model to cull on a reused instance before sending
/// it.
/// </summary>
public sealed class CullBubbleEvent : BaseBubbleModelEvent<CullBubbleEvent>
{
    public static void Dispatch(Bubble model)
    {
        DispatchPooled(e => e.Model = model);
    }
}
