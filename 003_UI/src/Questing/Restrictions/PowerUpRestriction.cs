/*
 * Passes any event while the current shot has had a power-up applied: PowerUpAppliedEvent sets the
 * flag and each fired bubble clears it, once Restart subscribes both handlers.
 */
namespace Questing.Restrictions
{
    /// <summary>
    /// Passes events of a shot in which a power-up was applied.
    /// </summary>
    public class PowerUpRestriction : ShotRestriction
    {
        private bool applied;

        public override void Restart()
        {
            base.Restart();
            // Removing before adding keeps a repeated Restart from subscribing OnApplied twice.
            GlobalState.EventService.RemoveEventHandler<PowerUpAppliedEvent>(this.OnApplied);
            GlobalState.EventService.AddEventHandler<PowerUpAppliedEvent>(this.OnApplied);
        }

        public override bool Pass(GameEvent gameEvent, int target)
        {
            return this.applied;
        }

        protected override void OnShot()
        {
            base.OnShot();
            this.applied = false;
        }

        private void OnApplied()
        {
            this.applied = true;
        }
    }
}
