namespace Collectables.Model
{
    /// <summary>
    /// Defines the current state of a Collectable Set.
    /// Sets are not surfaced when the player is at that level, they will be locked while you are not
    /// at the level, assuming your preferences tell the game to surface sets when you have achieved the threshold level.
    /// Surfaced sets will show up in collectables, and a collectable item will randomly show up that is within the sets.
    /// Once a user has collected ALL of the items within a set, the set is completed, but the reward has not been given to
    /// the user yet.
    /// When the reward has been redeemed, the set is completed, and never shows up again.
    /// </summary>
    public enum CollectablesSetState
    {
        /// <summary>
        /// The set is visible, away available.
        /// </summary>
        Locked,
        /// <summary>
        /// The set is visible, and items in the set can be found.
        /// </summary>
        Surfaced,
        /// <summary>
        /// The set is visible, but ALL of the items have been found.
        /// </summary>
        Completed,
        /// <summary>
        /// The set is no longer visible, and all items have been collected.
        /// </summary>
        Collected,
        /// <summary>
        /// The set is unknown or broken; it is shown but never selected.
        /// </summary>
        Invalid
    }
}
