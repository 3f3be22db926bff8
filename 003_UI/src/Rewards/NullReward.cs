namespace Rewards
{
	using Service;

	/// <summary>
	/// 	A NullReward used when a valid reward cannot be found for a given itemType key.
	/// </summary>
	public sealed class NullReward : Reward
	{
		#region Reward Methods
		/// <summary>
		/// Does nothing, so callers can apply an unknown key without a null check.
		/// </summary>
		public void Apply(int count) {}

		/// <summary>
		/// Gives no asset name for an unknown key.
		/// </summary>
		public string GetAssetName()
		{
			return string.Empty;
		}
		#endregion
	}
}
