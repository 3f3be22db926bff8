/// <summary>
/// Updates a UI.Text component so that it shows how many hearts a
/// player has.
/// </summary>
public class HeartsTextUpdater : UserStateUITextUpdater
{
    /// <summary>
    /// Only the state source differs. The string comes from the base class.
    /// </summary>
    protected override State.StateHandler StateHandler
    {
        get { return GlobalState.User.purchasables.hearts; }
    }
}
