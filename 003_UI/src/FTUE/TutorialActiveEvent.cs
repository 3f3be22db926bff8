/*
 * Carries whether a tutorial is active; DispatchTutorialActiveEvent sends true on enable and false
 * on destroy.
 */
namespace FTUE {

    public class TutorialActiveEvent : GameEvent {

        public bool active;

        public TutorialActiveEvent(bool active) {
            this.active = active;
        }
    }
}
