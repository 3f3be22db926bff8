using System;
using UnityEngine;

/// <summary>
/// Holds an asset key rather than a reference. The prefab is loaded through AssetService on every
/// instantiate.
/// </summary>
[Serializable]
public class WeakPrefab
{
	[SerializeField]
	private string prefab;

    public GameObject Instantiate(Transform parent, bool worldPositionStays = false)
    {
        var loadedPrefab = GlobalState.AssetService.LoadAsset<GameObject>(prefab);
        // By default the prefab's local transform values are kept under the parent.
        return UnityEngine.Object.Instantiate(loadedPrefab, parent, worldPositionStays);
    }

    /// <summary>
    /// Instantiates with a delay and calls back with the instantiated object
    /// </summary>
    public void InstantiateWithDelay(Transform parent, float delay, bool worldPositionStays = false, Action<GameObject> callback = null)
    {
        // The optional callback receives the new object once the delay has passed.
        Util.FrameUtil.AfterDelay(delay, () => {
            GameObject obj = Instantiate(parent, worldPositionStays);
            if (callback != null)
            {
                callback(obj);
            }
        });
    }

    /// <summary>
    /// Instantiates, loading the prefab from a thread. Calls back with the instantiated object
    /// </summary>
    public void InstantiateAsync(Transform parent, Action<GameObject> callback = null, bool worldPositionStays = false)
    {
        // Unlike InstantiateWithDelay, the callback comes before worldPositionStays here.
        GlobalState.AssetService.LoadAssetAsync<GameObject>(prefab, loadedPrefab =>
        {
            GameObject obj = UnityEngine.Object.Instantiate(loadedPrefab, parent, worldPositionStays);
            if (callback != null) callback(obj);
        });
    }
}
