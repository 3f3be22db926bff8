using System.Linq;
using Collectables.UI;
using UI.Popup;
using UnityEngine;

namespace Questing.UI
{
    /// <summary>
    /// The quests page (its QuestsContainer starts on Awake) and the collectables page, whose
    /// two linked views list the sets.
    /// </summary>
    public class QuestAndCollectionsPopup : Popup
    {
        [SerializeField] private SetEntriesContainer setPreviews;
        [SerializeField] private SetEntriesContainer setCarousel;

        public override void Setup(PopupConfig config)
        {
            base.Setup(config);
            var sets = GlobalState.Collectables.Sets.ToList();
            if (this.setPreviews != null)
            {
                this.setPreviews.Setup(sets);
            }
            if (this.setCarousel != null)
            {
                this.setCarousel.Setup(sets);
            }
        }

        /// <summary>
        /// Closes the popup for the quest taskID (e.g. to go play its level); the click carries it.
        /// </summary>
        public void Close(string taskID)
        {
            this.taskID = taskID;
            Close();
        }
    }
}
