/*
 * Wraps one GameReaction for dispatch. Dispatch fills an event taken from the service's pool
 * instead of constructing one, then sends it through the pooled path.
 */
namespace Reaction {

    public sealed class ReactionEvent : GameEvent {

        public GameReaction reaction;

        public static void Dispatch(GameReaction reaction) {

            var evt = GlobalState.EventService.GetPooledEvent<ReactionEvent>();
            evt.reaction = reaction;
            GlobalState.EventService.DispatchPooled(evt);
        }

    }

}
