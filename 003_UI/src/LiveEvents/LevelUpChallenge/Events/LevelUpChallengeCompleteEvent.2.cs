/*
 * Marker game event with no data; only its type is dispatched.
 */
namespace LiveEvents.LevelUpChallenge.Events
{
    public sealed class LevelUpChallengeCompleteEvent : GameEvent
    {
    }
}
