/*
 * The carousel form of a set entry: it shows its item row only while selected and a gradient only
 * while the set is surfaced. Claim collects the set and queues a claim popup in front, whose close
 * action selects this entry again.
 */
using System.Collections.Generic;
using UnityEngine;
using UI.Popup;
using Collectables.Model;

namespace Collectables.UI {

	public class CarouselEntry : SetEntry {

		[SerializeField] private GameObject gradient;

		public override void UpdateState(bool selected) {
			base.UpdateState(selected);
			entryItems.gameObject.SetActive(selected);
			gradient.SetActive(State == CollectablesSetState.Surfaced);
		}

		public void Claim() {
			if (!GlobalState.Blockade.PopupInputBlocked) {
				GlobalState.Collectables.CollectSet(set.ID);
				GlobalState.PopupService.EnqueueInFront(new CollectablesClaimPopupConfig {
					Type = PopupType.CollectablesClaim,
					set = set,
					closeActions = new List<System.Action> { Collect }
				});
			}
		}

		private void Collect() {
			// Passing true forces the container to refresh selection even when this entry is
			// already the current one.
			Select(true);
		}
	}
}
