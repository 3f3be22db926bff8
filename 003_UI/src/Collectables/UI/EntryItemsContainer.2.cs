/*
 * An abstract item row that the carousel and preview entries fill from a set's item list.
 */
using System.Collections.Generic;
using UnityEngine;


namespace Collectables.UI {
	
	public abstract class EntryItemsContainer : MonoBehaviour {
		public abstract void Setup(List<ItemInfo> items);
	}
}
