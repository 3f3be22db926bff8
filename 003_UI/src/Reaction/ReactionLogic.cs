/*
 * Queues game reactions raised by events and plays them out over frames, moving each from pending
 * to preparing to running. The first queued reaction, or a settled bubble, starts one coroutine
 * that holds a Reactions blockade, sends StartReactionsEvent after a frame end, then each frame
 * hands pending reactions to Prepare by priority. A ready reaction's Run coroutine is started, and
 * it leaves the running list on completion; once every list is empty the coroutine sends
 * ReactionsFinishedEvent and drops the blockade.
 */
using System.Collections;
using System.Collections.Generic;
using Event;
using Registry;
using Service;
using UnityEngine;

namespace Reaction {
  public class ReactionLogic : MonoBehaviour, Blockade {
    #region Blockade
    public BlockadeType BlockadeType { get { return BlockadeType.Reactions; } }
    #endregion

    private readonly List<GameReaction> pending  = new List<GameReaction>();
    private readonly List<GameReaction> preparing = new List<GameReaction>();
    private readonly List<GameReaction> running  = new List<GameReaction>();

    private Coroutine   reactionCoroutine;
    
    private CullReaction genericCullReaction;

    private int ReactionCount { get { return pending.Count + preparing.Count + running.Count; } }

    protected void Start() {
      GlobalState.EventService.AddEventHandler<ReactionEvent>(OnReaction);
      GlobalState.EventService.AddEventHandler<BubbleSettledEvent>(BeginProcessing);
      GlobalState.EventService.AddEventHandler<CullBubbleEvent>(OnCullBubble);
    }

    private void OnReaction(ReactionEvent gameEvent) {
      AddReaction(gameEvent.reaction);
    }

    private void OnCullBubble(CullBubbleEvent gameEvent) {
      // Cull events that arrive before the current cull reaction leaves pending are merged into
      // that one reaction.
      if (genericCullReaction == null) {
        genericCullReaction = new CullReaction(gameEvent.Model);
        AddReaction(genericCullReaction);
      } else {
        genericCullReaction.Add(gameEvent.Model);
      }
    }

    private void AddReaction(GameReaction reaction) {
      pending.Add(reaction);

      // Only a reaction entering an idle queue starts processing; the running loop picks up the
      // rest.
      if (ReactionCount == 1) {
        BeginProcessing();
      }
    }

    private void BeginProcessing() {
      // The null check keeps one coroutine, so a call while one runs does nothing.
      reactionCoroutine = reactionCoroutine ?? StartCoroutine(ProcessReactions());
    }

    private IEnumerator ProcessReactions() {
      GlobalState.Blockade.Add(this);

      var waitForEndOfFrame = new WaitForEndOfFrame();
      yield return waitForEndOfFrame;

      EventService eventService = GlobalState.EventService;
      eventService.Dispatch<StartReactionsEvent>(new StartReactionsEvent());

      while (ReactionCount > 0) {
        yield return waitForEndOfFrame;
        StartPendingReactions();
        yield return null;
      }

      // Cleared before the finished event, so a handler that adds a reaction starts a fresh
      // coroutine.
      reactionCoroutine = null;

      eventService.Dispatch<ReactionsFinishedEvent>(new ReactionsFinishedEvent());
      GlobalState.Blockade.Remove(this);
    }

    private void StartPendingReactions() {
      while (pending.Count > 0) {
        pending.SortOn(item => item.Priority);
        var reaction = pending[0];

        preparing.Add(reaction);
        // Once the batched cull reaction leaves pending, later cull events start a new one.
        if (reaction == genericCullReaction) {
          genericCullReaction = null;
        }

        reaction.OnReady += OnReactionReady;
        reaction.Prepare();

        pending.RemoveAt(0);
      }
    }

    private void OnReactionReady(GameReaction reaction) {
      reaction.OnReady -= OnReactionReady;
      reaction.OnComplete += OnReactionComplete;

      preparing.Remove(reaction);
      running.Add(reaction);

      StartCoroutine(reaction.Run());
    }

    private void OnReactionComplete(GameReaction reaction) {
      reaction.OnComplete -= OnReactionComplete;
      running.Remove(reaction);
    }
  }
}
