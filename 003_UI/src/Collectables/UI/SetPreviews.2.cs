using UnityEngine;
using System.Collections.Generic;
using Collectables.Model;
using Service;

namespace Collectables.UI {
	/// <summary>
	/// A preview grid that selects entries directly and, after scheduling the real entries, pads
	/// the last page with placeholder entries on the same throttle timeline.
	/// </summary>
	public class SetPreviews : SetEntriesContainer {
		[SerializeField] private int entriesPerPage;
		[SerializeField] private WeakPrefab fakeEntryPrefab;

		protected override Transform ContentTransform { get { return transform; } }
		
		
		protected override float CreateSets(List<SetInfo> sets, float delay) {
			float fireTime = base.CreateSets(sets, delay);
			// Pads the last page with placeholder entries; 7 sets at 4 per page add 1. A full last
			// page adds none.
			int count = (this.entriesPerPage - (sets.Count % this.entriesPerPage)) % this.entriesPerPage;
			fireTime = CreateFakeSets(count, fireTime);
			return fireTime;
		}
		
		protected override void SelectEntry(int index) {
			UpdateSelectedStates(index);
		}
		
		/// <summary>
		/// Placeholders continue from the last real entry's time, each one throttle later, and they
		/// are not added to entries, so they take no part in selection.
		/// </summary>
		private float CreateFakeSets(int count, float delay) {
			float fireTime = delay;
			for (int i = 0; i < count; i++)
			{
				fireTime += EntryThrottle;
				fakeEntryPrefab.InstantiateWithDelay(transform, fireTime, false);
			}
			return fireTime;
		}
	}
}
