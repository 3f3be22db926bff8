/*
 * Drives one power-up button. Start picks the legacy or the new fill logic from the level state,
 * routes that logic's progress and pop callbacks to the appearance, and subscribes to fill, drain
 * and bubble-party events. Activate casts the power when the meter is full or reward-filled.
 * Otherwise it blocks input and queues a purchase popup, whose confirm runs an animated fill
 * coroutine. Drain events zero the meter, and an active umbrella restores it two seconds later.
 * The full flag makes the filled event and sound fire once per charge until Reset clears it.
 */
using UnityEngine;
using UnityCore.VFX;
using UI.Popup;
using System.Collections;
using System.Collections.Generic;
using Sequence;
using FTUE;
using System;
using Util;

namespace PowerUps {
  public sealed class PowerUpButton : MonoBehaviour, Registry.Blockade
    {
    [SerializeField]
    private BubbleColor color;

    [SerializeField]
    private BubbleType bubbleType;

    [SerializeField]
    private PowerUpComboDefinition definition;

    [SerializeField]
    private Sound.SoundDefinition castSound;

    [SerializeField]
    private Sound.SoundDefinition fillSound;

    private PowerUpButtonAppearance appearance;
    private PowerUpLogic logic;

    /// <summary>
    /// Guards OnFilled so PowerUpFilledEvent and the fill sound fire once per charge; only Reset
    /// clears it.
    /// </summary>
    private bool full;

    private Coroutine fillRoutine;

    /// <summary>
    /// Lets Activate cast without the logic being at 1; using it consumes the flag without
    /// resetting the logic, so earned progress is kept.
    /// </summary>
    private bool rewardFill;
    /// <summary>
    /// Progress saved before an umbrella-protected drain and written back after the delay.
    /// </summary>
    private float auxProgress;

    public PowerUpButtonAppearance Appearance { get { return appearance; } }

    /// <summary>
    /// Must be set before Start, which copies it into the logic.
    /// </summary>
    public float Max { get; set; }

    public BubbleColor PowerupColor { get { return color; } }

    public Registry.BlockadeType BlockadeType
    {
      get
      {
        return Registry.BlockadeType.Input;
      }
    }

    public void Start()
    {
      appearance = GetComponent<PowerUpButtonAppearance>();

      // The cast gives the conditional a common type.
      logic = Level.levelState.isLegacy ? (PowerUpLogic) new LegacyPowerUpLogic(bubbleType) : new NewPowerUpLogic(bubbleType);
      logic.Max = Max;
      // Both subscriptions use appearance, so it must be fetched first.
      logic.OnProgressChanged += SetChargeProgress;
      logic.OnBubblePopped += appearance.SpawnParticle;

      Service.EventService es = GlobalState.EventService;
      es.AddEventHandler<PowerUpFillEvent>(OnPowerUpFill);
      es.AddEventHandler<PowerUpDrainEvent>(OnPowerUpDrain);
      es.AddEventHandler<PrepareForBubblePartyEvent>(OnPrepareForBubbleParty);
    }

    public void Activate()
    {
      Service.BlockadeService blockade = GlobalState.Blockade;
      // Taps are ignored while input is blocked, a turn is active or shot modifiers are blocked.
      if (!blockade.InputBlocked && !blockade.TurnActive && !blockade.ShotModifiersBlocked)
      {
        if (logic.Progress >= 1f || rewardFill)
        {
          Sound.PlaySoundEvent.Dispatch(castSound);
          GlobalState.EventService.Dispatch(new PowerUpUsedEvent(definition.Type));
          GlobalState.EventService.Dispatch(new ActivatePowerUpEvent(color, definition));
          appearance.SetActivated();

          // A reward cast skips Reset, so the logic keeps its progress; the full flag is cleared.
          if (rewardFill)
          {
            rewardFill = false;
            full = false;
          }
          else 
          {
            Reset();
          }

          LogHelper.LogInfo(string.Format("PU activate {0}", color));
        }
        else
        {
          // The button blocks input while the popup is open; both confirm and close run Unblock,
          // and confirm starts the paid fill first.
          GlobalState.Blockade.Add(this);
          Service.PopupService popupService = GlobalState.PopupService;
          popupService.Enqueue(new FillPowerPopupConfig
          {
            cost = Util.SingletonBehaviour<GlobalState>.Instance.Config.purchasables.powerUpCost,
            color = color,
            fromTutorial = GlobalState.TutorialService.TutorialActive,
            Type = PopupType.FillPower,
            affirmativeActions = new List<Action> { PayFillPowerup, Unblock },
            closeActions = new List<Action> { Unblock }
          });
        }
      }
    }
    
    public void RewardFill()
    {
      rewardFill = true;
      appearance.SetProgress(1f);
      OnFilled(false);
    }

    private void Unblock()
    {
      GlobalState.Blockade.Remove(this);
    }

    private void Reset()
    {
      appearance.Reset();
      logic.Reset();
      full = false;
    }

    private void PayFillPowerup()
    {
      // A second confirm while a fill is running does nothing.
      if (fillRoutine == null)
      {
        fillRoutine = StartCoroutine(FillPowerup());
      }
    }

    private IEnumerator FillPowerup()
    {
      GameConfig.PowerUpConfig config = Util.SingletonBehaviour<GlobalState>.Instance.Config.powerUp;
      // Particle count is RemainingBubbles times fillBubbleRatio, clamped between the minimum and
      // maximum. Example: 12 remaining, ratio 0.5, limits 3 and 10 give 6 particles, each adding
      // (1 - progress)/6.
      int count = Mathf.Min(config.maximumFillParticles,
          Mathf.Max(config.minimumFillParticles, (int) (logic.RemainingBubbles * config.fillBubbleRatio)));
      float progress = logic.Progress;
      float rate = (1f - progress) / count;

      while (count-- > 0)
      {
        Vector3 centerOfScreen = CenterOfScreen;

        // The final step brings progress to 1, which makes SetProgress switch the appearance to
        // fully charged.
        progress += rate;

        appearance.SpawnParticle(centerOfScreen);
        appearance.SetProgress(progress);

        yield return new WaitForSeconds(config.timeBetweenParticles);
      }

      // Called before Progress is set, so the filled event is marked as a purchase; any later
      // OnFilled is ignored by the full flag.
      OnFilled(true);
      logic.Progress = 1f;

      fillRoutine = null;
    }


    private void OnPowerUpFill(PowerUpFillEvent powerupEvent)
    {
      // Only a fill event for this button's colour applies.
      if (powerupEvent.PowerUpColor == color)
      {
        appearance.SetProgress(1f);
        OnFilled(false);
        logic.Progress = 1;
      }
    }

    private void OnPowerUpDrain(PowerUpDrainEvent powerUpDrainEvent)
    {
      // The drain colour is a bit mask; a drain applies when it shares any bit with this button's
      // colour.
      if ((powerUpDrainEvent.Color & color) > 0)
      {
        //Only allow one drain event at a time
        //If we just reset a power with a drain event NEVER GET THAT AGAIN, it could fire for every enemy
        GlobalState.EventService.RemoveEventHandler<PowerUpDrainEvent>(OnPowerUpDrain);

        if (GlobalState.Level.IsUmbrellaActive())
        {
          // With an umbrella the meter still drains visibly now, then the saved progress is
          // restored two seconds later with a particle and a display refresh, and only then is the
          // handler re-added.
          auxProgress = logic.Progress;
          FrameUtil.AfterDelay(2f, () =>
          {
            logic.Progress = auxProgress;
            appearance.SpawnParticle(CenterOfScreen);
            SetChargeProgress();
            GlobalState.EventService.AddEventHandler<PowerUpDrainEvent>(OnPowerUpDrain);
          });
        }
        else
        {
          GlobalState.EventService.AddEventHandler<PowerUpDrainEvent>(OnPowerUpDrain);
        }

        appearance.Drain(powerUpDrainEvent.ParticleMutator);
        
        logic.Progress = 0;
      }
    }

    private void SetChargeProgress()
    {
      // Reaching 1 marks the charge full once; SetProgress with 1 or more then shows the charged
      // state.
      if (logic.Progress >= 1)
      {
        OnFilled(false);
      }

      appearance.SetProgress(logic.Progress);
    }

    private void OnFilled(bool fromPurchase)
    {
      if (!full)
      {
        full = true;
        GlobalState.EventService.Dispatch(new PowerUpFilledEvent(definition.Type, fromPurchase));
        Sound.PlaySoundEvent.Dispatch(fillSound);
      }
    }

    private void OnPrepareForBubbleParty()
    {
      //Only allow this event to fire once
      //Otherwise the bubble party power does the reset and then AGAIN your ACTUAL power gets reset at the end
      GlobalState.EventService.RemoveEventHandler<PrepareForBubblePartyEvent>(OnPrepareForBubbleParty);

      // From here on, pops no longer move this meter or spawn particles on it.
      logic.OnProgressChanged -= SetChargeProgress;
      logic.OnBubblePopped -= appearance.SpawnParticle;
    }

    private void OnDestroy()
    {
      Service.EventService es = GlobalState.EventService;
      es.RemoveEventHandler<PowerUpFillEvent>(OnPowerUpFill);
      es.RemoveEventHandler<PowerUpDrainEvent>(OnPowerUpDrain);
      es.RemoveEventHandler<PrepareForBubblePartyEvent>(OnPrepareForBubbleParty);
    }

    private Vector3 CenterOfScreen
    {
      get
      {
        // The screen centre is turned into a world point with z flattened to 0, as the source for
        // fill particles.
        Vector3 screenCenter = new Vector3(Screen.width / 2f, Screen.height / 2f);
        Vector3 worldCenter = Level.MainCamera.ScreenToWorldPoint(screenCenter);
        worldCenter.z = 0;
        return worldCenter;
      }
    }
  }
}
