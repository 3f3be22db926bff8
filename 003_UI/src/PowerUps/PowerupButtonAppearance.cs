/*
 * Renders a power-up button's charge. SetProgress either snaps to the charged state or runs a
 * single coroutine that eases the animator's Progress value toward the new amount over
 * secondsToFill while input is blocked. Drain records the current progress and spreads drain
 * particles over that same easing through a shared mutator listener. Further drains during one
 * sequence only add mutators and raise the particle floor. The class also scales the button out
 * and in along curves, and flies pooled trail particles from a world point to the button.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityCore.VFX;
using Util;

namespace PowerUps {
  public sealed class PowerUpButtonAppearance : MonoBehaviour, Registry.Blockade
    {
    private const string ANIMATOR_FIRED = "Fired";
    private const string ANIMATOR_HIDDEN = "Hidden";
    private const string ANIMATOR_CHARGED = "Charged";
    private const string ANIMATOR_DRAINED = "Drained";
    private const string ANIMATOR_PROGRESS = "Progress";

    public const float DEFAULT_TRANSITION_TIME = 0.2f;

    /// <summary>
    /// Used by GetFillAmount: below MAGIC_LIMIT the shown fill is scaled by MAGIC_MAX.
    /// </summary>
    private const float MAGIC_LIMIT = .9999f;
    private const float MAGIC_MAX = .9f;

    [SerializeField]
    private GameObject filledIcon;

    [SerializeField]
    private RectTransform fillLineTransform;

    [SerializeField]
    private Image fillImage;

    [SerializeField]
    private GameObject fillParticleTrail;

    [SerializeField]
    private Sound.SoundDefinition fillParticleSound;

    [SerializeField]
    private float secondsToFill;

    [SerializeField]
    private float fillParticleTime;

    [SerializeField, Tooltip("The amount of Particles you want for 0 to 1 (0 to 100%)")]
    private AnimationCurve drainParticleAmount;

    [SerializeField]
    private AnimationCurve hideCurve;

    [SerializeField]
    private AnimationCurve showCurve;
    
    [SerializeField]
    private UnityEngine.Events.UnityEvent onPowerUpDrainEvent;

    [SerializeField]
    private ParticleMutatorListener mutatorListener;

    private Animator animator;

    private Coroutine currentImageFiller;

    /// <summary>
    /// Reset to secondsToFill by every SetProgress below 1, so a new value restarts the ease inside
    /// the coroutine already running.
    /// </summary>
    private float remainingFillTime;
    private float progress;

    private bool hiding;

    private bool isDraining; // Only one instance is allowed per powerup button but all power ups particles are useful.
    private float drainAmount;
    /// <summary>
    /// Number of drains merged into the current sequence; the drain emits at least this many
    /// particles.
    /// </summary>
    private int drainerCount;

    private readonly GameObjectPool trailPool = new GameObjectPool();

    public Registry.BlockadeType BlockadeType
    {
      get
      {
        return Registry.BlockadeType.Input;
      }
    }

    public void Start()
    {
      animator = GetComponent <Animator>();

      GlobalState.EventService.AddEventHandler<Sequence.PrepareForBubblePartyEvent>(OnPrepareForBubbleParty);

      // Ten trail objects are made in advance for SpawnParticle.
      trailPool.Allocate(fillParticleTrail, 10);
    }
    
    public void SetProgress(float progress)
    {
      if (progress >= 1) 
      {
        // A running fill coroutine is stopped here, so its own blockade removal would never run;
        // it is removed here instead.
        if (currentImageFiller != null)
        {
          StopCoroutine(currentImageFiller);
          GlobalState.Blockade.Remove(this);
          currentImageFiller = null;
          isDraining = false;
        }

        SetFullyCharged();
      }
      else 
      {
        // Clamped to the range 0 to 1.
        this.progress = Mathf.Max(0, Mathf.Min(1, progress));
        remainingFillTime = secondsToFill;
        // Only one fill coroutine exists at a time; a running one picks up the new progress and
        // timer.
        currentImageFiller = currentImageFiller ?? StartCoroutine(UpdateFillImage());
      }
    }

    public void SetFullyCharged()
    {
      progress = 1f;
      filledIcon.SetActive(true);
      animator.SetBool(ANIMATOR_CHARGED, true);
      animator.SetFloat(ANIMATOR_PROGRESS, progress);
    }

    public void SetActivated()
    {
      animator.SetBool(ANIMATOR_CHARGED, false);

      GlobalState.EventService.AddEventHandler<PowerUpReturnedEvent>(OnPowerUpReturn);
      Hide(DEFAULT_TRANSITION_TIME);
    }

    public void Hide(float transitionTime)
    {
      StartCoroutine(ToggleVisibility(hideCurve, transitionTime));
      animator.SetBool(ANIMATOR_HIDDEN, true);
      hiding = true;
    }

    public void Show(float transitionTime)
    {
      StartCoroutine(ToggleVisibility(showCurve, transitionTime));
      animator.SetBool(ANIMATOR_HIDDEN, false);
      hiding = false;
    }

    public void Drain(ParticleMutator particleMutator)
    {
      // A hidden button ignores drains completely.
      if (!hiding)
      {
        if (isDraining)// Dont start a new sequence
        {
          mutatorListener.AddMutator(particleMutator);
          drainerCount++;
        }
        else if ( progress > 0) // Dont start a sequence with no power up progress
        {
          mutatorListener.AddMutator(particleMutator);
          isDraining = true;
          drainerCount = 1;
          // Captured before SetProgress(0) overwrites progress; the coroutine started below reads
          // it along with isDraining and drainerCount.
          drainAmount = progress;

          ResetFill();

          animator.SetTrigger(ANIMATOR_DRAINED);
          onPowerUpDrainEvent.Invoke();

          SetProgress(0);
        }
      }
    }

    public void Reset()
    {
      animator.SetTrigger(ANIMATOR_FIRED);
      ResetFill();
    }

    public void ResetFill()
    {
      fillImage.gameObject.SetActive(true);
      filledIcon.SetActive(false);
    }

    public void SpawnParticle(Vector3 sourcePosition)
    {
      // A hidden button spawns no particle and plays no sound.
      if (!hiding)
      {
        GameObject originParticle = trailPool.Get(fillParticleTrail);
        // Moved while inactive; AnimateParticlePath turns it back on at the new spot.
        originParticle.SetActive(false);
        originParticle.transform.position = sourcePosition;

        StartCoroutine(AnimateParticlePath(originParticle));

        GlobalState.SoundService.PlaySound(fillParticleSound);
      }
    }

    private IEnumerator UpdateFillImage()
    {
      // Drain Vfx
      float particlesToRelease = Mathf.Ceil(drainParticleAmount.Evaluate(drainAmount));
      particlesToRelease = Mathf.Max(particlesToRelease, drainerCount);
      float availableParticles = particlesToRelease;

      GlobalState.Blockade.Add(this);

      while (remainingFillTime > 0)
      {
        remainingFillTime = Mathf.Max(0, remainingFillTime - Time.deltaTime);
        animator.SetFloat(ANIMATOR_PROGRESS, GetFillAmount(progress, secondsToFill - remainingFillTime));
        
        if (isDraining)
        {
          // Emission keeps the share already emitted level with the share of time elapsed.
          // Example: 10 particles, 1 second fill, first frame after 0.3 s gives ceil(10*(1.0-0.7))
          // = 3.
          float drainTotal = Mathf.Max(Mathf.Ceil(drainParticleAmount.Evaluate(drainAmount)), drainerCount);
          availableParticles += drainTotal - particlesToRelease;
          particlesToRelease = drainTotal;
          float currentTimePercent = remainingFillTime / secondsToFill;
          float targetEmitPercent = availableParticles / particlesToRelease;
          int toEmit = Mathf.CeilToInt(particlesToRelease * (targetEmitPercent - currentTimePercent));

          if (toEmit > 0)
          {
            availableParticles -= toEmit;
            mutatorListener.AttachedParticleSystem.Emit(toEmit);
          }
        }
        
        yield return null;
      }
      
      // Particles not yet emitted when the timer ends are released at once.
      if (isDraining && availableParticles > 0)
      {
        mutatorListener.AttachedParticleSystem.Emit(Mathf.CeilToInt(availableParticles));
      }

      filledIcon.SetActive(progress >= 1);

      currentImageFiller = null;
      // Clearing this ends the drain sequence, so the next Drain starts a fresh one.
      isDraining = false;
      GlobalState.Blockade.Remove(this);
    }

    private IEnumerator ToggleVisibility(AnimationCurve curve, float transitionTime)
    {
      float time = 0;

      while (time <= transitionTime)
      {
        yield return null;
        time += Time.deltaTime;
        // The time ratio is capped at 1, so the final frame uses the curve's end value.
        float value = curve.Evaluate(Mathf.Min(1,time / transitionTime));

        transform.localScale = new Vector3(value, value, 1);
      }
    }

    private IEnumerator AnimateParticlePath(GameObject particle)
    {
      particle.SetActive(true);

      float time = fillParticleTime;
      float duration = 0;

      Vector3 origin = particle.transform.position;

      while (duration < time)
      {
        yield return null;
        // Lerps toward the button's current position on each frame, so it follows the button if
        // that moves; afterwards the particle is turned off and pooled.
        particle.transform.position = Vector3.Lerp(origin, transform.position, duration / time);

        duration += Time.deltaTime;
      }

      particle.SetActive(false);
      trailPool.Release(particle);
    }

    private float GetFillAmount(float progress, float currentFillTime)
    {
      //magic formula to get the best fill visually
      float sourceImage = progress <= MAGIC_LIMIT ? MAGIC_MAX : 1f;

      // The target is progress scaled by MAGIC_MAX below the limit and unscaled at full. Example:
      // progress 0.5 targets 0.45. The lerp starts from the image's current fill amount, with t
      // being elapsed time over secondsToFill.
      return Mathf.Lerp(fillImage.fillAmount, sourceImage * progress, currentFillTime / secondsToFill);
    }

    private void OnPrepareForBubbleParty()
    {
      // The bubble party hides the button and plays its fired animation.
      Hide(DEFAULT_TRANSITION_TIME);
      animator.SetTrigger(ANIMATOR_FIRED);
    }
    
    private void OnPowerUpReturn()
    {
      // One-shot: SetActivated registers this handler on every cast and it removes itself on the
      // first return.
      GlobalState.EventService.RemoveEventHandler<PowerUpReturnedEvent>(OnPowerUpReturn);
      Show(DEFAULT_TRANSITION_TIME);
    }
  }
}
