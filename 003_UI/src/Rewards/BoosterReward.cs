namespace Rewards {
  public sealed class BoosterReward : Reward {
    private string boosterProperty;

    public BoosterReward(string boosterProperty) {
      this.boosterProperty = boosterProperty;
    }

    public void Apply(int count) {
      // Increment a booster model so meta logic can know about it
      State.Boosters boosters = GlobalState.User.purchasables.boosters;
      // A negative count lowers the booster total.
      boosters[boosterProperty] += count;
    }

    public string GetAssetName() {
      // The icon name comes from the property: "x" gives "x_icon".
      return string.Format("{0}_icon", boosterProperty);
    }
  }
}
