/*
 * Pans the game view upward, hiding the disableOnMove objects while it moves, until the view
 * reaches the height of viewBoundary or touches bubbles. It then announces the end with a
 * MoveCameraCompleteEvent carrying true. The fields disableOnMove, startDelay, gameView and
 * panSpeed are inherited, since this class does not declare them.
 */
using System.Collections;
using UnityEngine;

public class MoveCameraUp : BaseMoveCamera {

    // Inspector

    [SerializeField] private Transform viewBoundary;

    protected override bool CanMove { get { return !IsTouchingBubbles(); } }

    // Behaviour

    protected override IEnumerator MoveGameView() {
        GameObjectUtil.SetActive(disableOnMove, false);
        yield return new WaitForSeconds(startDelay);

        Transform view = gameView.transform;

        float maxY = viewBoundary.position.y;
        while (!IsTouchingBubbles() && view.position.y < maxY) {
            // panSpeed is in units per second, so the step scales with frame time: a speed of 4 at
            // 0.02 s per frame moves 0.08 units.
            float yTransform = view.position.y + Time.deltaTime * panSpeed;
            view.position = new Vector3(view.position.x, yTransform, view.position.z);
            yield return null;
        }

        // A little clean up. With a high enough speed, we can overshoot our target
        if (view.position.y > maxY) {
            // The view is clamped to maxY so the final position never exceeds the boundary.
            view.position = new Vector3(view.position.x, maxY, view.position.z);
        }
        GameObjectUtil.SetActive(disableOnMove, true);
        GlobalState.EventService.Dispatch<MoveCameraCompleteEvent>(new MoveCameraCompleteEvent(true));
    }
}
