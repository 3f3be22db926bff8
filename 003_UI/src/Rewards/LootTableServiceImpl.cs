namespace Rewards
{
	using Rewards.Model;
	using Service;
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using Util;

	/// <summary>
	/// 	The LootTable Service implementation.
	/// </summary>
	public sealed class LootTableServiceImpl : LootTableService
	{
		#region Service Methods
		/// <summary>
		/// Determines whether the specified lootTableId is valid.
		/// </summary>
		/// <returns><c>true</c> if the specified lootTableId has a corresponding <see cref="LootTable"/> in the <see cref="RewardableConfig"/>; otherwise, <c>false</c>.</returns>
		public bool IsValid(string lootTableId) {
			// Only checks that a table with this id exists, not that one of its items covers the
			// player's level, so GetRewards can still fail for a valid id.
			return GlobalState.Instance.Config.lootTableConfig.lootTables.Any(table => {return table.id == lootTableId;});
		}

		/// <summary>
		/// The index is capped at the last bundle: with 3 bundles, index 5 returns bundle 2. The
		/// table must have an item covering the player's maxLevel.
		/// </summary>
		public List<RewardInfo> GetRewards(string lootTableId, int index)
		{
			LootTableItem lootTableItem = GetLootTableItem (lootTableId);
			int rewardId = Math.Min (index, lootTableItem.rewardsList.Count - 1);
			return lootTableItem.rewardsList [rewardId].rewards;
		}

		/// <summary>
		/// Returns the first table whose id matches, or null if none does.
		/// </summary>
		private LootTable GetLootTable(string lootTableId)
		{
			LootTable lootTable = null;
			foreach (LootTable item in GlobalState.Instance.Config.lootTableConfig.lootTables) {
				if (item.id == lootTableId) {
					lootTable = item;
					break;
				}
			}

			return lootTable;
		}

		private LootTableItem GetLootTableItem(string lootTableId)
		{
			var table = GetLootTable (lootTableId);
			foreach (var item in table.items) {
				// Both bounds are inclusive and the first matching item wins, so with overlapping
				// ranges 1-10 and 10-20, level 10 gets the first.
				if (item.minLevel <= GlobalState.User.maxLevel && GlobalState.User.maxLevel <= item.maxLevel) {
					return item;
				}
			}

			// Reached when no item's range covers the player's maxLevel.
			return null;
		}
		#endregion
	}
}
