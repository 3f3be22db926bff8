/*
 * Dispatches LevelStartEvent when destroyed, so removing this object signals the level start.
 */
using Event;
using UnityEngine;

public class SignalLevelStart : MonoBehaviour
{
  protected void OnDestroy()
  {
    GlobalState.EventService.Dispatch(new LevelStartEvent());
  }
}
