/*
 * Builds the collectable sets once from the data file. Whenever Refresh runs, which most public
 * members do before reading, it rebuilds each item's held quantity and each set's state from the
 * saved state. Saved quantities and claimed sets live in CollectablesState, and SetInfo and
 * ItemInfo only mirror them, so changes go through State and are followed by Refresh. Claiming a
 * completed set marks it collected in the saved state and applies its reward through the reward
 * service.
 */
using System.Collections.Generic;
using System.Linq;
using Collectables.Model;
using Collectables.State;
using Service;
using UnityEngine;

namespace Collectables
{
    /// <summary>
    /// The collectables service: the sets of the data file, the items the player holds and the
    /// state of each set (locked below its level, surfaced, completed, collected once claimed).
    /// </summary>
    public sealed class CollectablesManager : CollectablesService
    {
        public const string SETS_PATH = "CollectableSets";

        private List<SetInfo> sets;
        private CollectablesState state;

        public IEnumerable<SetInfo> Sets
        {
            get
            {
                // Each read recomputes quantities and states, so what callers get matches the
                // saved state at that moment.
                this.Refresh();
                return this.sets;
            }
        }

        public IEnumerable<string> SetKeys
        {
            get { return this.AllSets.Select(set => set.ID); }
        }

        public IEnumerable<string> ItemKeys
        {
            get { return this.AllSets.SelectMany(set => set.Items).Select(item => item.ID); }
        }

        /// <summary>
        /// The saved state, read from the player's state once gs has loaded it.
        /// </summary>
        public CollectablesState State
        {
            get
            {
                if (this.state == null)
                {
                    this.state = new CollectablesState();
                    this.state.Initialize(gs.GS.Api.State);
                }
                return this.state;
            }
        }

        private List<SetInfo> AllSets
        {
            get
            {
                if (this.sets == null)
                {
                    TextAsset asset = GlobalState.AssetService.LoadAsset<TextAsset>(SETS_PATH);
                    // A missing asset or empty text gives no list, and the sets then become an
                    // empty list rather than null. Loading happens only on the first access.
                    CollectableSetList list = asset == null || string.IsNullOrEmpty(asset.text) ? null : JsonUtility.FromJson<CollectableSetList>(asset.text);
                    this.sets = list != null && list.sets != null ? list.sets : new List<SetInfo>();
                }
                return this.sets;
            }
        }

        public void Collect(string itemID, int quantity)
        {
            // Adds to the held count: holding 2 and collecting 3 stores 5, and Refresh then marks
            // the item complete if its target is 5 or less.
            this.State.SetQuantity(itemID, this.State.GetQuantity(itemID) + quantity);
            this.Refresh();
        }

        /// <summary>
        /// Picks quantity items of the quality at random among the unfinished items of the
        /// surfaced sets.
        /// </summary>
        public Dictionary<string, int> GenerateCollectionItems(CollectableItemQuality quality, int quantity)
        {
            this.Refresh();
            var result = new Dictionary<string, int>();
            // Candidates are fixed before picking, so items are drawn with replacement, and one
            // item can be picked more times than its target still needs.
            List<ItemInfo> candidates = this.sets
                .Where(set => set.State == CollectablesSetState.Surfaced)
                .SelectMany(set => set.Items)
                .Where(item => item.Quality == quality && !item.Complete)
                .ToList();
            // No candidates gives an empty dictionary. With candidates a and b and quantity 3, the
            // result could be {a: 2, b: 1}.
            for (int i = 0; i < quantity && candidates.Count > 0; i++)
            {
                // UnityEngine's integer Random.Range excludes its upper bound, so every index of
                // the list can come up.
                string id = candidates[Random.Range(0, candidates.Count)].ID;
                int count;
                result.TryGetValue(id, out count);
                result[id] = count + 1;
            }
            return result;
        }

        public ItemInfo GetItemInfo(string name)
        {
            this.Refresh();
            return this.sets.SelectMany(set => set.Items).FirstOrDefault(item => item.ID == name);
        }

        public SetInfo GetSetInfo(string name)
        {
            this.Refresh();
            return this.sets.FirstOrDefault(set => set.ID == name);
        }

        public bool SetsAvailable()
        {
            return this.Sets.Any(set => set.State == CollectablesSetState.Surfaced);
        }

        public void SurfaceNewSets()
        {
            this.Refresh();
        }

        /// <summary>
        /// A completed set is claimed once: its reward is given and it becomes collected.
        /// </summary>
        public void CollectSet(string setID)
        {
            SetInfo set = this.GetSetInfo(setID);
            if (set == null || set.State != CollectablesSetState.Completed)
            {
                return;
            }
            // Saving first keeps the set collected across the next Refresh, which ranks a claimed
            // set above every other state. A second call finds the set Collected and returns.
            this.State.MarkCollected(setID);
            set.state = CollectablesSetState.Collected;
            if (!string.IsNullOrEmpty(set.rewardItem))
            {
                GlobalState.RewardService.Create(set.rewardItem).Apply(set.rewardQuantity);
            }
        }

        /// <summary>
        /// Gives the player every item of the set, then claims it.
        /// </summary>
        public void ForceCollectSet(string setID)
        {
            SetInfo set = this.GetSetInfo(setID);
            if (set == null)
            {
                return;
            }
            // Items already complete keep any surplus, and the others are raised to exactly their
            // target.
            foreach (ItemInfo item in set.Items.Where(item => !item.Complete))
            {
                this.State.SetQuantity(item.ID, item.TargetQuantity);
            }
            this.Refresh();
            // A set still locked by level or already collected does not become Completed, so its
            // items are filled but no reward is given.
            this.CollectSet(setID);
        }

        public void ForceClearSetItems(string setID)
        {
            SetInfo set = this.GetSetInfo(setID);
            if (set != null)
            {
                this.ClearItems(set);
            }
        }

        public bool IsValidSetID(string setID)
        {
            return this.AllSets.Any(set => set.ID == setID);
        }

        public bool IsValidItemID(string itemID)
        {
            return this.ItemKeys.Contains(itemID);
        }

        /// <summary>
        /// Items of sets already collected count for nothing more, so they are dropped.
        /// </summary>
        public void ClearFinishedItems()
        {
            // The filter is copied to a list before the clearing loop runs its Refreshes.
            foreach (SetInfo set in this.Sets.Where(set => set.State == CollectablesSetState.Collected).ToList())
            {
                this.ClearItems(set);
            }
        }

        private void ClearItems(SetInfo set)
        {
            foreach (ItemInfo item in set.Items)
            {
                // Zeroing does not unclaim the set, since Refresh checks the saved collected flag
                // first.
                this.State.SetQuantity(item.ID, 0);
            }
            this.Refresh();
        }

        private void Refresh()
        {
            long maxLevel = GlobalState.User.maxLevel;
            foreach (SetInfo set in this.AllSets)
            {
                foreach (ItemInfo item in set.Items)
                {
                    item.currentQuantity = this.State.GetQuantity(item.ID);
                }
                // States rank Collected, then Locked, then Completed, then Surfaced: a set that
                // needs level 10 is Locked at level 8 even with every item held.
                if (this.State.IsCollected(set.ID))
                {
                    set.state = CollectablesSetState.Collected;
                }
                else if (maxLevel < set.minimumLevel)
                {
                    set.state = CollectablesSetState.Locked;
                }
                else if (set.Items.All(item => item.Complete))
                {
                    // All is true for a set with no items, so an unlocked empty set counts as
                    // Completed.
                    set.state = CollectablesSetState.Completed;
                }
                else
                {
                    set.state = CollectablesSetState.Surfaced;
                }
            }
        }
    }
}
