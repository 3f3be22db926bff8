/*
 * Lays out set previews in pages and pads the last page with fake entries, created on the same
 * staggered schedule as the real ones. Selecting an entry only updates the entries' selected
 * states.
 */
using UnityEngine;
using System.Collections.Generic;
using Collectables.Model;
using UnityEngine.UI;
using UI.Scroll;

namespace Collectables.UI
{
    public class SetPreviews : SetEntriesContainer
    {
        [SerializeField] private int entriesPerPage;
        [SerializeField] private WeakPrefab fakeEntryPrefab;

        protected override Transform ContentTransform
        {
            get { return transform; }
        }

        protected override float CreateSets(List<SetInfo> sets, float delay)
        {
            float time = base.CreateSets(sets, delay);

            // Plug the end with fake entries.
            int fillerCount = (entriesPerPage - (sets.Count % entriesPerPage)) % entriesPerPage;
            // With 5 sets and 4 per page, fillerCount is 4 - 5 % 4 = 3, so the fake entries
            // complete two pages of 4.
            time = CreateFakeSets(fillerCount, time);

            return time;
        }

        protected override void SelectEntry(int index)
        {
            UpdateSelectedStates(index);
        }

        /// <summary>
        /// Creates fake sets in case there are too few to fill a page.
        /// </summary>
        /// <returns>Update delay.</returns>
        /// <param name="count">How many fake sets should be created.</param>
        /// <param name="delay">Delay from <see cref="CreateSets"/>.</param>
        private float CreateFakeSets(int count, float delay)
        {
            float time = delay;
            for (int i = 0; i < count; ++i)
            {
                // Each fake entry appears one EntryThrottle after the previous one. With delay
                // 1.0, throttle 0.1 and count 3, the times are 1.1, 1.2 and 1.3, and 1.3 is
                // returned; a count of 0 returns the delay unchanged.
                time += EntryThrottle;

                fakeEntryPrefab.InstantiateWithDelay(transform, time);
            }

            return time;
        }
    }
}
