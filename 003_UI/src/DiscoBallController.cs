/*
 * A power-up bubble that fires when a neighbouring bubble with a colour matches, or when the
 * bubble itself pops. It does not fire if it is invincible or was hit by a spike. Firing
 * dispatches an obstacle power-up event with its colour, unhooks the match and pop handlers, and
 * runs ProcessHit. CreateReactions turns each scan result into a delayed, paused pop reaction.
 */
using UnityEngine;

using System.Collections.Generic;
using Reaction;
using PowerUps;
using Sound;
using Util;

public class DiscoBallController : BubbleBoardSuper
{
    [SerializeField] private float delayReaction;
    private bool hitBySpike = false;

    #region BubbleBoardSuper
    protected override void Start()
    {
        // The scan is passed as a function and is only evaluated later, in CreateReactions. An
        // empty combo list is passed.
        Setup(() => CastingUtil.GetBubblesInScan(GetExplodeOrigin(), wx.PowerUpScanDefinition), wx, new List<PowerUpComboDefinition>());
        model = GetComponent<BubbleAttachments>().Model;
        model.OnPopped += OnPop;
        model.OnSnap += OnSnap;
        GlobalState.EventService.AddEventHandler<BubbleMatchedEvent>(OnMatch);
    }

    private void OnSnap(Bubble bubble, Bubble collidingBubble = null)
    {
        // A snap against a spike marks the ball, so that a later pop only unhooks its handlers.
        if (collidingBubble.type == BubbleType.Spike)
        {
            hitBySpike = true;
        }

        Bubble source = GetComponent<BubbleModelBehaviour>().Model;
        PlaySoundEvent.Dispatch(source.definition.Sounds.impact, SoundCategory.Game, 0f, 5);
    }

    protected override void OnDestroy()
    {
        // The null check covers a destroy that happens before Start assigned the model.
        if (model != null)
        {
            GlobalState.EventService.RemoveEventHandler<BubbleMatchedEvent>(OnMatch);
            model.OnPopped -= OnPop;
        }
    }

    #endregion

    #region Discover bomb methods
    private void OnMatch(BubbleMatchedEvent gameEvent)
    {
        if (!this.model.IsInvincible && this.model.ContainsNeighbor(gameEvent.Model, true) && gameEvent.Model.Color != BubbleColor.None)
        {           
            // Unsubscribes before firing, so a second neighbouring match cannot trigger the
            // power-up again.
            GlobalState.EventService.RemoveEventHandler<BubbleMatchedEvent>(OnMatch);
            OnMatchOrPop();
        }
    }

    private void OnPop(Bubble bubble)
    {
        if (!this.model.IsInvincible && !hitBySpike)
        {
            GlobalState.EventService.Dispatch(new BubbleSettlingEvent() { shooter = gameObject });
            OnMatchOrPop();
        } else
        {
            // Invincible or spike-hit pops only unhook the handlers, with no power-up.
            this.OnDestroy();
        }
    }

    private void OnMatchOrPop()
    {
        GlobalState.EventService.Dispatch(new ActivateObstaclePowerUpEvent(model.Color, this.comboDefinition));
        // OnDestroy is called here to unhook the handlers, not to destroy the object.
        this.OnDestroy();
        ProcessHit();
    }

    #endregion

    protected override List<PopReaction> CreateReactions()
    {
        List<PopReaction> reactionList = new List<PopReaction>();

        // Delays build up per group. With delayReaction 0.2 and GetDelay returning 0.1, the groups
        // get delays of 0.2, 0.3 and 0.4.
        float delay = delayReaction;
        int scanNumber = 0;
        foreach (var result in scanFunction())
        {
            // Sets the death effect for this scan group before its targets are gathered.
            SetGroupBubbleDeathEffect(scanNumber);
            PopReaction popReaction = new PopReaction(GetTargetsForHitGroup(result)) { Paused = true, Delay = delay };
            reactionList.Add(popReaction);

            delay += GetDelay(scanNumber);
            ++scanNumber;

            // Each reaction is dispatched paused, and it is also returned in the list.
            ReactionEvent.Dispatch(popReaction);
        }

        return reactionList;
    }
}
