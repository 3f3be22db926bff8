/*
 * Base for a set tile in either view. Setup stores the set and its container and builds the items
 * and the photo; UpdateState shows the claim marker and refreshes the photo for the current
 * selection.
 */
using UnityEngine;
using System;
using System.Linq;
using Collectables.Model;

namespace Collectables.UI
{
    public abstract class SetEntry : MonoBehaviour
    {
        [SerializeField] protected EntryPhotoContainer entryPhoto;
        [SerializeField] protected EntryItemsContainer entryItems;
        [SerializeField] protected GameObject claimableObject;

        protected SetInfo set;
        private SetEntriesContainer parentContainer;

        protected CollectablesSetState State { get { return set.State; } }

        public virtual void Setup(SetInfo set, SetEntriesContainer parentContainer)
        {
            this.set = set;
            this.parentContainer = parentContainer;

            // Item tiles are built only for surfaced sets; sets in any other state get none.
            if (State == CollectablesSetState.Surfaced)
            {
                entryItems.Setup(set.Items.ToList());
            }

            entryPhoto.Setup(set);
        }

        /// <summary>
        /// Selection goes through the container passed to Setup, so Setup must run first.
        /// </summary>
        public void Select(bool forceUpdate = false)
        {
            parentContainer.Select(this, forceUpdate);
        }

        public virtual void UpdateState(bool selected)
        {
            try
            {
                claimableObject.SetActive(State == CollectablesSetState.Completed);
                entryPhoto.UpdateState(selected, State);
            }
            catch(NullReferenceException ex)
            {
                // A missing reference is reported rather than propagated, and the remaining steps
                // of this update are skipped.
                LogHelper.SendReport("Null Reference Exception - SetEntry.UpdateState", ex.Message, null);
            }
        }
    }
}
