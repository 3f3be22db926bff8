/*
 * Blocks a UI Selectable while a tutorial is shown. Only while enabled, it listens for
 * ShowTutorialEvent and TutorialCompleteEvent and turns interactable off and back on.
 */
using UnityEngine;
using UnityEngine.UI;


namespace FTUE {

    public sealed class DisableDuringTutorial : MonoBehaviour {

        private Selectable selectable;

        private void Awake() {
            // Cached once; the object must carry a Selectable, or the handlers fail when an event
            // arrives.
            selectable = GetComponent<Selectable>();
        }

        private void OnEnable() {
            GlobalState.EventService.AddEventHandler<ShowTutorialEvent>(OnShowTutorial);
            GlobalState.EventService.AddEventHandler<TutorialCompleteEvent>(OnTutorialComplete);
        }

        /// <summary>
        /// Events arriving while disabled are missed, so whatever interactable state was last set
        /// stays until re-enabled and notified.
        /// </summary>
        private void OnDisable() {
            GlobalState.EventService.RemoveEventHandler<ShowTutorialEvent>(OnShowTutorial);
            GlobalState.EventService.RemoveEventHandler<TutorialCompleteEvent>(OnTutorialComplete);
        }

        private void OnShowTutorial() {
            selectable.interactable = false;
        }

        private void OnTutorialComplete() {
            selectable.interactable = true;
        }
    }

}
