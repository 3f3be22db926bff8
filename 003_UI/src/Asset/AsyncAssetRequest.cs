using UnityEngine;
using System;

namespace Asset
{

    /// <summary>
    /// The basic Asyncronous asset load.
    /// </summary>
    public interface AsyncAssetRequest
    {
        /// <summary>
        /// Settable so whatever completes the load can store the loaded object here.
        /// </summary>
        UnityEngine.Object Asset { get; set; }

        string AssetPath { get; }

        Type AssetType { get; }

        /// <summary>
        /// Called when this load is done
        /// </summary>
        void InvokeCallback();
    }
}
