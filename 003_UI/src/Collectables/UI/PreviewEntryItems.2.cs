/*
 * Fills the preview item row by creating one prefab per item, chosen by the item's quality, and
 * setting up its EntryItem.
 */
using System.Collections.Generic;
using UnityEngine;
using Collectables.Model;

namespace Collectables.UI {

	public class PreviewEntryItems : EntryItemsContainer {

		[SerializeField] protected GameObject commonPrefab;
		[SerializeField] protected GameObject specialPrefab;
		[SerializeField] protected GameObject rarePrefab;


		public override void Setup(List<ItemInfo> items) {
			Dictionary<CollectableItemQuality, GameObject> qualityMap = new Dictionary<CollectableItemQuality, GameObject> {
				{ CollectableItemQuality.Common,  commonPrefab },
				{ CollectableItemQuality.Special, specialPrefab },
				{ CollectableItemQuality.Rare,    rarePrefab }
			};

			items.ForEach(item => {
				// The map lookup throws KeyNotFoundException for any quality other than Common,
				// Special or Rare, and each prefab must carry an EntryItem component.
				GameObject itemObject = Instantiate(qualityMap[item.Quality], transform, false);
				EntryItem itemScript = itemObject.GetComponent<EntryItem>();
				itemScript.Setup(item);
			});
		}
	}
}
