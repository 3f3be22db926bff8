/*
 * Records each shot of a level and, on a won level, sends the gathered data as JSON in a
 * ROUND_MOVES analytics event. Start waits for SlideoutQueueCompleteEvent; OnLevelStart then finds
 * the AimLine and Level and runs SetupRecord on the next frame. SetupRecord initializes the data
 * and subscribes the recording handlers. Swaps, the booster and power-up colors collect per turn
 * until a fire copies them into a step and resets them. Level completion, won or lost, ends
 * recording by unsubscribing everything.
 */
using gs;
using gs.judi;
using Service;
using System.Collections.Generic;
using UnityEngine;
using Util;

namespace Analytics
{
	/// <summary>
	/// A Monobehaviour that records user gameplay data and dispatch it with an Event
	/// </summary>
	public sealed class AnalyticsGameplayData : MonoBehaviour
	{
		private const string ANALYTICS_DATA_ID = "ROUND_MOVES";

		private EventService eventService;

		private AimLine aimline;

		private Level level;


		private GameplayData gameplayData;
		/// <summary>
		/// Per-turn accumulators. They reset only when a fire is recorded.
		/// </summary>
		private int turnSwapCount = 0;
		private string turnBooster = string.Empty;
		private List<BubbleColor> turnPowerups = new List<BubbleColor>();

		/// <summary>
		/// Only fires from a shooter with a BubbleModelBehaviour are recorded; otherwise the turn's
		/// counts carry over to the next fire. For example, two swaps and then a fire give a step
		/// with swapCount 2, and the count resets to 0.
		/// </summary>
		private void OnBubbleFire(Vector2 position, AimLine line)
		{
			BubbleModelBehaviour shooter = line.shooterBubble.GetComponent<BubbleModelBehaviour>();
			if (shooter != null)
			{
				GameplayStep step = new GameplayStep()
				{
					Position = position,
					type = shooter.Model.type,
					swapCount = this.turnSwapCount,
					booster = this.turnBooster,
				};

				step.powerups.AddRange(this.turnPowerups);

				this.gameplayData.gameplaySteps.Add(step);

				this.turnSwapCount = 0;
				this.turnBooster = string.Empty;
				this.turnPowerups.Clear();
			}
		}

		private void OnSwapBubble()
		{
			this.turnSwapCount++;
		}

		private void OnBoosterEquipped(Analytics.Events.BoosterActivatedEvent gameEvent)
		{
			// Power-ups come through ActivatePowerUpEvent; no booster type stands for one.
			this.turnBooster = gameEvent.name;
		}

		private void OnPowerupApplied(PowerUps.ActivatePowerUpEvent gameEvent)
		{
			this.turnPowerups.Add(gameEvent.color);
		}

		private void OnCompleteLevel(LevelCompleteEvent gameEvent)
		{
			if (gameEvent.Won)
			{
				// The level number is written only when the level is won, just before the data is
				// serialized.
				gameplayData.levelNumber = gameEvent.number;
				var eventAction = new Dictionary<string, object>()
				{
					{ "data", JsonUtility.ToJson(gameplayData) }
				};

				GS.Api.Analytics.TrackEvent(ANALYTICS_DATA_ID, eventAction);
			}

			// Runs for losses too, so a lost level sends nothing and recording stops.
			this.StopRecord();
		}

		private void OnLevelStart()
		{
			this.eventService.RemoveEventHandler<Slideout.SlideoutQueueCompleteEvent>(this.OnLevelStart);
			this.aimline = FindObjectOfType<AimLine>();
			this.level = FindObjectOfType<Level>();
			// SetupRecord reads the Level's loader and the shot count one frame after this
			// handler.
			FrameUtil.OnNextFrame(this.SetupRecord);
		}

        private void SetInitialData()
        {
            this.gameplayData = GameplayData.CreateNew();
            this.gameplayData.levelMoveCount = Level.levelState.initialShotCount;
            this.gameplayData.levelSeed = this.level.Loader.Seed;

            // Precedence is more than one puzzle, then the VIP section, then a daily challenge,
            // then normal. A VIP level with two puzzles is recorded as BOSS_LEVEL.
            if (level.Loader.LevelData.Puzzles.Length > 1)
			{
				this.gameplayData.gameplayType = "BOSS_LEVEL";
			}
			else if (SingletonBehaviour<GlobalState>.Instance.CurrentGameSection == GameSection.Vip)
			{
				this.gameplayData.gameplayType = "VIP";
			}
			else if (GlobalState.DailyChallengeService.IsPlayingDailyChallenge)
			{
				this.gameplayData.gameplayType = "HS";
			}
			else
			{
				this.gameplayData.gameplayType = "NORMAL";
			}
		}

		private void SetupRecord()
		{
            this.SetInitialData();

			//Start Recording on first turn, by subscribing to events.
			this.aimline.Fire += this.OnBubbleFire;

			this.eventService.AddEventHandler<SwapBubblesEvent>(this.OnSwapBubble);
			this.eventService.AddEventHandler<Analytics.Events.BoosterActivatedEvent>(this.OnBoosterEquipped);
			this.eventService.AddEventHandler<PowerUps.ActivatePowerUpEvent>(this.OnPowerupApplied);
			this.eventService.AddEventHandler<LevelCompleteEvent>(this.OnCompleteLevel);
		}

		private void StopRecord()
		{
			// Relies on OnLevelStart having set aimline, which happens before SetupRecord
			// subscribes this handler.
			this.aimline.Fire -= this.OnBubbleFire;
			this.eventService.RemoveEventHandler<SwapBubblesEvent>(this.OnSwapBubble);
			this.eventService.RemoveEventHandler<Analytics.Events.BoosterActivatedEvent>(OnBoosterEquipped);
			this.eventService.RemoveEventHandler<PowerUps.ActivatePowerUpEvent>(OnPowerupApplied);
			this.eventService.RemoveEventHandler<LevelCompleteEvent>(this.OnCompleteLevel);
			this.eventService.RemoveEventHandler<Slideout.SlideoutQueueCompleteEvent>(this.OnLevelStart);
		}

		private void Start()
		{
			this.eventService = GlobalState.EventService;
			this.eventService.AddEventHandler<Slideout.SlideoutQueueCompleteEvent>(this.OnLevelStart);

		}
	}
}
