using System;
using System.Collections.Generic;
using System.Linq;
using Collectables.Model;

namespace Collectables
{
    /// <summary>
    /// One collectable set: its items, the reward for finishing it and its current state.
    /// </summary>
    [Serializable]
    public class SetInfo
    {
        public string id;
        public string assetName;
        /// <summary>
        /// The set surfaces once the player has reached this level.
        /// </summary>
        public int minimumLevel;
        /// <summary>
        /// Reward of the whole set, as "itemType" and quantity (see RewardService).
        /// </summary>
        public string rewardItem;
        public int rewardQuantity;
        public List<ItemInfo> items;

        [NonSerialized]
        public CollectablesSetState state;

        public string ID { get { return this.id; } }

        public string AssetName { get { return this.assetName; } }

        public CollectablesSetState State { get { return this.state; } }

        public IEnumerable<ItemInfo> Items { get { return this.items; } }

        /// <summary>
        /// How many item units have been found, each item counted up to its target.
        /// </summary>
        public int Progress
        {
            get { return this.items.Sum(item => Math.Min(item.CurrentQuantity, item.TargetQuantity)); }
        }
    }
}
