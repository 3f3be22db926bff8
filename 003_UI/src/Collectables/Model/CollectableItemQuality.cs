namespace Collectables.Model
{
    /// <summary>
    /// Defines the quality of a CollectableItem
    /// Quality interfaces with the Collectables (how likely they are to show up), and their placement in the
    /// gamereel.
    /// </summary>
    public enum CollectableItemQuality
    {
        /// <summary>
        /// Implicit values run 0 to 3 in declaration order, so reordering changes them.
        /// </summary>
        Common, 
        Special,
        Rare,   
        Item
    }
}
