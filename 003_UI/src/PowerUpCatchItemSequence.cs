/*
 * Replays particles when a power-up of the configured colour is returned, listening on the global
 * event service from Start until OnDestroy.
 */
using UnityEngine;
using Sequence;

public class PowerUpCatchItemSequence : MonoBehaviour
{
    [SerializeField]
    private ParticleReplayer particleReplayer;

    [SerializeField]
    private BubbleColor powerUpColor;

    private void Start()
    {
        GlobalState.EventService.AddEventHandler<PowerUpReturnedEvent>(OnCatchItem);
    }

    private void OnDestroy()
    {
        GlobalState.EventService.RemoveEventHandler<PowerUpReturnedEvent>(OnCatchItem);
    }

    private void OnCatchItem(PowerUpReturnedEvent returnedEvent)
    {
        // Returned events for any other colour are ignored.
        if (returnedEvent.PowerUpColor == powerUpColor)
        {
            particleReplayer.Reset();
            particleReplayer.Play();
        }
    }
}
