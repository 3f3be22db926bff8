using System.Collections.Generic;
using Caldevan.Model;
using UnityEngine;

/// <summary>
/// The queue of BubbleQueueType.BucketBubbleQueue. The buckets are used in order: each gives
/// `length` bubbles, drawn with its counts as weights over LAUNCHER_BUBBLE_TYPES. After the last
/// bucket the reserve is used for ever. A bucket that is not mandatory draws only colours still on
/// the board, while any is left.
/// </summary>
public class BucketBubbleQueue : BaseBubbleQueue
{
    private BubbleQueueDefinition definition;
    private int bucketIndex;
    private int drawnFromBucket;

    public override void SetDefinition(BubbleQueueDefinition definition)
    {
        this.definition = definition;
        this.bucketIndex = 0;
        this.drawnFromBucket = 0;
    }

    public override BubbleType Next()
    {
        BubbleQueueDefinition.Bucket bucket = this.CurrentBucket();
        this.drawnFromBucket++;
        return Draw(bucket);
    }

    private BubbleQueueDefinition.Bucket CurrentBucket()
    {
        var buckets = this.definition.buckets;
        while (this.bucketIndex < buckets.Count && this.drawnFromBucket >= buckets[this.bucketIndex].length)
        {
            this.bucketIndex++;
            this.drawnFromBucket = 0;
        }
        return this.bucketIndex < buckets.Count ? buckets[this.bucketIndex] : this.definition.reserve;
    }

    private static BubbleType Draw(BubbleQueueDefinition.Bucket bucket)
    {
        List<BubbleColor> onBoard = Level.levelState != null ? Level.levelState.AvailableColors : new List<BubbleColor>();
        var weights = new float[LAUNCHER_BUBBLE_TYPES.Length];
        float total = 0f;
        for (int i = 0; i < weights.Length && i < bucket.counts.Length; i++)
        {
            bool allowed = bucket.mandatory || onBoard.Count == 0 || onBoard.Contains(ColorOf(LAUNCHER_BUBBLE_TYPES[i]));
            weights[i] = allowed ? Mathf.Max(0, bucket.counts[i]) : 0f;
            total += weights[i];
        }

        if (total <= 0f)
        {
            // Nothing in this bucket fits the board: any colour still on it, else any colour.
            for (int i = 0; i < weights.Length; i++)
            {
                weights[i] = onBoard.Count == 0 || onBoard.Contains(ColorOf(LAUNCHER_BUBBLE_TYPES[i])) ? 1f : 0f;
                total += weights[i];
            }
        }

        float roll = Random.value * total;
        for (int i = 0; i < weights.Length; i++)
        {
            if (weights[i] > 0f && roll < weights[i])
            {
                return LAUNCHER_BUBBLE_TYPES[i];
            }
            roll -= weights[i];
        }
        return LAUNCHER_BUBBLE_TYPES[System.Array.FindLastIndex(weights, w => w > 0f)];
    }
}
