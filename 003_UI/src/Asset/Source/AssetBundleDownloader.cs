/*
 * Downloads bundles that are missing from the data directory and keeps them in a queue, so that
 * normally only one runs at a time. Download adds a bundle to the queue, and DownloadImmediately
 * moves it to the front and starts it at once. A coroutine polls the running operations each
 * frame. When none are running, it starts the next queued one. A finished download is removed by
 * OnDownloadComplete. A failure counts against its URL, and after two failures Download refuses
 * that URL.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Asset.Operation;

namespace Asset.Source
{
    public sealed class AssetBundleDownloader
    {
        /// <summary>
        /// With the value 2, a URL that has failed twice gets no further attempts in this session.
        /// </summary>
        private const int FAILURE_LIMIT = 2;
        /// <summary>
        /// Holds pending or running operations by manifest, so a second request for the same bundle
        /// does not start a duplicate.
        /// </summary>
        private readonly Dictionary<AssetManifest.BundleManifest, DownloadAssetBundleOperation> bundles;
        private readonly AssetBundleDirectory directory;
        /// <summary>
        /// Ordered queue: the first activeCount entries are running and the rest are waiting.
        /// </summary>
        private readonly List<DownloadAssetBundleOperation> downloads = new List<DownloadAssetBundleOperation>();
        private readonly Dictionary<string, int> failureCounts = new Dictionary<string, int>();

        private int activeCount;

        public AssetBundleDownloader(AssetBundleDirectory directory)
        {
            this.bundles = new Dictionary<AssetManifest.BundleManifest, DownloadAssetBundleOperation>();
            this.directory = directory;
        }

        /// <summary>
        /// Returns null both when this manifest already has a pending operation and when its URL
        /// has reached the failure limit. Callers must handle a null operation.
        /// </summary>
        public DownloadAssetBundleOperation Download(AssetManifest.BundleManifest bundleManifest)
        {
            DownloadMobileBundleOperation downloadOperation = null;

            if (!bundles.ContainsKey(bundleManifest))
            {
                string url = CreateBundleURL(bundleManifest);

                if (!failureCounts.ContainsKey(url) || failureCounts[url] < FAILURE_LIMIT)
                {
                    string path = CreateBundlePath(bundleManifest);
                    downloadOperation = new DownloadMobileBundleOperation(url, path, OnDownloadComplete);

                    bundles.Add(bundleManifest, downloadOperation);
                    downloads.Add(downloadOperation);

                    StartNextDownload();
                }
            }

            return downloadOperation;
        }

     
        public DownloadAssetBundleOperation DownloadImmediately(AssetManifest.BundleManifest bundleManifest)
        {
            // A download already queued or running for this manifest is the one returned, so a load
            // chained after it waits for the file.
            DownloadAssetBundleOperation downloadOperation;
            if (!bundles.TryGetValue(bundleManifest, out downloadOperation))
            {
                downloadOperation = Download(bundleManifest);
            }

            // If Download returned null, IndexOf gives -1, which is below activeCount, so nothing
            // moves and null is returned.
            int index = downloads.IndexOf(downloadOperation);

            // An index below activeCount means the operation is already running, for example when
            // the queue was idle and Download just started it.
            if (index >= activeCount)
            {
                downloads.RemoveAt(index);
                downloads.Insert(0, downloadOperation);

                StartDownload(downloadOperation);
            }

            return downloadOperation;
        }

        /// <summary>
        /// Example: with base B, app version 1.2, name ui and hash h1, the URL is
        /// B/v1.2/android/ui.h1. If Url is set to x, the URL becomes B/x/android/ui.h1.
        /// </summary>
        public static string CreateBundleURL(AssetManifest.BundleManifest bundleManifest)
        {
            string url = string.Format("{0}/v{1}/{2}/{3}.{4}",
                                    Util.SingletonBehaviour<GlobalState>.Instance.Config.asset.ContentDownloadURL(),
                                    UnityEngine.Application.version,
                                    GetPlatformName(),
                                    bundleManifest.Name,
                                    bundleManifest.FileHash);

            if (!string.IsNullOrEmpty(bundleManifest.Url))
            {
                url = string.Format("{0}/{1}/{2}/{3}.{4}",
                                    Util.SingletonBehaviour<GlobalState>.Instance.Config.asset.ContentDownloadURL(),
                                    bundleManifest.Url,
                                    GetPlatformName(),
                                    bundleManifest.Name,
                                    bundleManifest.FileHash);
            }

            return url;
        }

        private static string GetPlatformName()
        {
            return "android";
        }

        /// <summary>
        /// Gives BasePath/name_hash, so different versions of one bundle get separate files.
        /// </summary>
        private string CreateBundlePath(AssetManifest.BundleManifest bundleManifest)
        {
            string file = string.Format("{0}_{1}", bundleManifest.Name, bundleManifest.FileHash);
            return Path.Combine(directory.BasePath, file);
        }

        private void StartNextDownload()
        {
            // The monitor is started only from an idle state, so at most one monitor coroutine
            // polls the queue.
            if (activeCount == 0 && downloads.Count > 0)
            {
                StartDownload(downloads[0]);
                Util.SingletonBehaviour<GlobalState>.Instance.RunCoroutine(DownloadMonitor());
            }
        }

        private void StartDownload(DownloadAssetBundleOperation operation)
        {
            operation.Start();
            activeCount++;
        }

        private IEnumerator DownloadMonitor()
        {
            // Skips the first frame, so the operation started just before gets a frame to begin.
            yield return null;

            while (activeCount > 0)
            {
                // Runs downward because completing an operation removes it from downloads and
                // lowers activeCount, and this keeps the lower indices that are still to be
                // visited in place.
                for (int i = activeCount - 1; i >= 0; i--)
                {
                    DownloadAssetBundleOperation download = downloads[i];
                    if (!download.Update())
                    {
                        download.Complete();
                    }
                }

                yield return null;
            }

            // Once every running download has finished, the next waiting one starts, which begins
            // a new monitor.
            StartNextDownload();
        }

        private void OnDownloadComplete(DownloadAssetBundleOperation operation)
        {
            // Finds the manifest by a linear search over the pending operations.
            AssetManifest.BundleManifest bundleManifest = bundles.First(pair => pair.Value == operation).Key;

            bundles.Remove(bundleManifest);
            downloads.Remove(operation);

            if (operation.Successful)
            {
                // On success, if the directory records a different hash for this name, its entry
                // is deleted and the directory rescans.
                if (bundleManifest.FileHash != directory.GetHash(bundleManifest.Name))
                {
                    directory.Delete(bundleManifest.Name);
                    directory.Refresh();
                }
            }
            else
            {
                int count;
                // TryGetValue leaves count at 0 for a URL not yet seen, so the first failure
                // stores 1.
                failureCounts.TryGetValue(operation.URL, out count);
                count++;

                failureCounts[operation.URL] = count;
            }

            activeCount--;
        }
    }
}
