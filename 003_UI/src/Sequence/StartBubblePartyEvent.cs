/*
 * Event with no data whose static helper takes an instance from the event pool and dispatches it.
 */
using UnityEngine;

namespace Sequence
{
    public sealed class StartBubblePartyEvent : GameEvent
    {
        public static void Dispatch()
        {
            var startBubblePartyEvent = GlobalState.EventService.GetPooledEvent<StartBubblePartyEvent>();
            GlobalState.EventService.DispatchPooled(startBubblePartyEvent);
        }
    }
}
