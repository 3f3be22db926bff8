/*
 * Keeps a ShotModifiers blockade in the global registry only while its bubble is the current
 * shooter. The shooter-set event adds the blockade when the new shooter is this object and removes
 * it otherwise. The fired event removes it once this bubble leaves the shooter. Destruction
 * removes it and unhooks both handlers.
 */
using Registry;
using UnityEngine;

public sealed class BlockShotModifiers : MonoBehaviour, Blockade
{
    public BlockadeType BlockadeType { get { return BlockadeType.ShotModifiers; } }

    private void Start()
    {
        Service.EventService eventService = GlobalState.EventService;

        eventService.AddEventHandler<SetShooterBubbleEvent>(OnSetShooter);
        eventService.AddEventHandler<BubbleFiredEvent>(OnBubbleFired);
    }

    private void OnDestroy()
    {
        Service.EventService eventService = GlobalState.EventService;

        GlobalState.Blockade.Remove(this);

        eventService.RemoveEventHandler<SetShooterBubbleEvent>(OnSetShooter);
        eventService.RemoveEventHandler<BubbleFiredEvent>(OnBubbleFired);
    }

    private void OnSetShooter(SetShooterBubbleEvent gameEvent)
    {
        if (gameEvent.bubble == gameObject)
        {
            GlobalState.Blockade.Add(this);
        }
        else
        {
            // Another bubble became the shooter, so this one gives up the blockade.
            GlobalState.Blockade.Remove(this);
        }
    }

    private void OnBubbleFired(BubbleFiredEvent gameEvent)
    {
        if (gameEvent.bubble == gameObject)
        {
            GlobalState.Blockade.Remove(this);
        }
    }
}
