using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The blockers a bubble's death waits for (see BaseBubbleDeath.DeathSequence): the death ends
/// once every registered object is destroyed.
/// </summary>
public sealed class BubbleDeathSequence
{
    private readonly List<GameObject> blockers;

    public BubbleDeathSequence(List<GameObject> blockers)
    {
        this.blockers = blockers;
    }

    public void RegisterBlockers(GameObject blocker)
    {
        this.blockers.Add(blocker);
    }
}
