/*
 * Base for collection rewards: subclasses implement Apply and share the collections icon.
 */
namespace Rewards {
  public abstract class CollectionReward : Reward {
    public abstract void Apply(int count);

    public virtual string GetAssetName() {
      return "collections_icon";
    }
  }
}
