/*
 * Event with no data that signals the win animations should start.
 */
using UnityEngine;

namespace Sequence
{
    public sealed class StartWinAnimationsEvent : GameEvent
    {
    }
}
