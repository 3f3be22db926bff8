/*
 * Completes the given collection set outright when applied; the count argument is unused.
 */
namespace Rewards {
  public sealed class CollectionSetReward : CollectionReward {
    private string setID;

    public CollectionSetReward(string setID) {
      this.setID = setID;
    }

    public override void Apply(int count) {
      GlobalState.Collectables.ForceCollectSet(setID);
    }
  }
}
