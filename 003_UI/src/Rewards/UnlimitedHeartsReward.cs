namespace Rewards
{
	using Service;

	/// <summary>
	/// 	Provides a <see cref="Reward"/> mechanism to activate unlimited lives/hearts.
	/// </summary>
	public sealed class UnlimitedHeartsReward : Reward
	{
		#region Reward Methods
		/// <summary>
		/// 	Activates unlimited lives/hearts for the player.
		/// </summary>
		/// <param name="count">The amount of unlimited lives time to add.</param>
		public void Apply(int count)
		{

			// count is passed on unchanged; its unit is set by ActivateUnlimitedLives.
			GlobalState.User.purchasables.hearts.ActivateUnlimitedLives(count);
		}

		public string GetAssetName()
		{
			return "heart_icon";
		}
		#endregion
	}
}
