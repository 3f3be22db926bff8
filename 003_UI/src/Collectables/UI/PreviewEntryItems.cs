/*
 * Builds preview item tiles by picking a prefab for each item's quality, instantiating it under
 * this transform and setting up its EntryItem component.
 */
using UnityEngine;
using System.Collections.Generic;
using Collectables.Model;

namespace Collectables.UI
{
    public class PreviewEntryItems : EntryItemsContainer
    {
        [SerializeField] protected GameObject commonPrefab;
        [SerializeField] protected GameObject specialPrefab;
        [SerializeField] protected GameObject rarePrefab;

        public override void Setup(List<ItemInfo> items)
        {
            // The map is rebuilt from the serialized prefabs on every call. A quality with no
            // entry in the map makes the lookup throw KeyNotFoundException.
            Dictionary<CollectableItemQuality, GameObject> qualityMap = new Dictionary<CollectableItemQuality, GameObject>
            {
                { CollectableItemQuality.Common, commonPrefab },
                { CollectableItemQuality.Special, specialPrefab },
                { CollectableItemQuality.Rare, rarePrefab }
            };

            items.ForEach(item =>
            {
                GameObject itemGameObject = Instantiate(qualityMap[item.Quality], transform, false);
                // Every quality prefab must carry an EntryItem component.
                var entryItem = itemGameObject.GetComponent<EntryItem>();
                entryItem.Setup(item);
            });
        }
    }
}
