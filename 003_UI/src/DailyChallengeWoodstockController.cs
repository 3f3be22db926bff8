/*
 * Plays the daily challenge bird and hammer Spine animations for the event popup's idle, hit or
 * miss, and cooldown states. Every public method first calls SetActiveObjects, which shows or
 * hides the two objects, initialises their skeletons when needed and resets their position and
 * scale. It then sets tracks on the next frame. A hit or miss result runs the caller's callback
 * once, when the hammer track completes. On a hit the bird is also tweened sideways for some
 * result indices.
 */
using System;
using Spine;
using Sound;
using Spine.Unity;
using UnityEngine;
using Util;

public class DailyChallengeWoodstockController : MonoBehaviour {

    private const string animIdle = "bird_dc_Idle";
    private const string animMiss = "bird_dc_miss";
    private const string animMissImpact = "bird_dc_hammerfall_miss";
    private const string animHit = "bird_dc_hit";
    private const string animHitImpact = "bird_dc_hammerfall_hit";
    private const string animCooldown = "bird_dc_recovery";

    [SerializeField] private SkeletonAnimation woodstockAnimController;
    [SerializeField] private SkeletonAnimation hammerAnimController;

    [SerializeField] private SoundDefinition soundHitDefinition;
    [SerializeField] private SoundDefinition soundMissDefinition;
    [SerializeField] private SoundDefinition soundWhooshDefinition;
    /// <summary>
    /// Holds the last hit tween. SetActiveObjects resets the position directly and does not stop
    /// this tween.
    /// </summary>
    private GoTween tween;

    public void ShowIdle() {
        SetActiveObjects(true, false);
        // Track changes wait a frame after the objects are re-enabled and possibly reinitialised
        // by SetActiveObjects.
        FrameUtil.OnNextFrame(() => {
            woodstockAnimController.AnimationState.SetAnimation(0, animIdle, true);
        });
    }

    public void OnHighstrikerMatchResult(bool improvedScore, int highstrikerIndex, Action callback) {
        SetActiveObjects(true, true);
        // Index 2 is mirrored horizontally. The scale is applied after SetActiveObjects, which
        // would otherwise reset it to one.
        Vector3 scale = highstrikerIndex == 2 ? new Vector3(-1, 1, 1) : Vector3.one;
        woodstockAnimController.gameObject.transform.localScale = scale;
        hammerAnimController.gameObject.transform.localScale = scale;
        if (!improvedScore) {
            FrameUtil.OnNextFrame(() => {
                woodstockAnimController.AnimationState.SetAnimation(0, animMiss, false);
                hammerAnimController.AnimationState.SetAnimation(0, animMissImpact, false);
                PlaySoundEvent.Dispatch(soundMissDefinition);
                // Complete is subscribed once per result and the handler removes itself when it fires.
                SubscribeHammerCompleteOnce(callback);
            });
        } else {
            FrameUtil.OnNextFrame(() => {
                woodstockAnimController.AnimationState.SetAnimation(0, animHit, false);
                hammerAnimController.AnimationState.SetAnimation(0, animHitImpact, false);
                PlaySoundEvent.Dispatch(soundHitDefinition);
                // The whoosh sound is scheduled 2.5 after the hit sound, independently of the
                // animations.
                FrameUtil.AfterDelay(2.5f, () => PlaySoundEvent.Dispatch(soundWhooshDefinition) );
                SubscribeHammerCompleteOnce(callback);
            });

            // On a hit, index 1 and index 2 move the bird by a fixed relative offset over 0.1
            // after a 0.3 delay. Any other index leaves it at the origin.
            if (highstrikerIndex == 1) {
                tween = Go.to(woodstockAnimController.gameObject.transform, 0.1f, new GoTweenConfig().localPosition(new Vector3(0.643f, 0.17f), true).setDelay(0.3f));
                tween.play();
            } else if (highstrikerIndex == 2) {
                tween = Go.to(woodstockAnimController.gameObject.transform, 0.1f, new GoTweenConfig().localPosition(new Vector3(0.232f, 0f), true).setDelay(0.3f));
                tween.play();
            }
        }
    }
    
    /// <summary>
    /// Sets the recovery animation with a time scale of 0, which holds it on its first pose until
    /// OnCooldownEnded resumes it.
    /// </summary>
    public void ShowCooldown() {
        SetActiveObjects(true, false);
        FrameUtil.OnNextFrame(() => {
            woodstockAnimController.AnimationState.SetAnimation(0, animCooldown, false);
            woodstockAnimController.AnimationState.TimeScale = 0;
        });
    }

    /// <summary>
    /// Restores the time scale and replays recovery once, then queues the looping idle animation to
    /// follow it.
    /// </summary>
    public void OnCooldownEnded() {
        SetActiveObjects(true, false);
        FrameUtil.OnNextFrame(() => {
            woodstockAnimController.AnimationState.TimeScale = 1;
            woodstockAnimController.AnimationState.SetAnimation(0, animCooldown, false);
            woodstockAnimController.AnimationState.AddAnimation(0, animIdle, true, 0);
        });
    }


    /// <summary>
    /// The handler removes itself on the first Complete fired on the hammer state, so each result
    /// invokes the callback once. A second subscription made before that first completion would
    /// fire as well.
    /// </summary>
    private void SubscribeHammerCompleteOnce(Action callback) {
        Spine.AnimationState state = hammerAnimController.AnimationState;
        Spine.AnimationState.TrackEntryDelegate handler = null;
        handler = (trackEntry) => { state.Complete -= handler; callback(); };
        state.Complete += handler;
    }

    /// <summary>
    /// Initialize(true) runs for both skeletons if either AnimationState is null, so both are
    /// rebuilt together. Position and scale are then reset, which undoes a previous hit offset or
    /// mirroring.
    /// </summary>
    private void SetActiveObjects(bool showWoodstock, bool showHammer) {
        woodstockAnimController.gameObject.SetActive(showWoodstock);
        hammerAnimController.gameObject.SetActive(showHammer);

        if (woodstockAnimController.AnimationState == null || hammerAnimController.AnimationState == null) {
            woodstockAnimController.Initialize(true);
            hammerAnimController.Initialize(true);
        }


        woodstockAnimController.gameObject.transform.localPosition = Vector3.zero;
        hammerAnimController.gameObject.transform.localPosition = Vector3.zero;
        woodstockAnimController.gameObject.transform.localScale = Vector3.one;
        hammerAnimController.gameObject.transform.localScale = Vector3.one;
    }
}
