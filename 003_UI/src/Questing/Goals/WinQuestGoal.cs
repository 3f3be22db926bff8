/*
 * Quest goal counting RoundEndEvent only when the round result is a win.
 */
using Analytics.Events;

namespace Questing.Goals
{
    public class WinQuestGoal : BaseQuestGoal<RoundEndEvent>
    {
        protected override void MakeProgress(RoundEndEvent gameEvent)
        {
            if (gameEvent.Result == LevelResult.Win)
            {
                base.MakeProgress(gameEvent);
            }
        }
    }
}
