/*
 * Picks the tile frame from state and selection: a locked frame, an in-progress frame for surfaced
 * or completed sets, or a completed frame for collected sets. The last two each have a selected
 * and an unselected variant.
 */
using UnityEngine;
using Collectables.Model;


namespace Collectables.UI {
	
	public class PreviewEntryFrame : MonoBehaviour {

		[SerializeField] private GameObject lockedFrame;
		[SerializeField] private GameObject inProgressFrame;
		[SerializeField] private GameObject inProgressSelectedFrame;
		[SerializeField] private GameObject completedFrame;
		[SerializeField] private GameObject completedSelectedFrame;


		public void UpdateState(bool selected, CollectablesSetState state) {
			bool locked     = state == CollectablesSetState.Locked;
			bool inProgress = state == CollectablesSetState.Surfaced || state == CollectablesSetState.Completed;
			bool completed  = state == CollectablesSetState.Collected;
			// A locked tile looks the same selected or not; a state matching none of the three,
			// such as Invalid, turns every frame off.
			lockedFrame.SetActive(locked);
			inProgressFrame.SetActive(!selected && inProgress);
			inProgressSelectedFrame.SetActive(selected && inProgress);
			completedFrame.SetActive(!selected && completed);
			completedSelectedFrame.SetActive(selected && completed);
		}
	}
}
