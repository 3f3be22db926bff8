/*
 * The base for a list of set entries that are created one at a time on a timer and kept selected
 * in step with a sibling container. Each timed creation refreshes every entry's state. A selection
 * change runs SelectEntry here and then on the sibling through OnSiblingUpdate, which does not
 * call back. currentIndex starts at 0, so the first entry counts as selected.
 */
using System.Collections.Generic;
using UnityEngine;
using Collectables;
using Collectables.Model;
using System;
using Util;
using Service;

namespace Collectables.UI {
	public abstract class SetEntriesContainer : MonoBehaviour {
		[SerializeField] private SetEntriesContainer siblingContainer;
		[SerializeField] private WeakPrefab entryPrefab;

		[SerializeField] [Range(0f,1f)] protected float entryThrottle = 0.15f;
		protected List<SetEntry> entries = new List<SetEntry>();
		protected int currentIndex;
		protected float EntryThrottle { get { return entryThrottle; } }

		protected abstract Transform ContentTransform { get; }


		public virtual void Setup(List<SetInfo> sets) {
			// Entries start one throttle after an initial delay of one throttle, so at 0.15 the
			// first entry appears at 0.3s.
			CreateSets(sets, EntryThrottle);
			UpdateAllStates();
		}


		public void Select(SetEntry entry, bool forceUpdate = false) {
			// IndexOf gives -1 for an entry not in the list.
			Select(entries.IndexOf(entry), forceUpdate);
		}

		public void Select(int index, bool forceUpdate = false) {
			if (forceUpdate || index != currentIndex) {
				SelectEntry(index);
				siblingContainer.OnSiblingUpdate(index);
			}
		}

		public void OnSiblingUpdate(int index) {
			SelectEntry(index);
		}



		protected virtual float CreateSets(List<SetInfo> sets, float delay) {
			float fireTime = delay;
			sets.ForEach( set => {
				SetInfo cachedSetItem = set;
				fireTime += EntryThrottle;
				// Each callback creates its set and then restates all entries created so far.
				FrameUtil.AfterDelay(fireTime, () => {
					CreateSet(cachedSetItem);
					UpdateAllStates();
				});
			});

			return fireTime;
		}

		protected virtual void CreateSet(SetInfo set) {
			// Instantiating and setting up a set entry
			try {
				GameObject setEntry = entryPrefab.Instantiate(ContentTransform, false);
				SetEntry entryScript = setEntry.GetComponent<SetEntry>();
				// Invalid sets are still created and set up but stay out of the list, so indices
				// count valid entries only.
				if (set.State != CollectablesSetState.Invalid)
					entries.Add(entryScript);
				entryScript.Setup(set, this);
			} catch (NullReferenceException) {
				LogHelper.SendReport("Null Reference Exception - SetEntriesContainer.CreateSet", string.Format("{0}-{1}-{2}", set.ID, set.AssetName, set.State));
			}
		}


		protected abstract void SelectEntry(int selectedIndex);


		protected virtual void UpdateAllStates() {
			for (int i = 0; i < entries.Count; i++)
				entries[i].UpdateState(i == currentIndex);
		}

		protected virtual void UpdateSelectedStates(int newIndex) {
			entries[currentIndex].UpdateState(false);
			currentIndex = newIndex;
			entries[currentIndex].UpdateState(true);
		}
	}
}
