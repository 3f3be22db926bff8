/*
 * Limits clear goals to the one clear method given by DeathType, and stops counting once the level
 * completes. Restart adds a LevelCompleteEvent handler that unsubscribes MakeProgress from
 * BubbleClearedEvent.
 */
namespace Questing.Goals
{
    public abstract class TypedClearQuestGoal : ClearQuestGoal
    {
        protected abstract BubbleDeathType DeathType { get; }

        public override void Restart()
        {
            base.Restart();

            GlobalState.EventService.AddEventHandler<LevelCompleteEvent>(()
                => GlobalState.EventService.RemoveEventHandler<BubbleClearedEvent>(this.MakeProgress));
        }

        protected override void MakeProgress(BubbleClearedEvent gameEvent)
        {
            if (gameEvent.method == this.DeathType)
            {
                base.MakeProgress(gameEvent);
            }
        }
    }
}
