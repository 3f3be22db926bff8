/*
 * Each frame, measures the time since the last key press or touch. It dispatches
 * PlayerIdleEvent(true) once, when that time first reaches idleTimeout, and PlayerIdleEvent(false)
 * when input returns after an idle spell.
 */
using UnityEngine;

public class IdleDetector : MonoBehaviour {

    // Inspector

    [SerializeField] private float idleTimeout;

    // State

    private float lastActiveTime;

    // Behaviour

    public void Update() {
        bool inputChecked = IsPlayerActive();
        float idleTime = Time.time - lastActiveTime;
        bool idle = idleTime >= idleTimeout;
        // This checks whether the threshold had already been crossed on the previous frame. With a
        // timeout of 5 and a deltaTime of 0.1, an idle time of 5.05 fires the event because 4.95
        // is below 5. The next frame, at 5.15, does not fire again.
        bool firedIdleEvent = idle && (idleTime - Time.deltaTime >= idleTimeout);

        if (inputChecked) {
            lastActiveTime = Time.time;
            if (idle) {
                GlobalState.EventService.Dispatch(new PlayerIdleEvent(false));
            }
        }
        else if (idle && !firedIdleEvent) {
            GlobalState.EventService.Dispatch(new PlayerIdleEvent(true));
        }
    }

    private bool IsPlayerActive() {
        bool inputChecked = Input.anyKey;
        inputChecked |= Input.touchCount > 0;
        return inputChecked;
    }
}
