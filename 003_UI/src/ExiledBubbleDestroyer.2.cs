/*
 * Destroys exiled bubbles in arrival order, at most one per frame, and pauses while the
 * LowPerformance blockade is active. The coroutine starts only when an enqueue makes the queue
 * size one, and it ends once the queue drains.
 */
using System.Collections;
using System.Collections.Generic;
using Event;
using Registry;
using UnityEngine;

public sealed class ExiledBubbleDestroyer : MonoBehaviour
{
  readonly Queue<GameObject> exiledBubbles = new Queue<GameObject>();

  void Start()
  {
    GlobalState.EventService.AddEventHandler<ExileBubbleEvent>(OnExileBubble);
  }

  void OnExileBubble(ExileBubbleEvent gameEvent)
  {
    exiledBubbles.Enqueue(gameEvent.bubble);

    if (exiledBubbles.Count == 1)
      StartCoroutine(DestroyRoutine());
  }

  IEnumerator DestroyRoutine()
  {
    while (exiledBubbles.Count > 0)
    {
      yield return null;
      // A blocked frame leaves the queue untouched, and the loop tries again on the next frame.
      if (!GlobalState.Blockade.IsBlocked(BlockadeType.LowPerformance))
        Destroy(exiledBubbles.Dequeue());
    }
  }
}
