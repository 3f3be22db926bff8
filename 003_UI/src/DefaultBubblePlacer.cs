/*
 * Creates a bubble from level data and parents it to the container if one is set. It then places
 * the bubble at the data's position in local space. It returns whatever creation yields, null
 * included.
 */
using UnityEngine;

using Model;

public sealed class DefaultBubblePlacer : BubblePlacer
{
    [SerializeField]
    private Transform bubbleContainer;

    #region BubblePlacer
    public override GameObject PlaceBubble(BubbleData data)
    {
        GameObject bubble = CreateBubble(data);

        if (bubble != null)
        {
            if (bubbleContainer != null)
            {
                // Passing false keeps the local transform values instead of preserving the world
                // position.
                bubble.transform.SetParent(bubbleContainer, false);
            }
            bubble.transform.localPosition = data.WorldPosition;
        }

        return bubble;
    }
    #endregion
}
