/*
 * Turns a bubble into a TV screen that takes the colour of a bubble snapping onto it and then pops
 * matches of that colour. OnSnap records the pending colour, joins the global blockade and starts
 * the hit animation. The colour change is only dispatched once both the hit animation (via
 * OnHitAnimationFinished) and the reaction chain (OnReactionsFinished) have completed, whichever
 * comes second. ChangeColor then applies the colour, plays the screen trigger, queues a pop
 * reaction and leaves the blockade. The transition and fired-hit flags are reset only by
 * OnEndOfRoundDone.
 */
using System.Collections.Generic;

using UnityEngine;

using Reaction;

public class TVBubbleController : BubbleModelBehaviour, Registry.Blockade
{
    private const string START_TRANSITION_TRIGGER = "hitAnimation";
    private const string BLUE_SCREEN_TRIGGER = "blueScreen";
    private const string GREEN_SCREEN_TRIGGER = "greenScreen";
    private const string PINK_SCREEN_TRIGGER = "pinkScreen";
    private const string PURPLE_SCREEN_TRIGGER = "purpleScreen";
    private const string RED_SCREEN_TRIGGER = "redScreen";
    private const string YELLOW_SCREEN_TRIGGER = "yellowScreen";
    private const string RAINBOW_SCREEN_TRIGGER = "rainbowScreen";
    /// <summary>
    /// Minimum match-list size, TV included, for a full match pop.
    /// </summary>
    private const int MATCH_THRESHOLD = 3;
    /// <summary>
    /// Seconds a detached death effect lives before being destroyed.
    /// </summary>
    private const float DEATH_EFFECT_DURATION = 1.5f;


    #region INSPECTOR VARIABLES
    [SerializeField]
    private Animator animator;

    [SerializeField]
    private GameObject blueDeathEffect,
    greenDeathEffect,
    pinkDeathEffect,
    purpleDeathEffect,
    redDeathEffect,
    yellowDeathEffect,
    rainbowDeathEffect;
    
    /// <summary>
    /// Bubble types whose snapping never starts a colour transition.
    /// </summary>
    [SerializeField]
    private List<BubbleType> dontReactOnSnap;

    [SerializeField]
    private Sound.SoundDefinition staticSound;
    
    [SerializeField]
    private Sound.SoundDefinition changeColorSound;
    #endregion

    #region PRIVATE VARIABLES
    private Dictionary<BubbleColor, string> screenTriggersDictionary;
    private Dictionary<BubbleColor, GameObject> deathEffectsDictionary;
    
    /// <summary>
    /// Colour waiting to be applied; None means no change is pending, and it is cleared once
    /// ChangeColor applies it.
    /// </summary>
    private BubbleColor nextColor;

    private Service.EventService eventService;

    /// <summary>
    /// True when the snap came from the last fired bubble, which lets PopCluster pop that bubble
    /// even when no match forms.
    /// </summary>
    private bool hitByFiredBubble;
    /// <summary>
    /// Stays true until end of round, so each TV starts at most one snap transition per round.
    /// </summary>
    private bool transitionTriggered;
    private bool hitAnimationFinished;
    private bool reactionsFinished;

    /// <summary>
    /// Model of the most recently fired bubble, compared against snapping bubbles in OnSnap.
    /// </summary>
    private Bubble firedBubbleModel;
    #endregion


    #region SETTERS AND GETTERS
    /// <summary>
    /// While registered, this TV holds off boss actions, camera pans and the end of round until its
    /// colour change finishes.
    /// </summary>
    public Registry.BlockadeType BlockadeType => Registry.BlockadeType.BossActions | Registry.BlockadeType.CameraPan | Registry.BlockadeType.EndOfRound;
    #endregion


    #region MONODEVELOP METHODS
    protected override void Initialize()
    {
        nextColor = BubbleColor.None;

        eventService = GlobalState.EventService;

        hitByFiredBubble = false;
        transitionTriggered = false;
        hitAnimationFinished = false;
        reactionsFinished = false;

        screenTriggersDictionary = new Dictionary<BubbleColor, string>(7) 
        {
            { BubbleColor.Blue, BLUE_SCREEN_TRIGGER },
            { BubbleColor.Green, GREEN_SCREEN_TRIGGER },
            { BubbleColor.Pink, PINK_SCREEN_TRIGGER },
            { BubbleColor.Purple, PURPLE_SCREEN_TRIGGER },
            { BubbleColor.Red, RED_SCREEN_TRIGGER },
            { BubbleColor.Yellow, YELLOW_SCREEN_TRIGGER },
            { BubbleColor.Rainbow, RAINBOW_SCREEN_TRIGGER }
        };

        // Rainbow has no death effect, so this map holds six entries against the seven screen
        // triggers.
        deathEffectsDictionary = new Dictionary<BubbleColor, GameObject>(6) 
        {
            { BubbleColor.Blue, blueDeathEffect },
            { BubbleColor.Green, greenDeathEffect },
            { BubbleColor.Pink, pinkDeathEffect },
            { BubbleColor.Purple, purpleDeathEffect },
            { BubbleColor.Red, redDeathEffect },
            { BubbleColor.Yellow, yellowDeathEffect }
        };
    }

    protected override void AddListeners()
    {
        Model.OnSnap   += OnSnap;
        Model.OnPopped += OnPopped;

        eventService.AddEventHandler<BubbleFiredEvent>(OnBubbleFired);
        eventService.AddEventHandler<ChangeTVColorEvent>(ChangeColor);

        eventService.AddEventHandler<Event.ReactionsFinishedEvent>(OnReactionsFinished);
        eventService.AddEventHandler<EndOfRoundDoneEvent>(OnEndOfRoundDone);
    }

    private void OnBubbleFired(BubbleFiredEvent bubbleFiredEvent)
    {
        firedBubbleModel = bubbleFiredEvent.bubble.GetComponent<BubbleAttachments>().Model;
    }

    /// <summary>
    /// Starts a transition only when CanChangeColorOnSnap allows it; the new colour is applied
    /// later, not here.
    /// </summary>
    private void OnSnap(Bubble bubble, Bubble collidingBubble)
    {
        if (CanChangeColorOnSnap(collidingBubble))
        {
            if (collidingBubble == firedBubbleModel)
            {
                hitByFiredBubble = true;
            }

            // Joins the blockade before animating so the round cannot end mid-transition;
            // ChangeColor or RemoveListeners takes it out again.
            GlobalState.Blockade.Add(this);
            transitionTriggered = true;
            hitAnimationFinished = false;
            // Clearing both completion flags makes the change wait for the animation and reactions
            // that follow this snap, not ones left over from earlier.
            reactionsFinished = false;

            Sound.PlaySoundEvent.Dispatch(staticSound);

            nextColor = collidingBubble.Color;

            animator.SetTrigger(START_TRANSITION_TRIGGER);
        }
    }

    private bool CanChangeColorOnSnap(Bubble collidingBubble)
    {
        return Model.Active      &&
               !transitionTriggered &&
               !collidingBubble.IsInvincible    &&
               collidingBubble.Color != BubbleColor.None &&
               !dontReactOnSnap.Contains(collidingBubble.type);
    }

    /// <summary>
    /// Public so the hit animation can call it when it ends; dispatches the change only if
    /// reactions already finished.
    /// </summary>
    public void OnHitAnimationFinished()
    {
        hitAnimationFinished = true;

        if (reactionsFinished && nextColor != BubbleColor.None)
        {
            eventService.Dispatch<ChangeTVColorEvent>(new ChangeTVColorEvent(nextColor));
        }
    }

    /// <summary>
    /// Mirror of OnHitAnimationFinished: the second of the two to arrive sends the event.
    /// transitionTriggered is checked here because reactions finish every turn, not only after a
    /// snap.
    /// </summary>
    private void OnReactionsFinished()
    {
        reactionsFinished = true;

        if (transitionTriggered && hitAnimationFinished && nextColor != BubbleColor.None)
        {
            eventService.Dispatch<ChangeTVColorEvent>(new ChangeTVColorEvent(nextColor));
        }
    }

    /// <summary>
    /// Runs on every ChangeTVColorEvent, so every TV listening on the shared event service takes
    /// the dispatched colour, if active and not invincible.
    /// </summary>
    private void ChangeColor(ChangeTVColorEvent changeTVColorEvent)
    {
        if (CanChangeColor())
        {
            Model.Color = changeTVColorEvent.color;
            nextColor = BubbleColor.None;

            // A rainbow colour is replaced at once by a concrete colour, so the screen trigger and
            // match pop use that colour.
            if (Model.Color == BubbleColor.Rainbow)
            {
                SetRandomColor();
            }

            Sound.PlaySoundEvent.Dispatch(changeColorSound);

            animator.SetTrigger(screenTriggersDictionary[Model.Color]);

            PopCluster();
        }

        // Leaves the blockade even when the colour could not be changed, so the blockade is always
        // released.
        GlobalState.Blockade.Remove(this);
    }

    /// <summary>
    /// Prefers a colour already in the TV's match list; e.g. neighbours Red, Red and Blue give
    /// {Red, Blue}, one chosen at random. Otherwise it falls back to the level's colours minus None
    /// and Rainbow.
    /// </summary>
    private void SetRandomColor()
    {
        var matchList = Model.GetMatchList();
        var colorList = new List<BubbleColor>();

        foreach (var bubble in matchList)
        {
            if (bubble != Model && !colorList.Contains(bubble.Color))
            {
                colorList.Add(bubble.Color);
            }
        }

        if (colorList.Count > 0)
        {
            Model.Color = colorList[Random.Range(0, colorList.Count)];
            return;
        }

        var availableColors = Level.levelState.AvailableColors;
        availableColors.RemoveAll((BubbleColor item) => item == BubbleColor.None || item == BubbleColor.Rainbow);

        Model.Color = availableColors[Random.Range(0, availableColors.Count)];
    } 

    /// <summary>
    /// With three or more matching bubbles the whole cluster pops; e.g. two matches after a shot
    /// pop only the fired bubble, and two after any other snap pop nothing.
    /// </summary>
    private void PopCluster()
    {
        var clusterList = Model.GetMatchList();

        if (clusterList.Count >= MATCH_THRESHOLD)
        {
            var popReaction = new MatchPopReaction(Model, clusterList);
            ReactionEvent.Dispatch(popReaction);
        }
        else if (hitByFiredBubble)
        {
            var pop = new PopReaction(new List<Bubble>(1){ firedBubbleModel });
            ReactionEvent.Dispatch(pop);
        }
    }

    private bool CanChangeColor()
    {
        return Model.Active    &&
               !Model.IsInvincible;
    }

    /// <summary>
    /// Re-arms the TV for the next round.
    /// </summary>
    private void OnEndOfRoundDone()
    {
        hitByFiredBubble = false;
        transitionTriggered = false;
    }

    protected override void RemoveListeners()
    {
        // Leaving the blockade here keeps a removed TV from holding the round open.
        GlobalState.Blockade.Remove(this);

        Model.OnSnap   -= OnSnap;
        Model.OnPopped -= OnPopped;

        eventService.RemoveEventHandler<BubbleFiredEvent>(OnBubbleFired);
        eventService.RemoveEventHandler<ChangeTVColorEvent>(ChangeColor);

        eventService.RemoveEventHandler<Event.ReactionsFinishedEvent>(OnReactionsFinished);
        eventService.RemoveEventHandler<EndOfRoundDoneEvent>(OnEndOfRoundDone);
    }

    /// <summary>
    /// Shows the death effect for the TV's colour; None shows nothing.
    /// </summary>
    private void OnPopped(Bubble bubble)
    {
        if (Model.Color != BubbleColor.None)
        {
            GameObject effect = deathEffectsDictionary[Model.Color];
            // Unparenting lets the effect outlive the popped bubble until its timed destroy.
            effect.transform.SetParent(null);
            effect.SetActive(true);

            Destroy(effect, DEATH_EFFECT_DURATION);
        }
    }
    #endregion
}
