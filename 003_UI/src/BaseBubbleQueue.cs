using System.Collections.Generic;
using Caldevan.Model;
using UnityEngine;

/// <summary>
/// Base of the launcher's bubble queue: gives the type of each new launcher bubble from the
/// puzzle's queue definition.
/// </summary>
public abstract class BaseBubbleQueue : MonoBehaviour
{
    /// <summary>
    /// The plain colours a launcher can hold, in the order of a queue bucket's counts and a random
    /// definition's weights.
    /// </summary>
    public static readonly BubbleType[] LAUNCHER_BUBBLE_TYPES =
    {
        BubbleType.Blue,
        BubbleType.Yellow,
        BubbleType.Red,
        BubbleType.Green,
        BubbleType.Pink,
        BubbleType.Purple
    };

    /// <summary>
    /// Starts the queue over from the given definition.
    /// </summary>
    public abstract void SetDefinition(BubbleQueueDefinition definition);

    /// <summary>
    /// The type of the next launcher bubble.
    /// </summary>
    public abstract BubbleType Next();

    /// <summary>
    /// The colour a launcher type shows.
    /// </summary>
    public static BubbleColor ColorOf(BubbleType type)
    {
        switch (type)
        {
            case BubbleType.Blue: return BubbleColor.Blue;
            case BubbleType.Yellow: return BubbleColor.Yellow;
            case BubbleType.Red: return BubbleColor.Red;
            case BubbleType.Green: return BubbleColor.Green;
            case BubbleType.Pink: return BubbleColor.Pink;
            case BubbleType.Purple: return BubbleColor.Purple;
            default: return BubbleColor.None;
        }
    }
}
