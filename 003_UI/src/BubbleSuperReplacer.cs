/*
 * Runs the same scan, paused dispatch and post-animation unpause flow as BubbleSuper, but each
 * group becomes a ReplaceReaction that turns bubbles into targetType. Target filtering drops
 * ceilings and any ignored types, and does not call GetHit or check tags.
 */
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using UnityEngine;
using PowerUps;
using Util;
using Reaction;

public class BubbleSuperReplacer : MonoBehaviour
{
    [SerializeField]
    protected BubbleType targetType;

    [SerializeField]
    protected BubbleType[] ignoredBubbles;

    protected Bubble model;

    protected CastingUtil.ScanFunction scanFunction;

    protected Animation.AnimationType deathAnimationType;
	protected Animation.AnimationType explosionAnimationType;

    protected void ProcessHit()
    {
        GlobalState.Instance.RunCoroutine(ProcessHitGroupsAfterAnimation(CreateReactions()));
    }

    /// <summary>
    /// Unpauses each reaction after the explosion animation, or at once when none is set.
    /// </summary>
    protected virtual void ProcessHitGroups(IEnumerable<ReplaceReaction> reactions)
    {
        foreach(var reaction in reactions)
        {
            reaction.Paused = false;
        }
    }

    protected virtual List<ReplaceReaction> CreateReactions()
    {
        var reactions = new List<ReplaceReaction>();
        float delay = 0f;
        int groupIndex = 0;

        foreach (var hitGroup in scanFunction())
        {
            // The group's death effect is set before its reaction is built, so subclasses can vary
            // it per group index.
            SetGroupBubbleDeathEffect(groupIndex);
            var reaction = new ReplaceReaction(GetTargetsForHitGroup(hitGroup), targetType)
            {
                Paused = true,
                Delay = delay
            };
            reactions.Add(reaction);
            // Dispatched with its Delay already set; the running total grows afterwards, so the
            // first group starts at zero.
            ReactionEvent.Dispatch(reaction);

			delay += GetDelay(groupIndex);
			++groupIndex;
        }

        return reactions;
    }

    /// <summary>
    /// Translates the super bubble's hitGroups from hit objects into the corresponding bubble models,
    /// filtering out any non-bubble objects as well as ceilings and ignored bubble types.
    /// </summary>
    /// <returns>The target bubble models.</returns>
    /// <param name="hitGroup">Hit group.</param>
    protected IEnumerable<Bubble> GetTargetsForHitGroup(IEnumerable<GameObject> hitGroup)
    {
        // Any object with a BubbleModelBehaviour is accepted, whatever its tag.
        return hitGroup
            .Select(hit => hit.GetComponent<BubbleModelBehaviour>())
            .Where(component => component != null)
            .Select(component => component.Model)
            .Where(bubble => bubble.type != BubbleType.Ceiling)
            .Where(bubble => ignoredBubbles.All(ignored => ignored != bubble.type));
    }

	private IEnumerator ProcessHitGroupsAfterAnimation(IEnumerable<ReplaceReaction> reactions)
	{
        if (explosionAnimationType != Animation.AnimationType.None)
		{
	        var animation = Effects.AnimationEffect.PlayBlocking(gameObject, explosionAnimationType);

			while (animation.MoveNext())
			{
				yield return null;
			}
		}

		ProcessHitGroups(reactions);
	}

    /// <summary>
    /// Default hooks give every group zero delay and keep the configured death effect.
    /// </summary>
    protected virtual float GetDelay(int index)
	{
		return 0f;
	}

	protected virtual void SetGroupBubbleDeathEffect(int index)
	{}
}
