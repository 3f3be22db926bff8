/*
 * Chest reward for collection pieces; its rewarder must be a CollectionQualityReward, which
 * ChestDispenser.CreateReward ensures before choosing this type.
 */
using Rewards;
using System.Collections.Generic;

namespace Chests
{
    public class CollectionChestReward : ChestReward
    {
        public Dictionary<string, int> CollectionRewards { get { return Rewarder.Pieces; } }

        private CollectionQualityReward Rewarder { get { return (CollectionQualityReward)rewarder; } }

        public CollectionChestReward(Reward rewarder, int quantity, string id) : base(rewarder, quantity, id)
        {
            // Pieces are generated at construction, so CollectionRewards is filled before Collect
            // is called.
            Rewarder.GeneratePieces(quantity);
        }
    }
}
