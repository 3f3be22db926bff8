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

        Transform transform = gameView.transform;

        float maxY = viewBoundary.position.y;
        while (!IsTouchingBubbles() && transform.position.y < maxY) {
            // panSpeed is in units per second, so the step scales with frame time: a speed of 4 at
            // 0.02 s per frame moves 0.08 units.
            float yTransform = transform.position.y + Time.deltaTime * panSpeed;
            transform.position = new Vector3(transform.position.x, yTransform, transform.position.z);
            yield return null;
        }

        // A little clean up. With a high enough speed, we can overshoot our target
        if (transform.position.y > maxY) {
            // The view is clamped to maxY so the final position never exceeds the boundary.
            transform.position = new Vector3(transform.position.x, maxY, transform.position.z);
        }
        GameObjectUtil.SetActive(disableOnMove, true);
        GlobalState.EventService.Dispatch<MoveCameraCompleteEvent>(new MoveCameraCompleteEvent(true));
    }
}
