/*
 * Public subclass that exposes the protected UserStateChangeEvent constructor, passing the state
 * args straight through.
 */
using gs;


public sealed class StartUserStateChangeEvent : UserStateChangeEvent {

    public StartUserStateChangeEvent(StateEventArgs args) : base(args) {
        
    }

}
