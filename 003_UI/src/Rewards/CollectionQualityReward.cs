/*
 * Grants collection pieces of one quality, as a map of item ID to count. Pieces can be generated
 * before Apply, which then collects those same pieces.
 */
using System.Collections.Generic;
using Collectables.Model;

namespace Rewards {
  public sealed class CollectionQualityReward : CollectionReward {
    #region Properties
    public Dictionary<string, int> Pieces { get; private set; }
    #endregion

    private CollectableItemQuality quality;

    public CollectionQualityReward(CollectableItemQuality quality) {
      this.quality = quality;
    }

    #region Methods
    public void GeneratePieces(int count) {
      Pieces = GlobalState.Collectables.GenerateCollectionItems(quality, count);
    }

    #region Reward
    public override void Apply(int count) {
      // The count matters only when no pieces exist yet; otherwise it is ignored.
      if (Pieces == null) {
        GeneratePieces(count);
      }

      // Increment a collection model so meta logic can know about it
      foreach (var kvp in Pieces) {
        GlobalState.Collectables.Collect(kvp.Key, kvp.Value);
      }
    }
    #endregion
  }
  #endregion
}
