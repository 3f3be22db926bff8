/*
 * Serves manifest bundles on the device from two folders named AssetBundles. One sits in the
 * built-in streaming assets and the other in persistent data, where the downloader writes. Loading
 * reads a file from whichever folder has a match. When neither folder has the manifest's exact
 * hash, the bundle is downloaded, and the asynchronous load waits for it.
 */
using System.IO;
using System;
using UnityEngine;
using Asset.Operation;

namespace Asset.Source
{
    public sealed class MobileAssetSource : ManifestAssetSource
    {
        private readonly AssetBundleStreamingDirectory builtInBundles;
        private readonly AssetBundleDataDirectory downloadedBundles;
        private readonly AssetBundleDownloader downloader;

        public MobileAssetSource(AssetOperationHandler handler)
            : base(handler)
        {
            // Manifest is already set, because the base constructor ran first. The built-in table
            // reflects the manifest as it was then, and later reloads do not change it.
            builtInBundles = new AssetBundleStreamingDirectory(GetPath(Application.streamingAssetsPath), Manifest);
            downloadedBundles = new AssetBundleDataDirectory(GetPath(Application.persistentDataPath));
            downloader = new AssetBundleDownloader(downloadedBundles);
        }

        protected override AssetBundle LoadBundleImmediate(AssetManifest.BundleManifest bundleManifest)
        {
            return AssetBundle.LoadFromFile(GetAssetBundlePath(bundleManifest));
        }

        protected override AssetOperation LoadBundleAsync(AssetManifest.BundleManifest bundleManifest,
            Action<AssetBundle> onComplete)
        {
            return new LoadAssetBundleOperation(() => GetAssetBundlePath(bundleManifest), onComplete);
        }

        /// <summary>
        /// Returns null when the exact version is already stored locally, so the load does not
        /// wait. The downloader itself can also return null, for a repeatedly failed URL, and then
        /// the load is not chained either.
        /// </summary>
        protected override AssetOperation DownloadBundleIfNeeded(AssetManifest.BundleManifest bundleManifest)
        {
            string bundleName = bundleManifest.Name;
            bool bundleExists = null != (builtInBundles.GetPath(bundleName, bundleManifest.FileHash) ?? downloadedBundles.GetPath(bundleName, bundleManifest.FileHash));

            return bundleExists ? null : downloader.DownloadImmediately(bundleManifest);
        }

        protected override bool CheckIfBundleExistsLocally(AssetManifest.BundleManifest bundleManifest)
        {
            string bundleName = bundleManifest.Name;
            bool bundleExists = null != (builtInBundles.GetPath(bundleName, bundleManifest.FileHash) ?? downloadedBundles.GetPath(bundleName, bundleManifest.FileHash));

            return bundleExists;
        }

        /// <summary>
        /// Only exact-hash matches count as cached here, so older local versions are still replaced
        /// by downloads.
        /// </summary>
        protected override void DownloadBundles()
        {
            foreach (AssetManifest.BundleManifest bundle in Manifest.Bundles.Values)
            {
                string cachedPath = downloadedBundles.GetPath(bundle.Name, bundle.FileHash) ??
                                    builtInBundles.GetPath(bundle.Name, bundle.FileHash);
                if(cachedPath == null)
                {
                    downloader.Download(bundle);
                }
            }
        }
        
        private static string GetPath(string basePath)
        {
            return Path.Combine(basePath, "AssetBundles");
        }

        /// <summary>
        /// Prefers a downloaded exact-hash copy, then a built-in exact-hash copy, then a lookup by
        /// name alone in each folder. The result is null if all four fail.
        /// </summary>
        private string GetAssetBundlePath(AssetManifest.BundleManifest manifest)
        {
            return downloadedBundles.GetPath(manifest.Name, manifest.FileHash)
                       ?? builtInBundles.GetPath(manifest.Name, manifest.FileHash) ??
                   downloadedBundles.GetPath(manifest.Name) ?? builtInBundles.GetPath(manifest.Name);
        }
    }
}
