/*
 * Blocks the turn from when a bubble is fired until the end of the frame in which the next bubble
 * is ready.
 */
using UnityEngine;

public class TurnStatusMonitor : MonoBehaviour, Registry.Blockade
{
    public Registry.BlockadeType BlockadeType { get { return Registry.BlockadeType.Turn; } }

    void Start()
    {
        var events = GlobalState.EventService;
        events.AddEventHandler<BubbleFiredEvent>(OnBubbleFired);
        events.AddEventHandler<ReadyForNextBubbleEvent>(OnReadyForNextBubble);
    }

    void OnDestroy()
    {
        var events = GlobalState.EventService;
        events.RemoveEventHandler<BubbleFiredEvent>(OnBubbleFired);
        events.RemoveEventHandler<ReadyForNextBubbleEvent>(OnReadyForNextBubble);

        // Removing the blockade here keeps a destroyed monitor from holding the turn blocked.
        GlobalState.Blockade.Remove(this);
    }

    void OnBubbleFired()
    {
        GlobalState.Blockade.Add(this);
    }

    void OnReadyForNextBubble()
    {
        // The removal waits for the end of the frame, so the rest of this frame still sees the
        // turn as blocked.
        Util.FrameUtil.AtEndOfFrame(() => GlobalState.Blockade.Remove(this));
    }
}
