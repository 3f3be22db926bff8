/*
 * The base for one set's tile. Setup stores the set and its container, fills the item row only for
 * surfaced sets, and loads the photo. UpdateState shows the claim marker only for completed sets
 * and passes selection and state to the photo. Select goes through the container so the sibling
 * container follows.
 */
using UnityEngine;
using System.Linq;
using Collectables.Model;

namespace Collectables.UI {
	public abstract class SetEntry : MonoBehaviour {
		[SerializeField] protected EntryPhotoContainer entryPhoto;
		[SerializeField] protected EntryItemsContainer entryItems;
		[SerializeField] protected GameObject claimableObject;
		protected SetInfo set;
		private SetEntriesContainer parentContainer;
		protected CollectablesSetState State { get { return set.State; } }


		public virtual void Setup(SetInfo set, SetEntriesContainer parentContainer) {
			this.set = set;
			this.parentContainer = parentContainer;
			if (State == CollectablesSetState.Surfaced)
				entryItems.Setup(set.Items.ToList());
			entryPhoto.Setup(set);
		}


		public void Select(bool forceUpdate = false) {
			parentContainer.Select(this, forceUpdate);
		}


		public virtual void UpdateState(bool selected) {
			try {
				claimableObject.SetActive(State == CollectablesSetState.Completed);
				entryPhoto.UpdateState(selected, State);
			} catch (System.NullReferenceException e) {
				LogHelper.SendReport("Null Reference Exception - SetEntry.UpdateState", e.Message);
			}
		}
	}
}
