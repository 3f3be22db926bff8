namespace Asset.Source
{
    /// <summary>
    /// The basic Asset Source definition
    /// </summary>
    public interface AssetSource
    {
        /// <summary>
        /// Get a value indicating that this source contains an asset specified.
        /// </summary>
        bool Contains(string assetPath);

        /// <summary>
        /// Immediatly load an Asset that is T
        /// </summary>
        T LoadImmediate<T>(string assetPath) where T : UnityEngine.Object;

        /// <summary>
        /// Asyncronously load an asset of T
        /// </summary>
        AsyncAssetRequest LoadAsync<T>(string assetPath, System.Action<T> callback) where T : UnityEngine.Object;

        void UnloadUnsed();

        /// <summary>
        /// Image-specific bundle check, kept apart from the general Contains test above.
        /// </summary>
        bool CheckIfBundleExistsForImage(string assetPath);
    }
}
