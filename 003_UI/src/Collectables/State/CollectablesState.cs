/*
 * Stores collectables progress in the player's saved state as two keyed collections: item
 * quantities and claimed-set flags.
 */
using State;

namespace Collectables.State
{
    /// <summary>
    /// The saved collectables: how many of each item the player holds and which sets were claimed.
    /// </summary>
    public sealed class CollectablesState : PersistableStateHandler
    {
        private const string ITEMS = "items";
        private const string COLLECTED_SETS = "collectedSets";

        private Entries items;
        private Entries collectedSets;

        public override string Key
        {
            get { return "collectables"; }
        }

        protected override void OnStateChanged()
        {
            // items and collectedSets are assigned only here. They are rebuilt against the new
            // state each time it changes and stay null before the first change.
            this.items = BuildStateHandlerWithKeyAndCallback<Entries>(ITEMS, this.state, NotifyListenersCallback);
            this.collectedSets = BuildStateHandlerWithKeyAndCallback<Entries>(COLLECTED_SETS, this.state, NotifyListenersCallback);
        }

        public int GetQuantity(string itemID)
        {
            // Quantities are stored as long. An unknown item reads as 0, and the value is narrowed
            // back to int.
            return (int)this.items.GetValue<long>(itemID, 0L);
        }

        public void SetQuantity(string itemID, int quantity)
        {
            // The int is widened to long to match GetQuantity.
            this.items.Put<long>(itemID, quantity);
        }

        public bool IsCollected(string setID)
        {
            // A set never marked reads as not collected.
            return this.collectedSets.GetValue<bool>(setID, false);
        }

        public void MarkCollected(string setID)
        {
            this.collectedSets.Put<bool>(setID, true);
        }

        /// <summary>
        /// A plain saved dictionary of values under one key.
        /// </summary>
        private sealed class Entries : StateHandler
        {
            public void Put<T>(string key, T value)
            {
                SetValue<T>(key, value);
            }
        }
    }
}
