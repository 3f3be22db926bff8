/*
 * Event with no data, marking preparation for the bubble party.
 */
using UnityEngine;

namespace Sequence
{
    public sealed class PrepareForBubblePartyEvent : GameEvent
    {
    }
}
