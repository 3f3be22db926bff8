namespace Rewards 
{
	using Service;
	using Collectables.Model;
	using System.Collections.Generic;
	using UnityEngine;

	/// <summary>
	/// 	Constructs <see cref="Reward"/> implementations based on an itemType key.
	/// </summary>
	public sealed class RewardFactory : RewardService
	{
		#region Variables
		/// <summary>
		/// The Rewards based on an itemType key.
		/// </summary>
		private readonly Dictionary<string, Reward> rewards = new Dictionary<string, Reward>();

		/// <summary>
		/// The Default Reward which is a NullReward.
		/// </summary>
		private readonly Reward defaultReward = new NullReward();
		#endregion

		#region Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="RewardFactory"/> class.
		/// </summary>
		public RewardFactory() {
			// Keys are case-sensitive. Add throws on a duplicate key, so these fixed keys must not
			// match a booster property name added below.
			rewards.Add("coins", new CoinsReward());
			rewards.Add("hearts", new HeartsReward());
			rewards.Add("unlimited_lives", new UnlimitedHeartsReward());
			// Needs GlobalState.User to be loaded before this factory is built.
			AddBoosterRewards();
			AddCollectionRewards();
		}
		#endregion

		#region Reward Methods
		/// <summary>
		/// Creates a Reward for a valid itemType.
		/// </summary>
		public Reward Create(string itemType)
		{
			// Unknown keys get the shared NullReward, so Create never returns null for a missing
			// key. A null key makes ContainsKey throw.
			Reward result = defaultReward;
			if (ContainsKey(itemType))
			{
				// The same instance is returned on every call for a key, not a new one.
				result = rewards[itemType];
			}

			return result;
		}

		/// <summary>
		/// Returns the asset name for a given itemType
		/// </summary>
		/// <param name="itemType">Item type.</param>
		public string GetAssetName(string itemType)
		{
			// Unlike Create, this has no fallback and throws for an unregistered key.
			return rewards[itemType].GetAssetName();
		}
		/// <summary>
		/// Determines whether the <see cref="Rewards.RewardFactory"/> contains a specific key.
		/// </summary>
		/// <returns><c>true</c> if the <see cref="Rewards.RewardFactory"/> contains the specified key; otherwise, <c>false</c>.</returns>
		public bool ContainsKey(string key)
		{
			return rewards.ContainsKey(key);
		}

		/// <summary>
		/// Adds the booster rewards.
		/// </summary>
		private void AddBoosterRewards()
		{
			// Each public long instance property of the boosters object becomes a reward key with
			// the same name as the property.
			System.Type type = GlobalState.User.purchasables.boosters.GetType();
			var properties = type.GetProperties(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
			foreach (var propInfo in properties)
			{
				// Properties of any other type are not treated as boosters.
				if (propInfo.PropertyType == typeof(long))
				{
					rewards.Add(propInfo.Name, new BoosterReward(propInfo.Name));
				}
			}
		}

		private void AddCollectionRewards()
		{
			foreach (CollectableItemQuality quality in EnumExtensions.GetValues<CollectableItemQuality>())
			{
				rewards.Add(quality.ToString().ToLower(), new CollectionQualityReward(quality));
			}

			foreach (string setKey in GlobalState.Collectables.SetKeys)
			{
				// reward the collectable set
				rewards.Add(setKey,  new CollectionSetReward(setKey));
			}
			foreach (string itemKey in GlobalState.Collectables.ItemKeys)
			{
				// reward an item
				rewards.Add(itemKey, new CollectionItemReward(itemKey));
				 
			}
		}
		#endregion
	}
}
