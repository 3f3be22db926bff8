/*
 * Quest categories, such as Pop, Match, Win, WinStreak and Bank.
 */
namespace Questing
{
    public enum QuestType
    {
        Pop,
        Cull,
        Match,
        Clear,
        Use,
        Get,
        Win,
        SideContent,
        WinStreak,
        UnlimitedLives,
        Bank,
    }
}
