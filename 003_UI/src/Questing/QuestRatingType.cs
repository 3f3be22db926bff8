/*
 * Quest medal tiers ranked 0 to 2, with None as -1.
 */
namespace Questing
{
    public enum QuestRatingType
    {
        None = -1,
        Bronze = 0,
        Silver = 1,
        Gold = 2,
    }
}
