/*
 * Fills a carousel card with one tile per item, loading each item's icon sprite by its asset name
 * and instantiating the tile prefab under this transform.
 */
using UnityEngine;
using System.Collections.Generic;
using Collectables.Model;
using Service;

namespace Collectables.UI
{
    public class CarouselEntryItems : EntryItemsContainer
    {
        [SerializeField] private CarouselEntryItem entryItemPrefab;

        public override void Setup(List<ItemInfo> items)
        {
            AssetService assetService = GlobalState.AssetService;
            items.ForEach(item =>
            {
                string assetName = item.IconAssetName;
                var icon = assetService.LoadAsset<Sprite>(assetName);
                // Passing false keeps the prefab's local layout rather than its world position.
                var entryItem = Instantiate(entryItemPrefab, transform, false);
                entryItem.Setup(item);
                entryItem.SetSprite(icon);
            });
        }
    }
}
