namespace Questing.Restrictions
{
    /// <summary>
    /// Passes events of a shot that bounced off a wall at least as often as the data asks (once
    /// by default).
    /// </summary>
    public class WallBounceRestriction : ShotRestriction
    {
        private int bounces;

        public override void Restart()
        {
            base.Restart();
            GlobalState.EventService.RemoveEventHandler<BubbleWallTouchEvent>(this.OnWallTouch);
            GlobalState.EventService.AddEventHandler<BubbleWallTouchEvent>(this.OnWallTouch);
        }

        public override bool Pass(GameEvent gameEvent, int target)
        {
            return this.bounces >= DataOr(1);
        }

        protected override void OnShot()
        {
            base.OnShot();
            this.bounces = 0;
        }

        private void OnWallTouch()
        {
            this.bounces++;
        }
    }
}
