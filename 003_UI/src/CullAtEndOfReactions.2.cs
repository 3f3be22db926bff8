/*
 * When reactions finish, finds every collider overlapping this object's box collider on the fixed
 * layer mask. It then dispatches one CullReaction listing the bubbles whose BubbleEffectController
 * count is zero. The query reuses an array that grows until the results fit, and nothing is
 * dispatched when no bubble qualifies.
 */
using System.Collections.Generic;
using Event;
using Reaction;
using UnityEngine;

public sealed class CullAtEndOfReactions : MonoBehaviour
{
  const int DEFAULT_SIZE = 1;
  const int LAYER_MASK = 33555456;

  Collider2D[] intersectionList = new Collider2D[DEFAULT_SIZE];

  void Start()
  {
    GlobalState.EventService.AddEventHandler<ReactionsFinishedEvent>(OnReactionsFinished);
  }

  void OnReactionsFinished()
  {
    var bounds = GetComponent<BoxCollider2D>().bounds;

    int count;
    // OverlapBoxNonAlloc returns at most the array length, so a full array may have dropped hits;
    // the array then grows and the query repeats until count is below the length.
    do
    {
      count = Physics2D.OverlapBoxNonAlloc(bounds.center, bounds.size, 0, intersectionList, LAYER_MASK);
    } while (ResizeIntersectionList(count));

    if (count > 0)
    {
      List<Bubble> bubblesUnderSaw = null;
      for (int i = 0; i < count; i++)
      {
        var bubble = intersectionList[i].GetComponent<BubbleModelBehaviour>();
        var controller = intersectionList[i].GetComponent<BubbleEffectController>();
        if (bubble != null && controller.Count == 0)
        {
          bubblesUnderSaw = bubblesUnderSaw ?? new List<Bubble>();
          bubblesUnderSaw.Add(bubble.Model);
        }
      }

      if (bubblesUnderSaw != null)
        ReactionEvent.Dispatch(new CullReaction(bubblesUnderSaw));
    }
  }

  bool ResizeIntersectionList(int count)
  {
    bool resize = count >= intersectionList.Length;
    if (resize)
    {
      int arraySize = intersectionList.Length;
      // Doubles until the size exceeds count: length 1 with count 1 becomes 2, and length 4 with
      // count 4 becomes 8.
      while (arraySize <= count)
        arraySize = arraySize << 1;

      intersectionList = new Collider2D[arraySize];
    }
    return resize;
  }
}
