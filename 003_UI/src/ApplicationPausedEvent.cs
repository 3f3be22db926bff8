/// <summary>
/// Pooled event whose Dispatch sets the paused flag on a reused instance before sending it.
/// </summary>
public sealed class ApplicationPausedEvent : PooledEvent<ApplicationPausedEvent>
{
    public bool paused;

    public static void Dispatch(bool paused)
    {
        DispatchPooled(e => e.paused = paused);
    }
}
