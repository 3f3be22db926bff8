/*
 * Sets the Spine skeleton's horizontal flip on a selected transition, combining the configured
 * flip with the power-up character's own flip.
 */
using UnityEngine;
using PowerUps;

public class SpineSetXOnTransition : SelectableTransitionBehaviour
{
    [SerializeField]
    private bool flipX;
    private PowerUpCharacterController character;
    private Spine.Skeleton skeleton;

    protected override void OnSetTransition(Animator animator)
    {
        Spine.Unity.SkeletonAnimator anim = null;
        PowerUpCharacterController cont = null;
        Spine.Skeleton skel = null;

        if (animator != null)
        {
            anim = animator.gameObject.GetComponent<Spine.Unity.SkeletonAnimator>();
            skel = anim != null ? anim.Skeleton : null;
            cont = animator.gameObject.GetComponent<PowerUpCharacterController>();
        }

        // Keeps the first non-null skeleton and character found, so later calls with a different
        // animator still act on them.
        skeleton = skeleton ?? skel;
        character = character ?? cont;
        bool characterFlipped = character != null && character.FlipX;

        if (skeleton != null)
        {
            // Acts as an exclusive-or: flipX true with a flipped character gives false, and either
            // one alone gives true.
            skeleton.FlipX = (flipX && !characterFlipped) || (!flipX && characterFlipped);
        }
    }
}
