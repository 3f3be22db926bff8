namespace Analytics.Events
{   
    /// <summary>
    /// Task type enum for analytics start and complete events.
    /// </summary>
    public enum TaskType
    {
        /// <summary>
        /// Task kinds reported on analytics start and complete events.
        /// </summary>
        Quest,
        CollectionSet,
        CollectionItem,
        LiveEvent,
        PVP,
        DailyChallenge
    }
}
