namespace Rewards
{
	using System;
	using UnityCore.Math.Randomization;
	using UnityEngine;

	/// <summary>
	/// 	Describes a reward type, quantity, and corresponding weight in a weighted random distribution.
	/// 	A weighted random distribution calculates the probability of a case as Pn=Wn/sum(W)
	/// </summary>
	[Serializable]
	public sealed class RewardData : IWeighted
	{
		#region Variables
		/// <summary>
		/// 	The internal name of this Reward.
		/// </summary>
		[Tooltip("The internal name of the reward to give the player.")]
		public string name;

		/// <summary>
		/// 	The quantity of this Reward in a weighted random distribution.
		/// </summary>
		[Tooltip("The quantity of the reward to give the player.")]
		public int quantity;

		/// <summary>
		/// 	The weight of this Reward in a weighted random distribution Pi=Wi/sum(W)
		/// </summary>
		[Tooltip("The weight of this reward in the random distribution. Pi=Wi/sum(W)")]
		public int weight;

		/// <summary>
		/// 	The minimum player level for this Reward; 0 means no filtering.
		/// </summary>
		[Tooltip("Allow filtering by level")]
		public int minLevel;
		#endregion

		#region IWeighted Properties
		/// <summary>
		/// 	The weight for this Reward.
		/// </summary>
		public int Weight {
			// The weight is zeroed until the player reaches minLevel. With minLevel 5, a maxLevel
			// of 3 gives 0 and a maxLevel of 5 keeps the weight. So weights 2, 3, 5 with the last
			// one locked become odds of 2/5 and 3/5.
			get {
				int result = weight;
				if (minLevel != 0 && GlobalState.User.maxLevel < minLevel) {
					result = 0;
				}
				return result;
			}
		}
		#endregion
	}
}
