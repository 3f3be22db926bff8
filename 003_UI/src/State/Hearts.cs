using System;
using GoldenHeart;
using Util;

namespace State
{
    /// <summary>
    /// The player's lives. A missing heart comes back every purchasables.secondsPerHeart seconds
    /// until the maximum; buying or gifts may go above it. Unlimited lives and an active golden
    /// heart last for a time, and while either runs no life can be lost. Golden hearts owned are
    /// the golden_heart booster count. Changes go out as HeartsChangedEvent and
    /// GoldenHeartActivateEvent.
    /// </summary>
    public sealed class Hearts : StateHandler
    {
        private const string QUANTITY = "quantity";
        private const string REFILL_STARTED_AT = "refillStartedAt";
        private const string UNLIMITED_LIVES_ENDS_AT = "unlimitedLivesEndsAt";
        private const string GOLDEN_HEART_ENDS_AT = "goldenHeartEndsAt";

        public override string Key
        {
            get { return "hearts"; }
        }

        internal Boosters boosters { get; set; }

        private static GameConfig.PurchasableConfig Config
        {
            get { return SingletonBehaviour<GlobalState>.Instance.Config.purchasables; }
        }

        public int MaxHearts
        {
            get { return Config.maxHearts; }
        }

        public long quantity
        {
            get
            {
                Refill();
                return GetValue<long>(QUANTITY, MaxHearts);
            }
            set
            {
                long previous = quantity;
                if (value < previous && !CanLoseLives)
                {
                    return;
                }
                value = Math.Max(value, 0L);
                if (value >= MaxHearts)
                {
                    SetValue<long>(REFILL_STARTED_AT, 0L, false);
                }
                else if (GetValue<long>(REFILL_STARTED_AT, 0L) <= 0L)
                {
                    SetValue<long>(REFILL_STARTED_AT, DateTimeUtil.GetUnixTime(), false);
                }
                SetValue<long>(QUANTITY, value);
                if (value != previous)
                {
                    GlobalState.EventService.Dispatch(new HeartsChangedEvent(previous, value));
                }
            }
        }

        /// <summary>
        /// 0 when hearts are full.
        /// </summary>
        public long SecondsUntilNextHeart
        {
            get
            {
                Refill();
                long startedAt = GetValue<long>(REFILL_STARTED_AT, 0L);
                return startedAt <= 0L ? 0L : Math.Max(0L, startedAt + Config.secondsPerHeart - DateTimeUtil.GetUnixTime());
            }
        }

        public bool CanLoseLives
        {
            get { return !UnlimitedLives && !GoldenHeartIsActive; }
        }

        public bool UnlimitedLives
        {
            get { return UnlimitedLifeSecondsRemaining > 0; }
        }

        public long UnlimitedLifeSecondsRemaining
        {
            get { return SecondsUntil(UNLIMITED_LIVES_ENDS_AT); }
        }

        /// <summary>
        /// Adds the seconds to unlimited lives still running, or starts them now.
        /// </summary>
        public void ActivateUnlimitedLives(int seconds)
        {
            long now = DateTimeUtil.GetUnixTime();
            SetValue<long>(UNLIMITED_LIVES_ENDS_AT, Math.Max(now, GetValue<long>(UNLIMITED_LIVES_ENDS_AT, 0L)) + seconds);
            long current = quantity;
            GlobalState.EventService.Dispatch(new HeartsChangedEvent(current, current));
        }

        public void DeactivateUnlimitedLives()
        {
            SetValue<long>(UNLIMITED_LIVES_ENDS_AT, 0L);
        }

        public long GoldenHeartQuantity
        {
            get { return boosters.golden_heart; }
            set { boosters.golden_heart = value; }
        }

        public bool GoldenHeartIsActive
        {
            get { return GoldenHeartSecondsRemaining > 0; }
        }

        /// <summary>
        /// Reading it after the golden heart ran out announces the end once.
        /// </summary>
        public long GoldenHeartSecondsRemaining
        {
            get
            {
                long remaining = SecondsUntil(GOLDEN_HEART_ENDS_AT);
                if (remaining == 0 && GetValue<long>(GOLDEN_HEART_ENDS_AT, 0L) != 0L)
                {
                    DeactivateGoldenHeart();
                }
                return remaining;
            }
        }

        /// <summary>
        /// Uses one golden heart, if one is owned and none is running.
        /// </summary>
        public void ActivateGoldenHeart()
        {
            if (GoldenHeartQuantity > 0 && !GoldenHeartIsActive)
            {
                GoldenHeartQuantity -= 1;
                SetValue<long>(GOLDEN_HEART_ENDS_AT, DateTimeUtil.GetUnixTime() + Config.goldenHeartDuration);
                GlobalState.EventService.Dispatch(new GoldenHeartActivateEvent(true));
            }
        }

        public void DeactivateGoldenHeart()
        {
            SetValue<long>(GOLDEN_HEART_ENDS_AT, 0L);
            GlobalState.EventService.Dispatch(new GoldenHeartActivateEvent(false));
        }

        private long SecondsUntil(string endsAtKey)
        {
            return Math.Max(0L, GetValue<long>(endsAtKey, 0L) - DateTimeUtil.GetUnixTime());
        }

        /// <summary>
        /// Gives back the hearts earned since the refill timer started.
        /// </summary>
        private void Refill()
        {
            long startedAt = GetValue<long>(REFILL_STARTED_AT, 0L);
            long stored = GetValue<long>(QUANTITY, MaxHearts);
            if (startedAt <= 0L || stored >= MaxHearts)
            {
                return;
            }
            long period = Math.Max(1L, (long)Config.secondsPerHeart);
            long earned = (DateTimeUtil.GetUnixTime() - startedAt) / period;
            if (earned > 0)
            {
                long current = Math.Min(MaxHearts, stored + earned);
                SetValue<long>(REFILL_STARTED_AT, current >= MaxHearts ? 0L : startedAt + earned * period, false);
                SetValue<long>(QUANTITY, current);
                GlobalState.EventService.Dispatch(new HeartsChangedEvent(stored, current));
            }
        }
    }
}
