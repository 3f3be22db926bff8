/*
 * Pans the game view upward while no bubbles are touched and stops at viewBoundary's height. It
 * hides disableOnMove during the pan, then restores it and dispatches MoveCameraCompleteEvent with
 * true.
 */
using System.Collections;
using Event;
using UnityEngine;

public class MoveCameraUp : BaseMoveCamera
{
  #pragma warning disable 0649
  [SerializeField] Transform viewBoundary;
  #pragma warning restore 0649

  protected override bool CanMove
  {
    get { return !IsTouchingBubbles(); }
  }

  protected override IEnumerator MoveGameView()
  {
    GameObjectUtil.SetActive(disableOnMove, false);
    yield return new WaitForSeconds(startDelay);

    var gameViewTransform = gameView.transform;
    // The boundary height is read once, so moving viewBoundary during the pan has no effect.
    var maxY = viewBoundary.position.y;
    while (!IsTouchingBubbles() && gameViewTransform.position.y < maxY)
    {
      float yTransform = gameViewTransform.position.y + Time.deltaTime * panSpeed;
      gameViewTransform.position = new Vector3(gameViewTransform.position.x, yTransform, gameViewTransform.position.z);
      yield return null;
    }

    // The last step can overshoot. For example, y 9.98 with a 0.05 step reaches 10.03, which is
    // clamped back to a maxY of 10.
    if (gameViewTransform.position.y > maxY)
      gameViewTransform.position = new Vector3(gameViewTransform.position.x, maxY, gameViewTransform.position.z);

    GameObjectUtil.SetActive(disableOnMove, true);
    GlobalState.EventService.Dispatch(new MoveCameraCompleteEvent(true));
  }
}
