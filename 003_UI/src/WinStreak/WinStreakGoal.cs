using Analytics.Events;
using Questing.Goals;

namespace WinStreak
{
    /// <summary>
    /// Counts levels won in a row; a lost round starts the streak over.
    /// </summary>
    public class WinStreakGoal : BaseQuestGoal<RoundEndEvent>
    {
        protected override void MakeProgress(RoundEndEvent gameEvent)
        {
            if (gameEvent.Result == LevelResult.Win)
            {
                base.MakeProgress(gameEvent);
            }
            else
            {
                this.progress = 0;
            }
        }
    }
}
