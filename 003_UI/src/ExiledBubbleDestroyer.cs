/*
 * Queues the bubbles announced by ExileBubbleEvent and destroys them from a single coroutine. At
 * most one bubble is destroyed per frame, and none while the LowPerformance blockade is active.
 */
using System.Collections;
using System.Collections.Generic;
using Registry;
using UnityEngine;

// Destroys exiled bubbles.
public sealed class ExiledBubbleDestroyer : MonoBehaviour {
    private readonly Queue<GameObject> exiledBubbles = new Queue<GameObject>();

    private void Start() {
        GlobalState.EventService.AddEventHandler<ExileBubbleEvent>(OnExileBubble);
    }

    private void OnExileBubble(ExileBubbleEvent gameEvent) {
        exiledBubbles.Enqueue(gameEvent.bubble);

        // only the first queued bubble starts the routine, later ones are handled by the running loop
        if (exiledBubbles.Count == 1) {
            StartCoroutine(DestroyRoutine());
        }
    }

    private IEnumerator DestroyRoutine() {
        while (exiledBubbles.Count > 0) {
            yield return null; // both Dispatch() needs to resolve
            // While the blockade holds, the bubble stays queued and the loop tries again next
            // frame, so its destruction is delayed, not dropped.
            if (!GlobalState.Blockade.IsBlocked(BlockadeType.LowPerformance)) {
                Destroy(exiledBubbles.Dequeue());
            }
        }
    }
}
