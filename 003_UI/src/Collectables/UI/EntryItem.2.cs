/*
 * The base item view shows the completion mark only for a complete item; subclasses extend Setup.
 */
using UnityEngine;
using UnityEngine.UI;


namespace Collectables.UI {

	public class EntryItem : MonoBehaviour {

		[SerializeField] private Image completeImage;

		public virtual void Setup(ItemInfo item) {
			completeImage.gameObject.SetActive(item.Complete);
		}
	}
}
