using System.Collections.Generic;
using Questing;
using Util;

namespace State
{
    /// <summary>
    /// The quests of each rating, when they all reset, the rerolls used and the tutorial flag.
    /// </summary>
    public sealed class Quests : PersistableStateHandler
    {
        private const string ACTIVE = "active";
        private const string RESET_AT = "resetAt";
        private const string REROLLS = "rerolls";
        private const string TUTORIAL_COMPLETE = "tutorialComplete";

        private readonly Dictionary<string, QuestProgress> progress = new Dictionary<string, QuestProgress>();

        public override string Key
        {
            get { return "quests"; }
        }

        public QuestProgress this[QuestRatingType rating]
        {
            get { return GetOrCreate(progress, ACTIVE, rating.ToString()); }
        }

        /// <summary>
        /// Counts down to the reset; 0 once it is due. Setting it moves the reset time.
        /// </summary>
        public long secondsTilReset
        {
            get { return System.Math.Max(0L, GetValue<long>(RESET_AT, 0L) - DateTimeUtil.GetUnixTime()); }
            set { SetValue<long>(RESET_AT, DateTimeUtil.GetUnixTime() + value); }
        }

        public long rerolls
        {
            get { return GetValue<long>(REROLLS, 0L); }
            set { SetValue<long>(REROLLS, value); }
        }

        public bool tutorialComplete
        {
            get { return GetValue<bool>(TUTORIAL_COMPLETE, false); }
            set { SetValue<bool>(TUTORIAL_COMPLETE, value); }
        }
    }
}
