/*
 * A UserStateChangeEvent subtype that passes its StateEventArgs straight to the base constructor.
 */
using gs;

public sealed class FinishUserStateChangeEvent : UserStateChangeEvent
{
    public FinishUserStateChangeEvent(StateEventArgs args) : base(args)
    {
    }
}
