using Questing;

namespace State
{
    /// <summary>
    /// The saved progress of the quest of one rating.
    /// </summary>
    public sealed class QuestProgress : StateHandler
    {
        public string questID
        {
            get { return GetValue<string>("questID", string.Empty); }
            set { SetValue<string>("questID", value); }
        }

        public long progress
        {
            get { return GetValue<long>("progress", 0L); }
            set { SetValue<long>("progress", value); }
        }

        public long startedAt
        {
            get { return GetValue<long>("startedAt", 0L); }
            set { SetValue<long>("startedAt", value); }
        }

        /// <summary>
        /// The chest the quest pays; it starts as the quest's own rating.
        /// </summary>
        public QuestRatingType chestRating
        {
            get { return (QuestRatingType)GetValue<long>("chestRating", (long)Rating); }
            set { SetValue<long>("chestRating", (long)value); }
        }

        public bool collected
        {
            get { return GetValue<bool>("collected", false); }
            set { SetValue<bool>("collected", value); }
        }

        public bool sentStart
        {
            get { return GetValue<bool>("sentStart", false); }
            set { SetValue<bool>("sentStart", value); }
        }

        private QuestRatingType Rating
        {
            get { return (QuestRatingType)System.Enum.Parse(typeof(QuestRatingType), Key); }
        }

        /// <summary>
        /// Clears the quest back to a fresh start (the quest ID is kept).
        /// </summary>
        public void ResetToDefaults()
        {
            string id = questID;
            state.Clear();
            questID = id;
            NotifyListenersCallback(this);
        }
    }
}
