namespace Rewards {
  public sealed class CollectionItemReward : CollectionReward {
    private string itemID;

    public CollectionItemReward(string itemID) {
      this.itemID = itemID;
    }

    /// <summary>
    /// Grants count copies of the single item itemID.
    /// </summary>
    public override void Apply(int count) {
      // Increment a collection model so meta logic can know about it
      GlobalState.Collectables.Collect(itemID, count);
    }
  }
}
