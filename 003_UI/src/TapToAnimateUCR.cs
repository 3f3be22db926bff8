/*
 * Plays a one-shot Spine animation on track 0 when clicked, then goes back to the looping
 * animation that was playing before.
 */
using Spine;
using Spine.Unity;
using UnityEngine;

public class TapToAnimateUCR : MonoBehaviour
{
	[SpineAnimation("", "skeletonDataAsset")]
	public string animationToPlay;

    private SkeletonGraphic character;

    private string originalAnimation;

    private bool animating = false;

    public void Start()
    {
		character = GetComponent<SkeletonGraphic>();
    }

	/// <summary>
	/// Unity calls this only when the mouse is released over the same collider it was pressed on.
	/// </summary>
	private void OnMouseUpAsButton()
	{
		Animate();
	}

    private void Animate()
	{
        if (!animating)
        {
            // Track 0 must already be playing an animation, or GetCurrent returns null here.
            originalAnimation = character.AnimationState.GetCurrent(0).Animation.Name;
            character.AnimationState.Complete += OnAnimationComplete;
            character.AnimationState.SetAnimation(0, animationToPlay, false);
            // The flag drops taps made while the one-shot animation plays, so the saved original
            // animation isn't overwritten.
            animating = true;
        }
	}
	
	public void OnAnimationComplete(TrackEntry entry)
	{
		// The handler removes itself so that later completions of the looping animation don't fire
		// it again.
		character.AnimationState.Complete -= OnAnimationComplete;
        character.AnimationState.SetAnimation(0, originalAnimation, true);
        animating = false;
	}
}
