/*
 * Level goal kinds: rescuing babies, a boss fight, or rope mode.
 */
namespace Goal
{
    public enum GoalType
    {
        RescueBabies,
        BossMode,
        RopeMode
    }
}
