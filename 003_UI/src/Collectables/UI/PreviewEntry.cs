/*
 * A paged preview tile for one set: it adds a new tag, hides the photo and disables the button for
 * locked sets, and forwards state updates to its frame.
 */
using UnityEngine;
using UnityEngine.UI;
using Collectables.Model;

namespace Collectables.UI
{
    public class PreviewEntry : SetEntry
    {
        [SerializeField] private GameObject newTag;
        [SerializeField] private GameObject photoContainer;
        [SerializeField] private PreviewEntryFrame frame;
        [SerializeField] private Button button;

        public override void Setup(SetInfo set, SetEntriesContainer parentContainer)
        {
            base.Setup(set, parentContainer);
            var show = State != CollectablesSetState.Locked;
            // The new tag shows only for a surfaced set whose progress is still zero.
            newTag.SetActive(State == CollectablesSetState.Surfaced && set.Progress == 0);
            photoContainer.SetActive(show);
            button.interactable = show;
        }

        public override void UpdateState(bool selected)
        {
            base.UpdateState(selected);
            frame.UpdateState(selected, State);
        }
    }
}
