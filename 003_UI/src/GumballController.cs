/*
 * Gumball obstacle that fires once, either when it is popped or when a bubble next to or touching
 * it is matched, as long as that matched bubble is not a gumball. Firing pauses the boss, adds a
 * blockade for input and end of round, marks the model as root, and plays its animation and sound.
 * After set delays it runs matches among its neighbours, unless a spike struck it, and culls
 * itself. The blockade is lifted after one second, and effectedFired makes any later pop or match
 * do nothing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Model;
using UnityEngine;
using Util;
using Random = UnityEngine.Random;

public class GumballController : BubbleModelBehaviour, Registry.Blockade
{
    public GameObject
        spriteDestroy;

    public float
        delayStartMatch,
        delayDropGumball;
    
    public GameObject
        spriteGameObject;

    public Sound.PlaySoundClip
        sndGumballMachine;

    private bool
        hitBySpike,
        effectedFired;

    private Animator
        animator;

    private BubbleDeath
        bubbleDeath;

    private IEnumerable<Bubble> GetAllNeightbor
    {
        // Concat is lazy, so a caller that stores this sequence sees the neighbours as they are
        // when it is enumerated, not when it was obtained.
        get { return Model.NeighborList.Concat( Model.touching ); }
    }

    #region Blockade Members

    public Registry.BlockadeType BlockadeType {
        get { return Registry.BlockadeType.Input | Registry.BlockadeType.EndOfRound; }
    }

    #endregion
    

    protected override void Initialize()
    {
        animator = GetComponentInChildren<Animator>();
        bubbleDeath = GetComponent<BubbleDeath>();
        Destroy( spriteDestroy );
    }

    protected override void AddListeners()
    {
        bubbleDeath.OnDie += OnDie;
        Model.OnPopped += OnPopHandler;
        Model.OnSnap += OnSnap;
        GlobalState.EventService.AddEventHandler<BubbleMatchedEvent>( OnMatchHandler );
    }

    protected override void RemoveListeners()
    {
        bubbleDeath.OnDie -= OnDie;
        Model.OnPopped -= OnPopHandler;
        Model.OnSnap -= OnSnap;
        GlobalState.EventService.RemoveEventHandler<BubbleMatchedEvent>( OnMatchHandler );
    }

    private void OnSnap( Bubble bubble, Bubble collidingBubble = null )
    {
        // This flag only suppresses the neighbour match pass in FireEffect; the drop and cull
        // still happen.
        if ( collidingBubble != null && collidingBubble.type == BubbleType.Spike )
        {
            hitBySpike = true;
        }
    }

    private void OnDie( BubbleDeathType obj )
    {
        if ( obj == BubbleDeathType.Cull )
        {
            spriteGameObject.SetActive( false );
        }
    }

    private void OnPopHandler( Bubble model )
    {
        if ( !effectedFired )
        {
            FireEffect( GetAllNeightbor );
        }
    }

    private void OnMatchHandler( BubbleMatchedEvent evt )
    {
        // Matches of gumball bubbles are ignored, so one gumball never fires another through this
        // handler.
        if ( !effectedFired && evt.Model.type != BubbleType.Gumball && evt.Model.NeighborList.Concat( evt.Model.touching ).Contains( Model ) )
        {
            // An invincible gumball ignores neighbour matches, but a pop still fires it.
            if ( Model.IsInvincible ) {
                return;
            }
            
            FireEffect( GetAllNeightbor );
        }
    }

    private void FireEffect( IEnumerable<Bubble> bubbleList )
    {
        GlobalState.EventService.Dispatch<StopBossEvent>( new StopBossEvent() );
        GlobalState.Blockade.Add( this );
        effectedFired = true;
        Model.IsRoot = true;
        animator.SetTrigger( "Activate" );
        sndGumballMachine.Play();
        
        if ( !hitBySpike )
        {
            // bubbleList is enumerated only when this callback runs, after delayStartMatch.
            FrameUtil.AfterDelay( delayStartMatch, () => FireMultiMatch( bubbleList ) );
        }
        
        FrameUtil.AfterDelay( delayDropGumball, () =>
                                                {
                                                    // Root status is cleared just before the cull
                                                    // reaction, so the model stops counting as root as
                                                    // it drops.
                                                    Model.IsRoot = false;
                                                    Reaction.ReactionEvent.Dispatch( new Reaction.CullReaction( Model ) );
                                                } );
        
        // This fixed one-second removal is independent of the other two delays; if either delay is
        // longer, its callback runs after input is unblocked.
        FrameUtil.AfterDelay( 1f, () => GlobalState.Blockade.Remove( this ) );
    }

    private void FireMultiMatch( IEnumerable<Bubble> bubbles )
    {
        // Colours are processed in this fixed order, and every neighbour of a given colour runs
        // CheckForMatches(2). Neighbours with any colour not listed are skipped.
        BubbleColor[] colors = new[]
                               {
                                   BubbleColor.Blue,
                                   BubbleColor.Red,
                                   BubbleColor.Yellow,
                                   BubbleColor.Green,
                                   BubbleColor.Purple,
                                   BubbleColor.Pink
                               };
        
        foreach ( var bubbleColor in colors )
        {
            foreach ( var bubble in bubbles.Where( m => m.Color == bubbleColor ) )
            {
                bubble.CheckForMatches( 2 );
            }
        }
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        // This pairs with the StopBossEvent in FireEffect, but it is dispatched even if the
        // gumball never fired.
        GlobalState.EventService.Dispatch<ResumeBossEvent>( new ResumeBossEvent() );
    }
}
