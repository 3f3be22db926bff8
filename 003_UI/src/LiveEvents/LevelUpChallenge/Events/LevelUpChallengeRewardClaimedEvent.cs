/*
 * Game event with no data, signalling that a level-up challenge reward was claimed.
 */
namespace LiveEvents.LevelUpChallenge.Events
{
    public sealed class LevelUpChallengeRewardClaimedEvent : GameEvent { }
}
