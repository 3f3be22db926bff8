using UnityEngine;


/// <summary>
/// Interface for the multiple potential types of items in the store
/// </summary>
public interface IStoreItemEntry
{
    /// <summary>
    /// The store calls this once per entry, passing the item config and its callbacks.
    /// </summary>
    void Initialize(GameConfig.StoreConfig.StoreItem storeItem, Service.StoreService store, string postfix, System.Action enableBlockAction, System.Action<string> onClickAction);
}
