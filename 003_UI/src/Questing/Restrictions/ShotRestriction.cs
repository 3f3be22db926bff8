namespace Questing.Restrictions
{
    /// <summary>
    /// A restriction on what happens within one shot: its count starts again with every fired
    /// bubble.
    /// </summary>
    public abstract class ShotRestriction : BaseQuestRestriction
    {
        protected int shotCount;

        public override void Restart()
        {
            this.shotCount = 0;
            GlobalState.EventService.RemoveEventHandler<BubbleFiredEvent>(this.OnShot);
            GlobalState.EventService.AddEventHandler<BubbleFiredEvent>(this.OnShot);
        }

        protected virtual void OnShot()
        {
            this.shotCount = 0;
        }
    }
}
