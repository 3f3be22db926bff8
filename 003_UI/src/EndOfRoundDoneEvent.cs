/// <summary>
/// Payload-free event dispatched by EndOfRoundDone when its animator state is entered.
/// </summary>
public sealed class EndOfRoundDoneEvent : GameEvent
{

}
