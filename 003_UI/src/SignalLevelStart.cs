/*
 * Dispatches a LevelStartEvent when this object is destroyed, so destroying it marks the start of
 * the level.
 */
using UnityEngine;

public class SignalLevelStart : MonoBehaviour {

    protected void OnDestroy() {
        GlobalState.EventService.Dispatch<LevelStartEvent>(new LevelStartEvent());
    }
}
