using UnityEngine;

namespace Collectables.UI
{
    /// <summary>
    /// The carousel side of the set browser: one large entry per set in a scrolling strip, kept
    /// on the same set as the previews beside it.
    /// </summary>
    public class SetCarousel : SetEntriesContainer
    {
        [SerializeField] private RectTransform content;

        protected override Transform ContentTransform
        {
            get { return this.content != null ? this.content : this.transform; }
        }

        protected override void SelectEntry(int index)
        {
            UpdateSelectedStates(index);
        }
    }
}
