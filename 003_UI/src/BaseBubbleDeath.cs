using System;
using System.Collections;
using System.Collections.Generic;
using Animation;
using Effects;
using UnityEngine;

/// <summary>
/// Ends a bubble's view: on death it tells listeners, reports the bubble destroyed and, once every
/// blocking effect (a death animation) has finished, destroys the object.
/// </summary>
public class BaseBubbleDeath : BubbleModelBehaviour
{
    /// <summary>
    /// Objects whose end the death waits for; each is done once destroyed.
    /// </summary>
    protected readonly List<GameObject> blockingOnDeath = new List<GameObject>();

    private BubbleDeathSequence deathSequence;

    [SerializeField]
    private Sound.SoundDefinition deathSound;

    [SerializeField]
    private int score;

    private readonly List<KeyValuePair<BubbleDeathType, IEnumerator>> effects = new List<KeyValuePair<BubbleDeathType, IEnumerator>>();

    private bool dead;

    private BubbleDeathType deathType;

    public event Action<BubbleDeathType> OnDie;

    /// <summary>
    /// Takes the blockers (e.g. effects played on this bubble) that the death waits for.
    /// </summary>
    public BubbleDeathSequence DeathSequence
    {
        get
        {
            if (this.deathSequence == null)
            {
                this.deathSequence = new BubbleDeathSequence(this.blockingOnDeath);
            }
            return this.deathSequence;
        }
    }

    /// <summary>
    /// Kills the bubble of the given view through its death component, or destroys a view that
    /// has none.
    /// </summary>
    public static void KillBubble(GameObject bubble, BubbleDeathType type)
    {
        if (bubble == null)
        {
            return;
        }
        BaseBubbleDeath death = bubble.GetComponent<BaseBubbleDeath>();
        if (death != null)
        {
            death.Kill(type);
        }
        else
        {
            Destroy(bubble);
        }
    }

    /// <summary>
    /// The death animation played when the bubble dies that way (pop or fall); the death is held
    /// until it ends.
    /// </summary>
    public void AddBlockingEffect(GameObject parent, AnimationType animationType, BubbleDeathType type)
    {
        this.effects.Add(new KeyValuePair<BubbleDeathType, IEnumerator>(type, AnimationEffect.PlayAndRegister(parent, animationType, this.DeathSequence.RegisterBlockers)));
    }

    private void Kill(BubbleDeathType type)
    {
        if (this.dead)
        {
            return;
        }
        this.dead = true;
        this.deathType = type;
        if (Model != null && Model.IsAlive)
        {
            if (type == BubbleDeathType.Pop)
            {
                Model.Pop();
            }
            else
            {
                Model.MakeBubbleFall();
            }
        }
        this.Die(type);
    }

    protected virtual void Die(BubbleDeathType type)
    {
        if (this.OnDie != null)
        {
            this.OnDie(type);
        }
        GlobalState.EventService.Dispatch(new BubbleDestroyedEvent(this.Score, this.gameObject, type));
        foreach (KeyValuePair<BubbleDeathType, IEnumerator> effect in this.effects.FindAll(effect => effect.Key == type))
        {
            GlobalState.Instance.StartCoroutine(effect.Value);
        }
        GlobalState.Instance.StartCoroutine(this.WaitForBlockers());
    }

    protected void PlayDefinedDeathSound()
    {
        if (this.deathSound != null)
        {
            Sound.PlaySoundEvent.Dispatch(this.deathSound);
        }
    }

    protected void DispatchScoreEvent()
    {
        if (Model != null)
        {
            global::Event.BubbleScoreEvent.Dispatch(Model, this.Score);
        }
    }

    /// <summary>
    /// The points this bubble is worth: its own when set, else the tuned points for a pop (clear)
    /// or a fall (cull).
    /// </summary>
    private int Score
    {
        get
        {
            if (this.score != 0)
            {
                return this.score;
            }
            Service.ScoreTuningService tuning = GlobalState.ScoreTuningService;
            if (tuning == null)
            {
                return 0;
            }
            return this.deathType == BubbleDeathType.Pop ? tuning.ptsClear : tuning.ptsCull;
        }
    }

    private IEnumerator WaitForBlockers()
    {
        // A blocker is registered a frame after its effect starts.
        yield return null;
        yield return null;
        while (this.blockingOnDeath.Exists(blocker => blocker != null))
        {
            yield return null;
        }
        if (this != null)
        {
            Destroy(this.gameObject);
        }
    }
}
