/*
 * Holds one item's definition from the data file, plus the quantity the manager copies in from the
 * saved state on each refresh.
 */
using System;
using Collectables.Model;

namespace Collectables
{
    /// <summary>
    /// One collectable item of a set: its definition and how many the player holds.
    /// </summary>
    [Serializable]
    public class ItemInfo
    {
        public string id;
        public string iconAssetName;
        public CollectableItemQuality quality;
        public int targetQuantity = 1;

        [NonSerialized]
        public int currentQuantity;

        public string ID { get { return this.id; } }

        public string IconAssetName { get { return this.iconAssetName; } }

        public CollectableItemQuality Quality { get { return this.quality; } }

        public int TargetQuantity { get { return this.targetQuantity; } }

        public int CurrentQuantity { get { return this.currentQuantity; } }

        /// <summary>
        /// The item is complete once the held count reaches the target. With the starting target of
        /// 1, holding one unit is enough.
        /// </summary>
        public bool Complete { get { return this.currentQuantity >= this.targetQuantity; } }
    }
}
