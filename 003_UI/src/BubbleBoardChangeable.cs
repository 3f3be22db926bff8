/*
 * A board bubble that, besides the base snap-or-pop burst set up from wx, flips its power-up to
 * the opposite entry of possibleDefinitions. Firing a bubble while this one sits in the active
 * play area arms an end-of-round handler. In the nondestructive phase that handler removes itself,
 * and if the bubble is still alive and in play it swaps the scan, effects and precursors through
 * Reset, plays the rotate sound and triggers the animation. In boss levels the animator starts
 * inactive until the level intro completes.
 */
using System.Collections.Generic;
using Util;
using UnityEngine;
using PowerUps;
using Sound;
using Service;
using UnityEngine.SceneManagement;

[RequireComponent(typeof(Animator))]
public class BubbleBoardChangeable : BubbleBoardSuper
{
    private const string ANIMATE_ROTATE = "Rotate";
	private const string ANIMATE_START_INACTIVE = "StartInactive";

    /// <summary>
    /// None and West both equal 0, so the values run from 0 to 5 and serve directly as indexes into
    /// possibleDefinitions.
    /// </summary>
    public enum HexDirection { None = 0, West = 0, NorthWest, NorthEast, East, SouthEast, SouthWest };

    [SerializeField] private SoundDefinition rotateSoundDefinition;
    [SerializeField] private HexDirection definitionIndex;
    [SerializeField] private List<PowerUpComboDefinition> possibleDefinitions = new List<PowerUpComboDefinition>();
    /// <summary>
    /// Read on every use, so the scan lambda built at rotation follows later rotations;
    /// definitionIndex must stay within the list's range.
    /// </summary>
    protected PowerUpComboDefinition powerUpDefinition { get { return possibleDefinitions[(int)definitionIndex]; } }

    protected override void Start()
    {
        base.Start();
		
		EventService eventService = GlobalState.EventService;
        eventService.AddEventHandler<BubbleFiredEvent>(OnBubbleFiredEvent);
		
		string sceneName = SceneManager.GetActiveScene().name;
        if (sceneName.Contains("BossLevel"))
		{
			GetComponent<Animator>().SetBool(ANIMATE_START_INACTIVE, true);
			
			eventService.AddEventHandler<LevelIntroCompleteEvent>(OnBossLevelStepChanged);
		}
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        EventService eventService = GlobalState.EventService;
        eventService.RemoveEventHandler<BubbleFiredEvent>(OnBubbleFiredEvent);
        eventService.RemoveEventHandler<EndOfRoundPhaseEvent>(OnEndOfRoundPhase);
        eventService.RemoveEventHandler<LevelIntroCompleteEvent>(OnBossLevelStepChanged);
    }

    private void OnBubbleFiredEvent()
    {
        if (MathUtil.IsInActivePlayArea(transform))
        {
            // Removed again in the nondestructive end-of-round phase or in OnDestroy.
            GlobalState.EventService.AddEventHandler<EndOfRoundPhaseEvent>(OnEndOfRoundPhase);
        }
    }
	
	private void OnBossLevelStepChanged()
	{
		GlobalState.EventService.RemoveEventHandler<LevelIntroCompleteEvent>(OnBossLevelStepChanged);
		
		GetComponent<Animator>().SetBool(ANIMATE_START_INACTIVE, false);
	}

    private void OnEndOfRoundPhase(EndOfRoundPhaseEvent phaseEvent)
    {
        if (phaseEvent.Activity == EndOfRoundActivity.Nondestructive)
        {
            GlobalState.EventService.RemoveEventHandler<EndOfRoundPhaseEvent>(OnEndOfRoundPhase);
            if (MathUtil.IsInActivePlayArea(transform) && model.State == BubbleState.Alive)
            {
                // Adding half the count and wrapping picks the opposite entry: with six
                // definitions, index 1 becomes 1 + 3 = 4, and index 4 becomes 7 % 6 = 1.
                definitionIndex += (int)possibleDefinitions.Count / 2;
                definitionIndex = (HexDirection)((int)definitionIndex % possibleDefinitions.Count);
                Reset(() => { return CastingUtil.GetBubblesInScan(GetExplodeOrigin(), powerUpDefinition.PowerUpScanDefinition); }, powerUpDefinition);
                PlaySoundEvent.Dispatch(rotateSoundDefinition);
                GetComponent<Animator>().SetTrigger(ANIMATE_ROTATE);
            }
        }
    }

    private void Reset(CastingUtil.ScanFunction callback, PowerUpComboDefinition definition)
    {
        scanFunction = callback;
        deathAnimationType = definition.DeathEffectType;
        explosionAnimationType = definition.ExplosionEffectType;
        powerUpScanDefinition = definition.PowerUpScanDefinition;
        precursorDefinitions.Clear();
    }
}
