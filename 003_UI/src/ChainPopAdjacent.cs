/*
 * When this bubble pops and is not invincible, a breadth-first search from it collects the
 * connected bubbles of the same type. All of them are dispatched together as one pop reaction. The
 * snap behaviour of the base class is kept.
 */
using System.Collections.Generic;
using Graph;
using Reaction;
using UnityEngine;

public sealed class ChainPopAdjacent : PopOnSnap
{
    protected override void AddListeners()
    {
        base.AddListeners();
        Model.OnPopped += Pop;
    }

    protected override void RemoveListeners()
    {
        base.RemoveListeners();
        Model.OnPopped -= Pop;
    }

    private void Pop(Bubble model)
    {
        if (!Model.IsInvincible)
        {
            List<Bubble> matches = GraphSearch.BreadthFirst(model, new List<Bubble>(), model.SearchForSameType, true);
            ReactionEvent.Dispatch(new PopReaction(matches));
        }
    }
}
