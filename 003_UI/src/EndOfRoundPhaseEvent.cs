/// <summary>
/// Event carrying one end-of-round activity, sent through the static Dispatch helper.
/// </summary>
public sealed class EndOfRoundPhaseEvent : GameEvent
{
    public EndOfRoundActivity Activity { get; private set; }

    /// <summary>
    /// Reuses a pooled instance and sets Activity before sending it; the setter is private, so only
    /// this helper can set it.
    /// </summary>
    public static void Dispatch(EndOfRoundActivity activity)
    {
        var service = GlobalState.EventService;
        EndOfRoundPhaseEvent gameEvent = service.GetPooledEvent<EndOfRoundPhaseEvent>();

        gameEvent.Activity = activity;
        service.DispatchPooled(gameEvent);
    }
}
