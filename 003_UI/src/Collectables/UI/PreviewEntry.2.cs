/*
 * A preview tile for a set. Locked sets hide the photo and cannot be pressed, and a surfaced set
 * with zero progress shows a new tag. Each state update also goes to the frame.
 */
using Collectables.Model;
using UnityEngine;
using UnityEngine.UI;


namespace Collectables.UI {

	public class PreviewEntry : SetEntry {

		[SerializeField] private GameObject newTag;
		[SerializeField] private GameObject photoContainer;
		[SerializeField] private PreviewEntryFrame frame;
		[SerializeField] private Button button;
		

		public override void Setup(SetInfo set, SetEntriesContainer parentContainer) {
			base.Setup(set, parentContainer);
			bool locked = State == CollectablesSetState.Locked;
			newTag.SetActive(State == CollectablesSetState.Surfaced && set.Progress == 0);
			photoContainer.SetActive(!locked);
			button.interactable = !locked;
		}


		public override void UpdateState(bool selected) {
			base.UpdateState(selected);
			frame.UpdateState(selected, State);
		}
	}
}
