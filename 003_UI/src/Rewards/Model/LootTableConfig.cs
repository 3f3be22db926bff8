namespace Rewards.Model
{
	using System.Collections.Generic;
	using System.Linq;
	using System;

	/// <summary>
	/// 	Represents a LootTable from the Rewardable Config
	/// </summary>
	[Serializable]
	public sealed class LootTable
	{
		#region Variables
		/// <summary>
		/// The Identifier for this LootTable
		/// </summary>
		public string id;

		/// <summary>
		/// The possible item quantity/quantities that should be dispensed from the LootTable
		/// </summary>
		public List<LootTableItem> items;
		#endregion
	}

	/// <summary>
	/// One level band of a loot table.
	/// </summary>
	[Serializable]
	public sealed class LootTableItem
	{
		/// <summary>
		/// Compared inclusively against GlobalState.User.maxLevel.
		/// </summary>
		public int minLevel;
		public int maxLevel;
		/// List of rewards.
		/// A list of rewards is a mux and the entire group will be applied to a player
		public List<LootTableRewards> rewardsList;
	}

	/// <summary>
	/// One bundle; every reward in it is given together.
	/// </summary>
	[Serializable]
	public sealed class LootTableRewards
	{
		public List<RewardInfo> rewards;
	}

	/// <summary>
	/// One reward key and how many of it to give.
	/// </summary>
	[Serializable]
	public sealed class RewardInfo
	{
		public string reward;
		public int amount;
	}
}
