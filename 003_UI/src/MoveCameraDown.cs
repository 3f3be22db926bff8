/*
 * While bubbles are touched, pans the game view downward at panSpeed units per second after
 * startDelay. It hides disableOnMove during the move and dispatches MoveCameraCompleteEvent with
 * false when touching stops.
 */
using System.Collections;
using Event;
using UI;
using UnityEngine;

public class MoveCameraDown : BaseMoveCamera
{
  protected override bool CanMove
  {
    get { return IsTouchingBubbles(); }
  }

  protected override IEnumerator MoveGameView()
  {
    GameObjectUtil.SetActive(disableOnMove, false);
    yield return new WaitForSeconds(startDelay);

    var gameViewTransform = gameView.transform;
    // The test runs before each step, so if nothing is touched after the delay, the view stays put
    // but still restores and signals completion.
    while (IsTouchingBubbles())
    {
      float yTransform = gameViewTransform.position.y - Time.deltaTime * panSpeed;
      // The x and z positions are kept.
      gameViewTransform.position = new Vector3(gameViewTransform.position.x, yTransform, gameViewTransform.position.z);
      yield return null;
    }

    GameObjectUtil.SetActive(disableOnMove, true);
    GlobalState.EventService.Dispatch(new MoveCameraCompleteEvent(false));
  }
}
