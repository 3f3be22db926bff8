/*
 * Obstacle bubble that counts down turns and dispatches a rainbow PowerUpDrainEvent when they run
 * out. Firing a bubble while it is active in the play area arms it for the next end-of-round
 * phase. In the Whirlwind phase it registers itself as a blockade, counts down one turn, and waits
 * for its own sequence item to finish. Then it unblocks and, at zero turns, pops itself. Popping
 * or disconnecting the model drops every subscription and the blockade entry.
 */
using Event;
using Reaction;
using Registry;
using Service;
using Sequence;
using Modifiers;
using UnityCore.VFX;
using Util;

public sealed class WhirlwindObstacle : BubbleModelBehaviour, Blockade, ITurnCounter
{
  const string ANIMATOR_TURNS_REMAINING = "turnsRemaining";
  const string ANIMATOR_PULSE = "pulse";

#pragma warning disable 0649
  [UnityEngine.SerializeField] UnityEngine.Animator attachedAnimator;
  [UnityEngine.SerializeField] UnityEngine.TextMesh textField;
  [UnityEngine.SerializeField] GravityWellParticleMutator gravityWell;
  [UnityEngine.SerializeField] Sound.SoundDefinition countDownSound;
#pragma warning restore 0649

  /// <summary>
  /// Stays -1 until SetTurnCount gives a value; Start pushes the current value to the animator
  /// either way.
  /// </summary>
  int remainingTurns = -1;

  public BlockadeType BlockadeType
  {
    // Both flags combined, so while registered the obstacle reports end-of-round and input.
    get { return BlockadeType.EndOfRound | BlockadeType.Input; }
  }

  public void SetTurnCount(int count)
  {
    remainingTurns = count;
    textField.text = remainingTurns.ToString();
    attachedAnimator.SetInteger(ANIMATOR_TURNS_REMAINING, remainingTurns);
  }

  protected override void AddListeners()
  {
    Model.OnPopped += OnBreak;
    Model.OnDisconnected += OnBreak;

    GlobalState.EventService.AddEventHandler<BubbleFiredEvent>(OnBubbleFired);
  }

  /// <summary>
  /// Also removes handlers that are only added mid-round, since a break can happen between arming
  /// and sequence completion.
  /// </summary>
  protected override void RemoveListeners()
  {
    Model.OnPopped -= OnBreak;
    Model.OnDisconnected -= OnBreak;

    var eventService = GlobalState.EventService;
    eventService.RemoveEventHandler<BubbleFiredEvent>(OnBubbleFired);
    eventService.RemoveEventHandler<SequenceItemCompleteEvent>(OnSequenceComplete);
    eventService.RemoveEventHandler<EndOfRoundPhaseEvent>(OnEndOfRoundPhase);
    GlobalState.Blockade.Remove(this);
  }

  void OnBreak(Bubble bubble)
  {
    RemoveListeners();
  }

  void OnBubbleFired()
  {
    if (isActiveAndEnabled && MathUtil.IsInActivePlayArea(transform))
      GlobalState.EventService.AddEventHandler<EndOfRoundPhaseEvent>(OnEndOfRoundPhase);
  }

  void OnEndOfRoundPhase(EndOfRoundPhaseEvent gameEvent)
  {
    if (gameEvent.Activity != EndOfRoundActivity.Whirlwind)
      return;

    // Unsubscribes even when the checks below fail, so an obstacle that has left the play area is
    // not counted down later without a new firing.
    GlobalState.EventService.RemoveEventHandler<EndOfRoundPhaseEvent>(OnEndOfRoundPhase);
    if (isActiveAndEnabled && MathUtil.IsInActivePlayArea(transform))
    {
      var eventService = GlobalState.EventService;

      GlobalState.Blockade.Add(this);
      eventService.AddEventHandler<SequenceItemCompleteEvent>(OnSequenceComplete);

      // Example: 3 turns become 2, and only the sound and pulse play. 1 becomes 0, so the drain is
      // dispatched here and the pop follows in OnSequenceComplete.
      SetTurnCount(remainingTurns - 1);
      Sound.PlaySoundEvent.Dispatch(countDownSound);

      if (remainingTurns <= 0)
      {
        // With the umbrella active, the drain targets the umbrella's gravity well instead of this
        // obstacle's own.
        if (GlobalState.Level.IsUmbrellaActive())
        {
          var umbrella = GlobalState.TransformService.Get(TransformUsage.Umbrella);
          var wellMutator = umbrella.GetComponentInChildren<GravityWellParticleMutator>();
          eventService.Dispatch(new PowerUpDrainEvent(BubbleColor.Rainbow, wellMutator));
        }
        else
          eventService.Dispatch(new PowerUpDrainEvent(BubbleColor.Rainbow, gravityWell));
      }

      attachedAnimator.SetTrigger(ANIMATOR_PULSE);
    }
  }

  void OnSequenceComplete(SequenceItemCompleteEvent completeEvent)
  {
    // Only the sequence item for this obstacle's own object ends its blockade; other completions
    // are ignored.
    if (completeEvent.item == gameObject)
    {
      GlobalState.EventService.RemoveEventHandler<SequenceItemCompleteEvent>(OnSequenceComplete);
      if (remainingTurns <= 0)
        ReactionEvent.Dispatch(new PopReaction(Model));
      GlobalState.Blockade.Remove(this);
    }
  }

  void Start()
  {
    // Rotational strength equals the world x position, so an obstacle left of the origin gets a
    // negative value.
    gravityWell.RotationalStrength = transform.position.x;
    attachedAnimator.SetInteger(ANIMATOR_TURNS_REMAINING, remainingTurns);
    attachedAnimator.SetTrigger(ANIMATOR_PULSE);
  }
}
