/*
 * Wraps a Reward with its item id and quantity; Collect applies the quantity to the reward at most
 * once per instance.
 */
using UnityEngine;
using Rewards;

namespace Chests
{
    public class ChestReward
    {
        public string ItemID { get; private set; }
        public int Quantity { get; private set; }

        protected Reward rewarder;
        private bool collected;

        public ChestReward (Reward rewarder, int quantity, string itemID)
        {
            this.ItemID = itemID;
            this.rewarder = rewarder;
            this.Quantity = quantity;
        }

        public virtual void Collect ()
        {
            // A second call does nothing.
            if (!collected)
            {
                collected = true;
                rewarder.Apply(Quantity);
            }
        }
    }
}
