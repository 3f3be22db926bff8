/*
 * Shared service over collectable sets and items: exposes their info and keys, records collected
 * quantities, rolls new items by quality, and moves sets through surfacing and collection.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Collectables;
using Collectables.Model;
using Collectables.State;
using UnityEngine;

namespace Service
{
    public interface CollectablesService : SharedService
    {
        IEnumerable<SetInfo> Sets { get; }

        IEnumerable<string> SetKeys { get; }
        IEnumerable<string> ItemKeys { get; }

        CollectablesState State { get; }

        /// <summary>
        /// Collect by itemID. This will mark count items as collected, and increase the collected count, etc.
        /// </summary>
        void Collect(string itemID, int quantity);

        /// <summary>
        /// Returns string keys mapped to counts for a requested quality and total quantity.
        /// </summary>
        Dictionary<string, int> GenerateCollectionItems(CollectableItemQuality quality, int quantity);

        ItemInfo GetItemInfo(string name);
        SetInfo GetSetInfo(string name);

        bool SetsAvailable();
        void SurfaceNewSets();

        void CollectSet(string setID);

        void ForceCollectSet(string setID);

        void ForceClearSetItems(string setID);

        /// <summary>
        /// Validity checks for set and item IDs, usable before calling Collect or CollectSet.
        /// </summary>
        bool IsValidSetID(string setID);
        bool IsValidItemID(string itemID);

        void ClearFinishedItems();
    }
}
