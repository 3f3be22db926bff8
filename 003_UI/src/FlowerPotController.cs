/*
 * A flower-pot bubble that takes the colour of the first neighbouring coloured match. It records
 * that colour, announces it as added, sets the animator's colour and plays a reveal sound. The
 * model's colour changes only in FinishColorChange. That method is public and guarded, so repeated
 * calls do nothing. It runs at the latest when this bubble's destroyed event arrives, and it
 * announces the colour as removed.
 */
using UnityEngine;

using Animation;
using Model;
using Sound;

public class FlowerPotController : BubbleModelBehaviour
{
    private const string FLOWER_COLOR = "Color";
    private const string START_DESTROY = "Destroy";

    [SerializeField] private Animator animator;
    [SerializeField] private SoundDefinition revealSoundDefinition;
    private BubbleColor color;

    public void FinishColorChange()
    {
        // The guard makes a second call a no-op, so the removal event is sent at most once per
        // colour change.
        if (Model.Color != color)
        {
            Model.Color = color;
            BaseBubbleColorEvent<RemoveBubbleColorEvent>.Dispatch(color);
        }
    }

    protected override void AddListeners()
    {
        Service.EventService eventService = GlobalState.EventService;
        eventService.AddEventHandler<BubbleMatchedEvent>(OnMatch);
        eventService.AddEventHandler<BubbleDestroyedEvent>(OnBubbleDestroyed);
    }

    protected override void RemoveListeners()
    {
        Service.EventService eventService = GlobalState.EventService;
        eventService.RemoveEventHandler<BubbleMatchedEvent>(OnMatch);
        eventService.RemoveEventHandler<BubbleDestroyedEvent>(OnBubbleDestroyed);
    }

    #region EventHandler
    private void OnBubbleDestroyed(BubbleDestroyedEvent gameEvent)
    {
        // Destroyed events for other bubbles are ignored by comparing game objects.
        if (gameEvent.bubble == gameObject)
        {
            // Unhooks before finishing, so that no later match can change the colour during the
            // destroy animation.
            RemoveListeners();
            FinishColorChange();
            animator.SetTrigger(START_DESTROY);
        }
    }

    private void OnMatch(BubbleMatchedEvent gameEvent)
    {
        if (!Model.IsInvincible && Model.ContainsNeighbor(gameEvent.Model, true) &&
            gameEvent.Model.Color != BubbleColor.None)
        {
            // One-shot: only the first qualifying match sets the colour.
            GlobalState.EventService.RemoveEventHandler<BubbleMatchedEvent>(OnMatch);
            color = gameEvent.Model.Color;
            BaseBubbleColorEvent<AddBubbleColorEvent>.Dispatch(color);
            animator.SetInteger(FLOWER_COLOR, (int) color);
            PlaySoundEvent.Dispatch(revealSoundDefinition);
        }
    }
    #endregion
}
