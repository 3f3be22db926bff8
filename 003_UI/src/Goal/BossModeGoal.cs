using Caldevan.BossMode;
using Model;

namespace Goal
{
    /// <summary>
    /// Beat the boss: it has a shield for each puzzle of the level, told to the boss with
    /// SetBossHealthEvent. CurrentValue counts its hits (DamageBossEvent); the last shield broken
    /// completes the goal.
    /// </summary>
    public class BossModeGoal : LevelGoal
    {
        public override GoalType Type
        {
            get { return GoalType.BossMode; }
        }

        protected override string SlideoutPath
        {
            get { return StringConstants.Goals.BOSS_SLIDEOUT_PATH; }
        }

        public override void Initialize(LevelData levelData)
        {
            base.Initialize(levelData);
            this.TargetValue = levelData.Puzzles.Length;
            this.CurrentValue = 0;
            GlobalState.EventService.AddEventHandler<DamageBossEvent>(this.OnDamageBoss);
            GlobalState.EventService.Dispatch(new SetBossHealthEvent(this.TargetValue));
        }

        private void OnDamageBoss(DamageBossEvent gameEvent)
        {
            if (this.Complete)
            {
                return;
            }
            this.CurrentValue++;
            this.NotifyListeners();
            if (this.CurrentValue >= this.TargetValue)
            {
                GlobalState.EventService.RemoveEventHandler<DamageBossEvent>(this.OnDamageBoss);
                this.CompleteGoal();
            }
        }
    }
}
