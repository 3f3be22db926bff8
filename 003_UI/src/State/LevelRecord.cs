namespace State
{
    /// <summary>
    /// What the player has done on one level: best score and stars, losses, the reward flag and
    /// the ad and booster-hint counters kept per level.
    /// </summary>
    public sealed class LevelRecord : StateHandler
    {
        public long score
        {
            get { return GetValue<long>("score", 0L); }
            set { SetValue<long>("score", value); }
        }

        public long stars
        {
            get { return GetValue<long>("stars", 0L); }
            set { SetValue<long>("stars", value); }
        }

        public long timesLost
        {
            get { return GetValue<long>("timesLost", 0L); }
            set { SetValue<long>("timesLost", value); }
        }

        public bool reward
        {
            get { return GetValue<bool>("reward", false); }
            set { SetValue<bool>("reward", value); }
        }

        public long boosterHintCooldown
        {
            get { return GetValue<long>("boosterHintCooldown", 0L); }
            set { SetValue<long>("boosterHintCooldown", value); }
        }

        public long pgb_timesPerLevel
        {
            get { return GetValue<long>("pgb_timesPerLevel", 0L); }
            set { SetValue<long>("pgb_timesPerLevel", value); }
        }

        public long oom_timesPerLevel
        {
            get { return GetValue<long>("oom_timesPerLevel", 0L); }
            set { SetValue<long>("oom_timesPerLevel", value); }
        }
    }
}
