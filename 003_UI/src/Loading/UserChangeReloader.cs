/*
 * Reloads the current scene after a user-state change finishes, but only once the scene service
 * has reported that loading is done. Whichever of the two events comes second does the reload, and
 * the flags limit it to one reload per change.
 */
using UnityEngine;
namespace Loading
{
    public class UserChangeReloader : MonoBehaviour
    {
        bool reloadTriggered;
        bool finishedLoading;

        protected void Start()
        {
            GlobalState.SceneService.OnFinishedLoading += OnFinishedLoading;
            GlobalState.EventService.AddEventHandler<FinishUserStateChangeEvent>(() =>
            {
                reloadTriggered = true;
                ReloadScene();
            });
        }

        protected void OnDestroy()
        {
            if (!finishedLoading)
            {
                GlobalState.SceneService.OnFinishedLoading -= OnFinishedLoading;
            }
        }

        void OnFinishedLoading()
        {
            // This unsubscribes before finishedLoading is set, because OnDestroy only unsubscribes
            // while that flag is false.
            OnDestroy();
            finishedLoading = true;
            ReloadScene();
        }

        void ReloadScene()
        {
            if (finishedLoading && reloadTriggered)
            {
                // The trigger is cleared first, so a later call to ReloadScene does nothing until
                // another user change is reported.
                reloadTriggered = false;
                GlobalState.SceneService.ReloadCurrentScene();
            }
        }
    }
}
