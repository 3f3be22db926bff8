/*
 * Game event with no data, signalling that the level-up challenge has completed.
 */
namespace LiveEvents.LevelUpChallenge.Events
{
    public sealed class LevelUpChallengeCompleteEvent : GameEvent { }
}
