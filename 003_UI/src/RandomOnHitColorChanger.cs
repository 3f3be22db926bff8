using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using Effects;


public sealed class RandomOnHitColorChanger : BaseColorChangeObstacle {
    [SerializeField]
    private List<Animation.AnimationType> bumpAnimations;
    [SerializeField]
    private Sound.SoundDefinition rollSound;
    [SerializeField]
    private Sound.SoundDefinition cascadeMatchSound;
    private List<Bubble> temporaryConnections = new List<Bubble>();
    private Bubble snappedBubble;
    private static System.Random random = new System.Random((int)Util.DateTimeUtil.GetUnixTime());

    private List<BubbleColor> bubbleColors = new List<BubbleColor>();
    private List<BubbleColor> initialDiceColors = new List<BubbleColor>();
    
    private Model.ColorCycleDefinition colorsDefinition;

    //Needs to roll as part of EndOfRoundPhase
    private bool isRolling;

    void Start () 
    {
        GlobalState.EventService.AddEventHandler<EndOfRoundPhaseEvent>(OnEndOfRoundPhase);
        GlobalState.EventService.AddEventHandler<LevelIntroCompleteEvent>(OnLevelLoaded);
        
        ResetAllAvailableColors();
	}

    public void SetInitialColor(BubbleColor initialColor)
    {
        color = initialColor;
        Model.Color = color;
    }

    private void OnLevelLoaded()
    {
        foreach(var kvp in Level.levelState.currentPuzzleColorTotals)
        {
            if(kvp.Value > 0 && bubbleColors.IndexOf(kvp.Key) <= -1)   bubbleColors.Add(kvp.Key);
        }
        initialDiceColors = colorsDefinition.colors.Select(i => (BubbleColor)(1 << i)).ToList();

        GlobalState.EventService.RemoveEventHandler<LevelIntroCompleteEvent>(OnLevelLoaded);
    }

    private void ResetAllAvailableColors()
    {
        bubbleColors.Clear();
        for (int i = 0; i < 6; ++i)
        {
            bubbleColors.Add((BubbleColor)(1 << i));
        }
    }

    private void UpdateColors()
    {
        ResetAllAvailableColors();
        foreach(var kvp in Level.levelState.currentPuzzleColorTotals)
        {
            if(kvp.Value == 0 || initialDiceColors.IndexOf(kvp.Key) <= -1)
            {
                bubbleColors.Remove(kvp.Key);
            }
        }

        if(bubbleColors.Count > 1)  bubbleColors.Remove(color);
    }

    public override void SetNextColor()
    {
        UpdateColors();
        color = bubbleColors.Count <= 0 ? color : bubbleColors[random.Next(bubbleColors.Count)];
        Model.Color = color;
        animator.SetTrigger("FinishRoll");
        StartCoroutine(CheckPostRollMatch());
    }

    public void SetColorList(Model.ColorCycleDefinition ColorCycleDefinition)
    {
        colorsDefinition = ColorCycleDefinition;
    }

    private IEnumerator CheckPostRollMatch()
    {
        Model.State = BubbleState.Locked;
        AttachTouchingBubbles();
        yield return null;
        if (Model.CheckForMatches())
        {
            //match found
            Sound.PlaySoundEvent.Dispatch(cascadeMatchSound);

            int colorIndex = (int)Mathf.Round(Mathf.Log((int)color, 2));
            var animation = AnimationEffect.PlayBlocking(gameObject, bumpAnimations[colorIndex]);
            yield return null;
            while (animation.MoveNext())    yield return null;
        }
        else
        {
            DetachTouchingBubbles();
            Model.OnSnap += OnSnap;
        }

        // Unlocked unless the match it rolled into has popped it meanwhile.
        if (Model.State == BubbleState.Locked) Model.State = BubbleState.Alive;
        GlobalState.Blockade.Remove(this);
        isRolling = false;
    }

    protected override void AddListeners()
    {
        base.AddListeners();
		Model.OnSnap += OnSnap;
    }

    protected override void RemoveListeners()
    {
        base.RemoveListeners();
        Model.OnSnap -= OnSnap;
		GlobalState.EventService.RemoveEventHandler<EndOfRoundPhaseEvent>(OnEndOfRoundPhase);
		GlobalState.EventService.RemoveEventHandler<LevelIntroCompleteEvent>(OnLevelLoaded);
		RemoveMatchHandlers();
        animator.enabled = false;
    }

    private void OnSnap(Bubble receivingBubble, Bubble collidingBubble) {
        snappedBubble = collidingBubble;
        var evtService = GlobalState.EventService;
        evtService.AddEventHandler<Reaction.ReactionEvent>(OnReactionEvent);
        evtService.AddEventHandler<NoMatchEvent>(OnNoMatch);
    }

    private void OnReactionEvent(Reaction.ReactionEvent gameEvent) {
        if (gameEvent.reaction.GetType() == typeof(Reaction.MatchPopReaction)) {
            var reaction = (Reaction.BubbleReaction) gameEvent.reaction;
            if (reaction.Bubbles != null && reaction.Bubbles.Contains(snappedBubble)) {
                if (reaction.Bubbles.Contains(Model)) {
                    RemoveMatchHandlers();
                } else {
                    Roll();
                }
            }
        }
    }

    private void OnNoMatch(NoMatchEvent gameEvent) {
        if (gameEvent.initiator == snappedBubble || gameEvent.initiator == Model) {
            Roll();
        }
    }

    private void Roll() {
        isRolling = true;
        Model.OnSnap -= OnSnap;
        Sound.PlaySoundEvent.Dispatch(rollSound);
        animator.SetTrigger("Roll");
        RemoveMatchHandlers();
    }

    private void RemoveMatchHandlers() {
        var evtService = GlobalState.EventService;
        evtService.RemoveEventHandler<Reaction.ReactionEvent>(OnReactionEvent);
        evtService.RemoveEventHandler<NoMatchEvent>(OnNoMatch);
        snappedBubble = null;
    }

    private void OnEndOfRoundPhase(EndOfRoundPhaseEvent gameEvent) {
		if (isRolling && gameEvent.Activity == EndOfRoundActivity.Dice) { //dice phase
			GlobalState.Blockade.Add(this);
            SetNextColor();
		}
    }

    private void AttachTouchingBubbles()
    {
        if(Model.touching.Count > 0)
        {
#if UNITY_EDITOR
            Debug.Log("<color=#00FFFF>Attaching Touching Bubbles</color>");
#endif
            foreach(var bubble in Model.touching)
            {
                if (!Model.ContainsNeighbor(bubble) && Model.IsMatching(bubble))
                {
                    temporaryConnections.Add(bubble);
                    Model.Connect(bubble);
                }                
            }
            Model.MinimizeDistanceFromRoot();
            Model.SortNeighbors();
        }
    }

    private void DetachTouchingBubbles()
    {
        if(temporaryConnections.Count > 0)
        {
#if UNITY_EDITOR
            Debug.Log("<color=#00FFFF>Detaching Touching Bubbles</color>");
#endif
            foreach (var bubble in temporaryConnections)
            {
                if(Model.ContainsNeighbor(bubble))
                {
                    Model.Disconnect(bubble);
                    Model.touching.Add(bubble);
                }
            }
            Model.MinimizeDistanceFromRoot();
            Model.SortNeighbors();
        }
        temporaryConnections.Clear();
    }
}
