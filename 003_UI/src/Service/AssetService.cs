using Asset;
using System;
using UnityEngine;

namespace Service
{
    /// <summary>
    /// The Asset Service is how we exchange data in our games. The backend is AssetBundles, but even in the event
    /// that we are loading resources from Resources, we should still use the Asset Service. This enables us to eventually
    /// use ANY storage method that we would like, including bundle servers, etc.
    /// </summary>
    public interface AssetService : SharedService
    {
        /// <summary>
        /// OnLoadStart and OnLoadEnd pass a string, OnProgress passes a float, and OnComplete
        /// passes nothing.
        /// </summary>
        event Action<string> OnLoadStart;
        event Action<string> OnLoadEnd;
        event Action<float> OnProgress;
        event Action OnComplete;
        float Progress { get; }

        /// <summary>
        /// Is the service currently loading assets?
        /// </summary>
        bool IsLoading { get; }

        /// <summary>
        /// Unloads assets based on their load metric, keeping the place cleaned up and mem optimized.
        /// </summary>
        void UnloadUnusedAssets();

        /// <summary>
        /// Is an asset valid?
        /// </summary>
        bool IsValidPath(string path);

        /// <summary>
        /// Immediatly load an Asset of T from the default loader (AssetBundle, Resources, etc).
        /// </summary>
        T LoadAsset<T>(string assetPath) where T : UnityEngine.Object;

        /// <summary>
        /// Asyncronously load an Asset of T from the default loader (AssetBundle, Resources, etc).
        /// </summary>
        AsyncAssetRequest LoadAssetAsync<T>(string assetPath) where T : UnityEngine.Object;

        /// <summary>
        /// Asyncronously load an Asset of T with a callback on completion.
        /// </summary>
        AsyncAssetRequest LoadAssetAsync<T>(string assetPath, Action<T> callback) where T : UnityEngine.Object;

        // AssetBundle methods
        AssetBundle GetBundle(string name);
        /// <summary>
        /// These bundle methods mirror AssetBundleSource. LoadBundleAsync is void, so completion is
        /// not returned to the caller.
        /// </summary>
        void LoadBundle(string name);
        void LoadBundleAsync(string name);
        void UnloadBundle(string name);
        /// <summary>
        /// Same shape as AssetSource.CheckIfBundleExistsForImage, under a different name.
        /// </summary>
        bool AssetBundleExistForImage(string assetPath);
    }
}
