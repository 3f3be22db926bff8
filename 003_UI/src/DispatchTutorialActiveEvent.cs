/*
 * Marks a tutorial active when this object is enabled. On destruction it reports the tutorial
 * completed in-game under the object's name with any "(Clone)" suffix removed, then marks
 * tutorials inactive.
 */
using UnityEngine;


public class DispatchTutorialActiveEvent : MonoBehaviour {
    protected void OnEnable() {
        GlobalState.EventService.Dispatch(new FTUE.TutorialActiveEvent(true));
    }

    protected void OnDestroy() {
        var gameObjectName = gameObject.name.Replace("(Clone)", string.Empty);
        GlobalState.EventService.Dispatch(new FTUE.TutorialProgressEvent(FTUE.TutorialTrigger.TutorialCompleteInGame, gameObjectName));
        GlobalState.EventService.Dispatch(new FTUE.TutorialActiveEvent(false));
    }
}
