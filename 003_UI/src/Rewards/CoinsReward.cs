/*
 * Adds the awarded count to the user's coin quantity and names the coins icon.
 */
namespace Rewards {
  public sealed class CoinsReward : Reward {
    public CoinsReward() {
    }

    public void Apply(int count) {
      GlobalState.User.purchasables.coins.quantity += count;
    }

    public string GetAssetName() {
      return "coins_icon";
    }
  }
}
