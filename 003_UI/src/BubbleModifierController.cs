using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the shot modifiers (boosters, power-ups) waiting for the next shot. Each one carries an
/// overlay animation that rides on the shooter bubble; when the bubble is fired, every modifier
/// converts it and is then removed.
/// </summary>
public class BubbleModifierController : MonoBehaviour
{
    private sealed class ShotModifier
    {
        public Action<GameObject> modify;
        public GameObject animation;
    }

    private readonly Dictionary<ShotModifierType, ShotModifier> modifiers = new Dictionary<ShotModifierType, ShotModifier>();

    private GameObject shooter;

    protected void Start()
    {
        GlobalState.EventService.AddEventHandler<SetShooterBubbleEvent>(this.OnSetShooterBubble);
        GlobalState.EventService.AddEventHandler<BubbleFiringEvent>(this.OnBubbleFiring);
    }

    protected void OnDestroy()
    {
        GlobalState.EventService.RemoveEventHandler<SetShooterBubbleEvent>(this.OnSetShooterBubble);
        GlobalState.EventService.RemoveEventHandler<BubbleFiringEvent>(this.OnBubbleFiring);
    }

    /// <summary>
    /// Adds a modifier for the next shot, replacing one of the same type.
    /// </summary>
    public void Add(Action<GameObject> modifier, ShotModifierType type, GameObject animation, Color[] colors)
    {
        this.Remove(type);
        this.modifiers[type] = new ShotModifier { modify = modifier, animation = animation };
        this.AttachAnimation(animation);
        GlobalState.EventService.Dispatch(new AddShotModifierEvent(type, colors));
    }

    public void Remove(ShotModifierType type)
    {
        ShotModifier modifier;
        if (this.modifiers.TryGetValue(type, out modifier))
        {
            this.modifiers.Remove(type);
            GlobalState.EventService.Dispatch(new RemoveShotModifierEvent(type, modifier.animation, this.shooter));
        }
    }

    private void OnSetShooterBubble(SetShooterBubbleEvent gameEvent)
    {
        this.shooter = gameEvent.bubble;
        foreach (ShotModifier modifier in this.modifiers.Values)
        {
            this.AttachAnimation(modifier.animation);
        }
    }

    private void OnBubbleFiring(BubbleFiringEvent gameEvent)
    {
        // The modifiers convert the fired bubble, then each is removed; the animation flies with it.
        var types = new List<ShotModifierType>(this.modifiers.Keys);
        foreach (ShotModifierType type in types)
        {
            this.modifiers[type].modify(gameEvent.bubble);
        }

        foreach (ShotModifierType type in types)
        {
            this.Remove(type);
        }
    }

    private void AttachAnimation(GameObject animation)
    {
        if (animation != null && this.shooter != null)
        {
            animation.transform.SetParent(this.shooter.transform, false);
            animation.transform.localPosition = Vector3.zero;
        }
    }
}
