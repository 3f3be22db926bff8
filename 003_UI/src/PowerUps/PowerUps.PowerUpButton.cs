using System.Collections;
using System.Collections.Generic;
using UI.Popup;
using Util;
using UnityEngine;
using Sequence;
using Sound;

namespace PowerUps
{
	/// <summary>
	/// The interface class connecting the game logic and GUI for powerups
	/// Connects the power up that the user clicks to power up logic execution other scripts
	/// Additionally connects fill_powerup purchases to the updateAnimation() function in PowerUpButtonAppearance
	/// </summary>
	public sealed class PowerUpButton : MonoBehaviour, Registry.Blockade
	{
		#region Constant paramaters

		/// <summary>
		/// A reference to what color the powerup visually is
		/// </summary>
		[SerializeField]
		private BubbleColor color;

		/// <summary>
		/// A reference to what BubbleType this powerup cares about
		/// </summary>
		[SerializeField]
		private BubbleType bubbleType;

		/// <summary>
		/// A reference to the powerups definition object
		/// </summary>
		[SerializeField]
		private PowerUpComboDefinition definition;

		/// <summary>
		/// Animator for ui parts of our powerups
		/// </summary>
		private PowerUpButtonAppearance appearance;

		/// <summary>
		/// The logic controiling our powerups
		/// </summary>
		private PowerUpLogic logic;

		[SerializeField]
		private SoundDefinition castSound;

		/// <summary>
		/// Weather or not our powerup is completely filled
		/// </summary>
		private bool full = false;

		/// <summary>
		/// The coroutine for filling our powerup for a payment
		/// </summary>
		private Coroutine fillRoutine;

		[SerializeField]
		private SoundDefinition fillSound;
		#endregion

		/// <summary>
		/// Whether or not to use the free cast 'fill' to fill the bar.
		/// </summary>
		private bool rewardFill;

		// Progress restored after a delay while the umbrella is active
		private float auxProgress;

		/// <summary>
		/// A standard getter for appearance
		/// </summary>
		public PowerUpButtonAppearance Appearance
		{
			get
			{
				return appearance;
			}
		}

		public void Start()
		{
			appearance = GetComponent<PowerUpButtonAppearance>();
			// Max is copied into the logic only once here, so it must be set before Start. Later
			// changes don't reach the logic.
			logic = Level.levelState.isLegacy ? new LegacyPowerUpLogic(bubbleType) : (PowerUpLogic)new NewPowerUpLogic(bubbleType);
			logic.Max = Max;
			logic.OnProgressChanged += SetChargeProgress;
			logic.OnBubblePopped += appearance.SpawnParticle;

			var eventService = GlobalState.EventService;
			eventService.AddEventHandler<PowerUpFillEvent>(OnPowerUpFill);
			eventService.AddEventHandler<PowerUpDrainEvent>(OnPowerUpDrain);
			eventService.AddEventHandler<Sequence.PrepareForBubblePartyEvent>(OnPrepareForBubbleParty);
		}

		public float Max { get; set; }

		//Registry.Blockade
		public BubbleColor PowerupColor
		{
			get
			{
				return color;
			}
		}

		public Registry.BlockadeType BlockadeType
		{
			get
			{
				return Registry.BlockadeType.Input;
			}
		}

		/// <summary>
		/// Called through UI event when player taps powerup button
		/// Uses current button appearance s behavior, updating the button or cheacking for
		/// pay to win scenario if applicable
		/// </summary>
		public void Activate()
		{
			var blockadeService = GlobalState.Blockade;
			// Taps do nothing while input is blocked, a turn is running or shot modifiers are
			// blocked.
			if (!blockadeService.InputBlocked && !blockadeService.TurnActive && !blockadeService.ShotModifiersBlocked)
			{ 
				// A reward fill casts without consuming meter progress, because Reset is skipped
				// for it.
				if (logic.Progress >= 1 || rewardFill)
				{
					PlaySoundEvent.Dispatch(castSound);
					GlobalState.EventService.Dispatch(new FTUE.PowerUpUsedEvent(this.definition.Type));
					GlobalState.EventService.Dispatch(new ActivatePowerUpEvent(color, definition));
					appearance.SetActivated();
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
					// The button blocks input while the popup is open. Both paying and closing
					// remove the blockade.
					GlobalState.Blockade.Add(this);

					var popupConfig = new FillPowerPopupConfig
					{
						cost = Util.SingletonBehaviour<GlobalState>.Instance.Config.purchasables.powerUpCost,
						color = color,
						fromTutorial = GlobalState.TutorialService.TutorialActive,
						Type = PopupType.FillPower,
						affirmativeActions = new List<System.Action> { PayFillPowerup, Unblock },
						closeActions = new List<System.Action> { Unblock }
					};

					GlobalState.PopupService.Enqueue(popupConfig);
				}
			}
		}

		/// <summary>
		/// Shows a full bar and raises the filled event without changing logic.Progress. The next
		/// Activate then casts.
		/// </summary>
		public void RewardFill()
		{
			rewardFill = true;
			appearance.SetProgress(1);
			OnFilled(false);
		}

		private void Unblock()
		{
			GlobalState.Blockade.Remove(this);
		}

		/// <summary>
		/// Clears the visuals, the logic and the full flag, so the next fill raises the filled
		/// event again.
		/// </summary>
		private void Reset()
		{
			appearance.Reset();
			logic.Reset();
			full = false;
		}

		/// <summary>
		/// Starts filling our powerup after a payment, unless it is already filling
		/// </summary>
		private void PayFillPowerup()
		{
			// A second payment while a fill is running starts no new fill.
			if (fillRoutine == null)
			{
				fillRoutine = StartCoroutine(FillPowerup());
			}
		}

		private IEnumerator FillPowerup()
		{
			var config = Util.SingletonBehaviour<GlobalState>.Instance.Config.powerUp;
			// The particle count scales with the remaining bubbles, clamped between the configured
			// minimum and maximum. For example, 12 remaining at ratio 0.5 gives 6, and from
			// progress 0.4 each step adds 0.1.
			var count = Mathf.Min(config.maximumFillParticles, Mathf.Max(config.minimumFillParticles, (int)(logic.RemainingBubbles * config.fillBubbleRatio)));
			var progress = logic.Progress;
			var rate = (1 - progress) / count;
			while (count-- > 0)
			{
				var centerOfScreen = CenterOfScreen;
				progress += rate;
				appearance.SpawnParticle(centerOfScreen);
				appearance.SetProgress(progress);

				yield return new WaitForSeconds(config.timeBetweenParticles);
			}
			// OnFilled(true) runs before logic.Progress is set, so full is already true. Any
			// OnFilled(false) caused by the progress change then does nothing.
			OnFilled(true);

			logic.Progress = 1;
			fillRoutine = null;
		}

		private void OnPowerUpFill(PowerUpFillEvent powerupEvent)
		{
			if (powerupEvent.PowerUpColor == color)
			{
				// Only the button whose colour matches the event is filled.
				appearance.SetProgress(1);
				OnFilled(false);
				logic.Progress = 1;
			}
		}

		/// <summary>
		/// Drains the meter when a drain reaching this colour comes (a whirlwind's), and updates
		/// the button's appearance
		/// </summary>
		private void OnPowerUpDrain(PowerUpDrainEvent powerUpDrainEvent)
		{
			// The handler removes itself and is added back either at once or after the 2-second
			// umbrella delay. Drains arriving in that window are ignored.
			// Color is treated as flags, so any shared bit drains this button.
			if ((powerUpDrainEvent.Color & color) > 0)
			{
				GlobalState.EventService.RemoveEventHandler<PowerUpDrainEvent>(OnPowerUpDrain);

				if (GlobalState.Level.IsUmbrellaActive())
				{
					// Saved before progress is zeroed below, then restored after the delay.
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
					GlobalState.EventService.AddEventHandler<PowerUpDrainEvent>(OnPowerUpDrain);

				appearance.Drain(powerUpDrainEvent.ParticleMutator);

				logic.Progress = 0;
			}

		}

		private void SetChargeProgress()
		{
			// OnFilled raises its event only once until Reset clears full.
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
				GlobalState.EventService.Dispatch(new FTUE.PowerUpFilledEvent(this.definition.Type, fromPurchase));
				PlaySoundEvent.Dispatch(fillSound);
			}
		}

		private void OnPrepareForBubbleParty()
		{
			// After bubble party preparation the meter stops following logic progress and pops.
			// The handler unsubscribes itself, so it runs only once.
			GlobalState.EventService.RemoveEventHandler<PrepareForBubblePartyEvent>(OnPrepareForBubbleParty);
			logic.OnProgressChanged -= SetChargeProgress;
			logic.OnBubblePopped -= appearance.SpawnParticle;
		}

		#region Class extras

		private void OnDestroy()
		{
			var eventService = GlobalState.EventService;
			eventService.RemoveEventHandler<PowerUpFillEvent>(OnPowerUpFill);
			eventService.RemoveEventHandler<PowerUpDrainEvent>(OnPowerUpDrain);
			eventService.RemoveEventHandler<PrepareForBubblePartyEvent>(OnPrepareForBubbleParty);
		}

		private Vector3 CenterOfScreen
		{
			get
			{
				// z is forced to 0 whatever the camera's depth.
				var centerOfScrenen = new Vector3(Screen.width / 2f, Screen.height / 2f);
				var centerOfScreenWorld = Level.MainCamera.ScreenToWorldPoint(centerOfScrenen);
				centerOfScreenWorld.z = 0;
				return centerOfScreenWorld;
			}
		}

		#endregion
	}
}
