/*
 * Chooses which frame decoration a preview tile shows. Surfaced and completed sets share the
 * in-progress frames, and selection switches to the selected variant.
 */
using UnityEngine;
using Collectables.Model;

namespace Collectables.UI
{
	public class PreviewEntryFrame : MonoBehaviour
	{
		[SerializeField] private GameObject lockedFrame;
		[SerializeField] private GameObject inProgressFrame;
		[SerializeField] private GameObject inProgressSelectedFrame;
		[SerializeField] private GameObject completedFrame;
		[SerializeField] private GameObject completedSelectedFrame;

		public void UpdateState(bool selected, CollectablesSetState state)
		{
			bool locked = state == CollectablesSetState.Locked;
			bool inProgress = state == CollectablesSetState.Surfaced || state == CollectablesSetState.Completed;
			bool completed = state == CollectablesSetState.Collected;
			lockedFrame.SetActive(locked);
			// At most one frame is active at a time, and the locked frame ignores selection. A
			// selected collected set shows only completedSelectedFrame, and a selected locked set
			// shows only lockedFrame.
			inProgressFrame.SetActive(selected ? false : inProgress);
			inProgressSelectedFrame.SetActive(selected ? inProgress : false);
			completedFrame.SetActive(selected ? false : completed);
			completedSelectedFrame.SetActive(selected ? completed : false);
		}
	}
}
