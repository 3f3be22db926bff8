using Asset.Operation;
using UnityEngine;

namespace Asset.Source
{
    /// <summary>
    /// Project Source of all the Bundles that we built
    /// </summary>
    public interface AssetBundleSource : AssetSource
    {
        /// <summary>
        /// Get a the Asset Bundle by name
        /// </summary>
        AssetBundle GetBundle(string name);

        /// <summary>
        /// Load a Bundle
        /// </summary>
        void LoadBundle(string name);

        /// <summary>
        /// Load a bundle asyncronously
        /// </summary>
        void LoadBundleAsync(string name);

        /// <summary>
        /// Unload an Asset Bundle
        /// </summary>
        void UnloadBundle(string name);
    }
}
