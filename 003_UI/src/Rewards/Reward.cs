namespace Rewards
{
    /// <summary>
    /// An awardable Reward that executes code when awarded, and has an accessible icon.
    /// </summary>
    public interface Reward
    {
        /// <summary>
        /// Gets the resource name of the image associated with this reward.
        /// </summary>
        string GetAssetName();

        /// <summary>
        /// Used by code to award the player this reward.
        /// </summary>
        /// <param name="count"></param>
        void Apply(int count);
    }
}
