/*
 * Keeps a row of maxBoosters pickers in sync with the level's BoosterData entry for one usage. A
 * level change pushes the stored boosters into the pickers, and missing slots show None. A picker
 * change writes its value back into that entry, first creating the entry or padding its array if
 * needed. Start needs a LevelManipulator in the scene.
 */
using Model.Boosters;
using System;
using System.Collections.Generic;
using System.Linq;
using Util;
using UnityEngine;

namespace LevelEditor.Boosters
{
	public sealed class BoosterUsagePanel : MonoBehaviour
	{
		[SerializeField]
		private BoosterUsage usage;
		[SerializeField]
		private int maxBoosters;
		[SerializeField]
		private BoosterFactory boosterFactory;

		[SerializeField]
		private BoosterPicker prefab;
		[SerializeField]
		private List<BoosterType> allowedTypes;

		private readonly List<BoosterPicker> pickers = new List<BoosterPicker>();
		private LevelManipulator manipulator;

		public void Start()
		{
			this.manipulator = GameObject.FindObjectOfType<LevelManipulator>();

			while (this.pickers.Count < this.maxBoosters)
			{
				GameObject clone = GameObject.Instantiate(this.prefab.gameObject, this.transform, false);
				BoosterPicker picker = clone.GetComponent<BoosterPicker>();
				picker.Initialize(this.boosterFactory, this.allowedTypes);
				// picker is declared inside the loop, so each handler captures its own picker.
				picker.OnValueChanged += () => this.UpdatePickerValue(picker);
				this.pickers.Add(picker);
			}

			GlobalState.EventService.AddEventHandler<LevelModifiedEvent>(this.OnLevelModified);
			// Fills the new pickers from the current level right away instead of waiting for the
			// first event.
			this.OnLevelModified();
		}

		private void OnDestroy()
		{
			GlobalState.EventService.RemoveEventHandler<LevelModifiedEvent>(this.OnLevelModified);
		}

		private void OnLevelModified()
		{
			BoosterData data = this.GetBoosterData();
			BoosterType[] boosters = data != null ? data.boosters ?? new BoosterType[0] : new BoosterType[0];

			for (int i = 0; i < this.maxBoosters; i++)
			{
				this.pickers[i].CurrentValue = boosters.Length <= i ? BoosterType.None : boosters[i];
			}
		}

		private void UpdatePickerValue(BoosterPicker picker)
		{
			BoosterData data = this.GetOrCreateBoosterData();
			int index = this.pickers.IndexOf(picker);
			// The picker's list position is its slot. GetOrCreateBoosterData guarantees at least
			// maxBoosters slots, so the index is in range.
			data.boosters[index] = picker.CurrentValue;
		}

		private BoosterData GetBoosterData()
		{
			BoosterData result = null;

			if (this.manipulator.Boosters != null && this.manipulator.Boosters.Any(b => b.usage == this.usage))
			{
				// If several entries share this usage, only the first is used.
				result = this.manipulator.Boosters.First(b => b.usage == this.usage);
			}

			return result;
		}

		private BoosterData GetOrCreateBoosterData()
		{
			BoosterData result = this.GetBoosterData();

			if (result == null)
			{
				result = new BoosterData()
				{
					usage = this.usage,
					boosters = MathUtil.Range(this.maxBoosters).Select(i => BoosterType.None).ToArray(),
				};

				List<BoosterData> boosters = new List<BoosterData>(
					this.manipulator.Boosters ?? new BoosterData[0]
				);
				boosters.Add(result);
				// The manipulator's array is replaced, not mutated, by a copy with the new entry
				// appended.
				this.manipulator.Boosters = boosters.ToArray();
			}
			else if (result.boosters == null || result.boosters.Count() < this.maxBoosters)
			{
				int currentCount = result.boosters == null ? 0 : result.boosters.Count();
				List<BoosterType> boosters = new List<BoosterType>(result.boosters ?? new BoosterType[0]);

				// Pads with None up to maxBoosters. With maxBoosters 3 and stored [X], the result
				// is [X, None, None].
				for (int i = currentCount; i < this.maxBoosters; i++)
				{
					boosters.Add(BoosterType.None);
				}

				result.boosters = boosters.ToArray();
			}

			return result;
		}
	}
}
