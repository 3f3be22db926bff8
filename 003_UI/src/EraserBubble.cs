/*
 * A bubble that, when popped, clears every non-invincible bubble of its target colour inside a
 * fixed box around the game view. On pop it builds a match-pop reaction ordered by distance from
 * itself, dispatches it paused, adds itself to the blockade and triggers its pop animation.
 * EraseBoard later unpauses that reaction and plays the death animation with its blockers
 * registered. The blockade entry is released when the listeners are removed. A disconnected eraser
 * instead waits for its death and then triggers a destroy animation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Animation;
using Effects;
using Reaction;
using UnityEngine;

using Math = System.Math;

public class EraserBubble : BubbleModelBehaviour, Registry.Blockade
{
    private const string ANIMATOR_COLOR_INDEX = "ColorIndex";
    private const string ANIMATOR_ON_POP = "OnPop";

    /// <summary>
    /// The box is 3 by 3.25 world units, centred 0.6 units above the game view's transform.
    /// </summary>
    private const float CASTER_SIZE_X = 3f;
    private const float CASTER_SIZE_Y = 3.25f;
    private const float CASTER_OFFSET_Y = 0.6f;
    /// <summary>
    /// The area cast returns only colliders on layer 10.
    /// </summary>
    private const int LAYER_MASK = 1 << 10;

    [SerializeField] private Animator attachedAnimator;
    [SerializeField] private BubbleColor targetColor;
    [SerializeField] private AnimationType deathAnimation;

    /// <summary>
    /// Set by OnPop and unpaused by EraseBoard, so EraseBoard requires that a pop has already
    /// happened.
    /// </summary>
    private BubbleReaction pausedReaction;

    #region Blockade
    public Registry.BlockadeType BlockadeType
    {
        get { return Registry.BlockadeType.BossActions; }
    }
    #endregion

    public void EraseBoard()
    {
        pausedReaction.Paused = false;
        // The coroutine plays the death animation and registers its blockers on the death
        // sequence.
        IEnumerator coroutine = AnimationEffect.PlayAndRegister(gameObject, deathAnimation, GetComponent<BubbleDeath>().DeathSequence.RegisterBlockers);
        StartCoroutine(coroutine);
    }

    protected override void AddListeners()
    {
        Model.OnPopped += OnPop;
    }

    protected override void RemoveListeners()
    {
        Model.OnPopped -= OnPop;
        GlobalState.Blockade.Remove(this);
    }

    #region Event Responders
    private void OnPop(Bubble obj)
    {        
        // Blockers are registered before the reaction is built and dispatched, so the death
        // sequence waits on this object.
        GetComponent<BubbleDeath>().DeathSequence.RegisterBlockers(gameObject);
        pausedReaction = CreateReaction();
        pausedReaction.Paused = true;
        GlobalState.Blockade.Add(this);
        ReactionEvent.Dispatch(pausedReaction);

        attachedAnimator.SetTrigger(ANIMATOR_ON_POP);
    }
    #endregion

    private void Awake()
    {
        // The animator gets the enum's integer value. Start sets it again.
        attachedAnimator.SetInteger(ANIMATOR_COLOR_INDEX, (int)targetColor);
    }

    private void Start()
    {
        attachedAnimator.SetInteger(ANIMATOR_COLOR_INDEX, (int)targetColor);
        Model.OnDisconnected += OnDisconnected;
    }

    #region Disconnected callback
    private void OnDisconnected(Bubble obj)
    {
        // One-shot subscription: a disconnect hooks the death callback once.
        Model.OnDisconnected -= OnDisconnected;
        GetComponent<BaseBubbleDeath>().OnDie += OnDie;
    }

    private void OnDie(BubbleDeathType bubbleDeathType)
    {
        attachedAnimator.SetTrigger("Destroy");
    }
    #endregion

    private BubbleReaction CreateReaction()
    {
        Collider2D[] hits = DoAreaCast();
        List<BubbleDistanceSorter> bubbleSorters = CreateDistanceSortedList(hits);
        // Death animations go only to the matched targets; the eraser itself is inserted
        // afterwards, so it never receives GetHit.
        SetDeathAnimations(bubbleSorters);

        // The eraser comes first at distance 0, followed by the targets from nearest to farthest.
        bubbleSorters.Insert(0, new BubbleDistanceSorter(this, 0f));
        IEnumerable<Bubble> bubbleList = bubbleSorters.Select(sorter => sorter.behaviour.Model); 
        return new MatchPopReaction(Model, bubbleList);
    }

    private Collider2D[] DoAreaCast()
    {
        Vector2 castCenter = (Vector2)GlobalState.TransformService.Get(Registry.TransformUsage.GameView).position;
        castCenter.y += CASTER_OFFSET_Y;

        // These are half-extents of (1.5, 1.625). For a game view at (0, 2), the centre moves to
        // (0, 2.6), and the box spans (-1.5, 0.975) to (1.5, 4.225).
        Vector2 highPoint = new Vector2(CASTER_SIZE_X, CASTER_SIZE_Y) / 2;
        Vector2 lowPoint = highPoint * -1f;

        lowPoint += castCenter;
        highPoint += castCenter;

        return Physics2D.OverlapAreaAll(lowPoint, highPoint, LAYER_MASK);
    }

    private List<BubbleDistanceSorter> CreateDistanceSortedList(Collider2D[] hits)
    {
        Vector2 origin = this.transform.position;

        // The capacity is only a size guess. The matches list stops a bubble with several
        // colliders from being added twice.
        List<BubbleModelBehaviour> matches = new List<BubbleModelBehaviour>(hits.Length / 3);
        List<BubbleDistanceSorter> distanceSorters = new List<BubbleDistanceSorter>(hits.Length / 3);

        foreach (var hit in hits)
        {
            // Trigger colliders are skipped, so only solid colliders count.
            if (!hit.isTrigger)
            {
                BubbleModelBehaviour bubbleBehavior = hit.GetComponent<BubbleModelBehaviour>();
                if (bubbleBehavior != null && !bubbleBehavior.Model.IsInvincible &&
                    bubbleBehavior.Model.Color == targetColor && !matches.Contains(bubbleBehavior))
                {
                    Vector2 location = bubbleBehavior.transform.position;
                    // Squared distance gives the same order as true distance without a square
                    // root.
                    float distance = Vector2.SqrMagnitude(location - origin);
                    matches.Add(bubbleBehavior);
                    distanceSorters.Add(new BubbleDistanceSorter(bubbleBehavior, distance));
                }
            }
        }
        distanceSorters.Sort();

        return distanceSorters;
    }

    private void SetDeathAnimations(List<BubbleDistanceSorter> bubbleBehaviours)
    {
        BubbleHit hit = null;
        foreach (var bubble in bubbleBehaviours)
        {
            hit = bubble.behaviour.GetComponent<BubbleHit>();
            // Bubbles with no BubbleHit component are left alone.
            if (!object.ReferenceEquals(hit, null))
            {
                hit.GetHit(deathAnimation);
            }
        }
    }


    /// <summary>
    /// Sorts ascending by squared distance from the eraser. List.Sort is not stable, so equal
    /// distances keep no set order.
    /// </summary>
    private class BubbleDistanceSorter : IComparable<BubbleDistanceSorter>
    {
        public BubbleModelBehaviour behaviour;
        public float distance;

        public BubbleDistanceSorter(BubbleModelBehaviour behaviour, float distance)
        {
            this.behaviour = behaviour;
            this.distance = distance;
        }

        public int CompareTo(BubbleDistanceSorter other)
        {
            return this.distance.CompareTo(other.distance);
        }
    }
}
