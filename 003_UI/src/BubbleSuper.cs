/*
 * Pops the bubbles hit by a super power-up. The scan function yields groups of hit objects; each
 * becomes a paused PopReaction with a cumulative delay and is dispatched immediately. A coroutine
 * on the global state waits for the optional explosion animation and then unpauses all reactions.
 * Subclasses supply per-group delays and death effects through the virtual hooks.
 */
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using UnityEngine;
using PowerUps;
using Util;
using Reaction;

public class BubbleSuper : MonoBehaviour
{
    protected CastingUtil.ScanFunction scanFunction;
    protected Animation.AnimationType deathAnimationType;
	protected Animation.AnimationType explosionAnimationType;

    protected void ProcessHit()
    {
        // CreateReactions runs immediately; only the unpausing waits for the animation.
        GlobalState.Instance.RunCoroutine(ProcessHitGroupsAfterAnimation(CreateReactions()));
    }

    protected virtual void ProcessHitGroups(List<PopReaction> reactions)
    {
        foreach(var reaction in reactions)
        {
            reaction.Paused = false;
        }
    }

    protected virtual List<PopReaction> CreateReactions()
    {
        var reactions = new List<PopReaction>();
		float delay = 0f;
		int groupIndex = 0;

        foreach(var hitGroup in scanFunction())
        {
            // The target query is deferred, so GetHit inside ValidateAndPrepareTarget uses
            // whatever deathAnimationType holds when the reaction enumerates it.
            SetGroupBubbleDeathEffect(groupIndex);
            var reaction = new PopReaction(GetTargetsForHitGroup(hitGroup)){
                Paused = true,
                Delay = delay
            };
            reactions.Add(reaction);
			// The delay grows after it is assigned, so group delays of 0.2 and 0.3 give start
			// times of 0, 0.2 and 0.5.
			delay += GetDelay(groupIndex);
			++groupIndex;
            ReactionEvent.Dispatch(reaction);
        }

        return reactions;
    }

    /// <summary>
    /// Translates the super bubble's hitGroups from hit objects into the corresponding bubble models,
    /// filtering out any non-bubble objects as well as any invincible bubbles and spikes.
    /// </summary>
    /// <returns>The target bubble models.</returns>
    /// <param name="hitGroup">Hit group.</param>
    protected IEnumerable<Bubble> GetTargetsForHitGroup(IEnumerable<GameObject> hitGroup)
    {
        // ValidateAndPrepareTarget runs first and calls GetHit as a side effect, so invincible or
        // spike bubbles are hit even though the later filters drop them.
        return hitGroup
            .Where(ValidateAndPrepareTarget)
            .Select(hit => hit.GetComponent<BubbleModelBehaviour>())
            .Where(component => component != null)
            .Select(component => component.Model)
            .Where(model => !model.IsInvincible)
            .Where(model => model.type != BubbleType.Spike);
    }

	private IEnumerator ProcessHitGroupsAfterAnimation(List<PopReaction> reactions)
	{
        if (explosionAnimationType != Animation.AnimationType.None)
		{
	        // The blocking enumerator is stepped once per frame so ProcessHitGroups runs only
	        // after it finishes.
	        var animation = Effects.AnimationEffect.PlayBlocking(gameObject, explosionAnimationType);

			while (animation.MoveNext())
			{
				yield return null;
			}
		}

		ProcessHitGroups(reactions);
	}

    private bool ValidateAndPrepareTarget(GameObject target)
    {
        // Only objects tagged Bubble that carry a BubbleHit pass; each one is hit with the current
        // death effect.
        bool ready = false;

        if (target.CompareTag("Bubble"))
        {
            var hit = target.GetComponent<BubbleHit>();

            if (hit != null)
            {
                ready = true;
                hit.GetHit(deathAnimationType);
            }
        }

        return ready;
    }

	/// <summary>
	/// Default hooks give every group zero delay and leave the death effect unchanged.
	/// </summary>
	protected virtual float GetDelay(int index)
	{
		return 0f;
	}

	protected virtual void SetGroupBubbleDeathEffect(int index)
	{}
}
