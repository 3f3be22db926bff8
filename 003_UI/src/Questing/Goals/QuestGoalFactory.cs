/*
 * Creates quest goals by type: goalMap pairs each QuestType with a goal class, and CreateQuestGoal
 * builds an instance through its parameterless constructor.
 */
using System;
using System.Collections.Generic;

namespace Questing.Goals
{
    public static class QuestGoalFactory
    {
        private static Dictionary<QuestType, Type> goalMap = new Dictionary<QuestType, Type>
        {
            { QuestType.Pop, typeof(PopQuestGoal) },
            { QuestType.Cull, typeof(CullQuestGoal) },
            { QuestType.Match, typeof(MatchQuestGoal) },
            { QuestType.Clear, typeof(ClearQuestGoal) },
            { QuestType.Win, typeof(WinQuestGoal) },
            { QuestType.Get, typeof(GetQuestGoal) },
            { QuestType.Use, typeof(UseQuestGoal) },
            { QuestType.SideContent, typeof(SideContent.SideContentGoal) },
            { QuestType.UnlimitedLives, typeof(PersistQuestGoal) },
            { QuestType.WinStreak, typeof(WinStreak.WinStreakGoal) },
            { QuestType.Bank, typeof(BankGoal) }
        };

        public static QuestGoal CreateQuestGoal(QuestType type)
        {
            // A QuestType with no entry in goalMap throws KeyNotFoundException. The new goal still
            // needs its own setup, such as BaseQuestGoal.Initialize, before it counts anything.
            return Activator.CreateInstance(goalMap[type]) as QuestGoal;
        }
    }
}
