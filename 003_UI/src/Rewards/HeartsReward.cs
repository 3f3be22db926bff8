/*
 * Adds the awarded count to the user's heart quantity and names the heart icon.
 */
namespace Rewards {
  public sealed class HeartsReward : Reward {
    public HeartsReward() {
    }

    public void Apply(int count) {
      GlobalState.User.purchasables.hearts.quantity += count;
    }

    public string GetAssetName() {
      return "heart_icon";
    }
  }
}
