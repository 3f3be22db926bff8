/*
 * After each chain of reactions finishes, finds the colliders that overlap this object's box
 * collider on layers 10 and 25. Every overlapping bubble that has no running effects is gathered
 * into one list, and the whole list is dispatched as a single CullReaction. The overlap buffer is
 * a field, kept and reused across calls.
 */
using System.Collections.Generic;
using Event;
using Reaction;
using UnityEngine;

public sealed class CullAtEndOfReactions : MonoBehaviour {

    private const int DEFAULT_SIZE = 1;
    private const int LAYER_MASK = (1 << 10) | (1 << 25);

    // pre-allocate for overlap checks
    Collider2D[] intersectionList = new Collider2D[DEFAULT_SIZE];

    // Behaviour

    private void Start() {
        GlobalState.EventService.AddEventHandler<ReactionsFinishedEvent>(OnReactionsFinished);
    }

    private void OnReactionsFinished() {
        
		Bounds bounds = GetComponent<BoxCollider2D>().bounds;
        int overlapped;

        // Overlap check against the box, resizing the array until all detections fit
        do {
            // If ResizeIntersectionList grew the buffer, the query is repeated with the larger
            // array.
            overlapped = Physics2D.OverlapBoxNonAlloc(bounds.center, bounds.size, 0.0f, intersectionList, LAYER_MASK);
        } while (ResizeIntersectionList(overlapped));

        if (overlapped > 0) {
            List<Bubble> culledBubbles = null;
            for (int i = 0; i < overlapped; ++i) {
                BubbleModelBehaviour modelBehaviour = intersectionList[i].GetComponent<BubbleModelBehaviour>();
                BubbleEffectController effectController = intersectionList[i].GetComponent<BubbleEffectController>();
                // A bubble with effects still counted on its BubbleEffectController is left alone,
                // to be checked again after the next reactions.
                if (modelBehaviour != null && effectController.Count == 0) {
                    // The list is created only when the first bubble qualifies, so nothing is
                    // allocated or dispatched when nothing is culled.
                    culledBubbles = culledBubbles ?? new List<Bubble>();
                    culledBubbles.Add(modelBehaviour.Model);
                }
            }
            
            if (culledBubbles != null) {
                ReactionEvent.Dispatch(new CullReaction(culledBubbles));
            }
        }
    }

    private bool ResizeIntersectionList(int count) {
        // Growth happens only when count fills the current length. Starting from a length of 1
        // with a count of 1, the length doubles to 2, and the query is repeated.
        bool resized = count >= intersectionList.Length;
        
        if (resized) {
            int resizeCount = intersectionList.Length;
            while (resizeCount <= count) {
                resizeCount <<= 1;
            }
            intersectionList = new Collider2D[resizeCount];
        }
        return resized;
    }
}
