/*
 * Carries a tutorial id and a loading-overlay flag. DisableDuringTutorial reacts to it by making
 * its Selectable non-interactable.
 */
namespace FTUE {

    public sealed class ShowTutorialEvent : GameEvent {

        public string id;
        public bool disableLoadingOverlay;

        public ShowTutorialEvent(string id, bool disableLoadingOverlay) {
            this.id = id;
            this.disableLoadingOverlay = disableLoadingOverlay;
        }

    }

}
