/*
 * Reports the score awarded for a bubble. Dispatch fetches the event with GetPooledEvent and sends
 * it with DispatchPooled rather than constructing a new one.
 */
namespace Event {

    public class BubbleScoreEvent : GameEvent {

        public Bubble bubble;
        public int score;

        public static void Dispatch(Bubble bubble, int score) {

            var evt = GlobalState.EventService.GetPooledEvent<BubbleScoreEvent>();
            evt.bubble = bubble;
            evt.score = score;
            GlobalState.EventService.DispatchPooled(evt);
        }

    }

}
