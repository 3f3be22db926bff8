/*
 * Plays the glove's animation and sounds. PlayEffects records the explosion size, and after a
 * quarter-second delay it enables the fist collider and starts the spring animation. The big
 * explosion also gets a color-match animation. OnGloveHit disables the fist and fires the chosen
 * explosion trigger together with the hit sound. OnEffectEnded forwards to its subscribers.
 */
using UnityEngine;


public class BoxingGloveView : MonoBehaviour
{
    
    private const string MATCH_COLOR_TRIGGER_NAME = "matchColor";
    private const string GLOVE_SPRING_TRIGGER_NAME = "gloveSpring";
    private const string SMALL_EXPLOSION_TRIGGER_NAME = "smallExplosion";
    private const string BIG_EXPLOSION_TRIGGER_NAME = "bigExplosion";
    
   
    [SerializeField]
    private Animator animator;
    
    [SerializeField]
    private Collider2D fistCollider;
    
    [SerializeField]
    private Sound.SoundDefinition stretchSound;

    [SerializeField]
    private Sound.SoundDefinition hitSound;

    /// <summary>
    /// Chosen in PlayEffectsDelayed and used by PlayExplosionEffect: small selects smallExplosion,
    /// otherwise bigExplosion.
    /// </summary>
    private string explosionEffectTrigger;

    private bool useSmallExplosion;
    
    public event System.Action OnEffectEndedCallback;

    public void PlayEffects(bool useSmallExplosion)
    {
        this.useSmallExplosion=useSmallExplosion;
        Util.FrameUtil.AfterDelay(0.25f,PlayEffectsDelayed);
    }

    public void PlayEffectsDelayed()
    {
        fistCollider.enabled = true;
        
        if (useSmallExplosion)
        {
            explosionEffectTrigger = SMALL_EXPLOSION_TRIGGER_NAME;
        
        }
        else
        {
            explosionEffectTrigger = BIG_EXPLOSION_TRIGGER_NAME;
            PlayMatchColorEffect();
        }

        PlayGloveAnimation();
    }

    public void OnGloveHit()
    {
        // The fist is switched off first so it reports no further contacts.
        fistCollider.enabled=false;

        PlayExplosionEffect();
    }

    public void OnEffectEnded()
    {
        if (OnEffectEndedCallback != null)
        {
            OnEffectEndedCallback();
        }
    }

    private void PlayMatchColorEffect()
    {
        animator.SetTrigger(MATCH_COLOR_TRIGGER_NAME);
    }

    private void PlayGloveAnimation()
    {
        Sound.PlaySoundEvent.Dispatch(stretchSound);
        animator.SetTrigger(GLOVE_SPRING_TRIGGER_NAME);
    }

    private void PlayExplosionEffect()
    {
        Sound.PlaySoundEvent.Dispatch(hitSound);
        animator.SetTrigger(explosionEffectTrigger);
    }
}
