/// <summary>
/// Pooled event whose Dispatch records the cleared Bubble model and its death type on one reused
/// instance before sending it.
/// </summary>
public sealed class BubbleClearedEvent : BaseBubbleModelEvent<BubbleClearedEvent>
{
    public BubbleDeathType method;

    public static void Dispatch(Bubble model, BubbleDeathType method)
    {
        DispatchPooled(e =>
        {
            e.Model = model;
            e.method = method;
        });
    }
}
