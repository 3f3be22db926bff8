/*
 * Builds the carousel item row: for each item in list order it loads the icon sprite by asset
 * name, creates an item under this transform, sets it up and gives it the sprite.
 */
using System.Collections.Generic;
using UnityEngine;
using Collectables.Model;
using Service;

namespace Collectables.UI {

	public class CarouselEntryItems : EntryItemsContainer {

		[SerializeField] private CarouselEntryItem entryItemPrefab;

		public override void Setup(List<ItemInfo> items) {
			AssetService assetService = GlobalState.AssetService;
			// Each call appends items and removes none.
			items.ForEach(item => {
				string iconName = item.IconAssetName;
				Sprite icon = assetService.LoadAsset<Sprite>(iconName);
				var itemObject = Instantiate(entryItemPrefab, transform, false);
				itemObject.Setup(item);
				itemObject.SetSprite(icon);
			});
		}
	}
}
