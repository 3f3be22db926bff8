/*
 * Maps asset paths to bundles through a manifest, loads bundles with their dependencies either at
 * once or through chained asynchronous operations, and counts references to them. The built-in
 * manifest comes from Resources. After the service initializes, it is rebuilt with a remote config
 * overlay, and again on every config change. A bundle whose count drops to zero is placed in a
 * queue and unloaded by a coroutine one second at a time, unless it is referenced again first.
 * Subclasses supply file loading, downloading and local existence checks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Asset.Operation;
using UnityEngine;
using Logger = gs.log.Logger;

namespace Asset.Source
{
    public abstract class ManifestAssetSource : AssetBundleSource
    {
        /// <summary>
        /// The remote config key whose value holds the manifest deltas.
        /// </summary>
        private const string MANIFEST_OVERLAY_KEY = "assetManifest";

        protected readonly Logger logger;

        /// <summary>
        /// An entry with a null bundle means the bundle is still loading. Loaded bundles keep their
        /// entry until they are unloaded.
        /// </summary>
        private readonly Dictionary<string, BundleInfo> bundles = new Dictionary<string, BundleInfo>();
        /// <summary>
        /// Bundles whose reference count reached zero and are waiting for a delayed unload.
        /// AddReference removes them again.
        /// </summary>
        private readonly List<BundleInfo> unloadQueue = new List<BundleInfo>();

        protected AssetManifest Manifest { get; private set; }

        /// <summary>
        /// Bundle name to manifest entry. This is the same dictionary object as Manifest.Bundles.
        /// </summary>
        private Dictionary<string, AssetManifest.BundleManifest> bundleLookup;
        /// <summary>
        /// Asset path to its bundle. If a path appears in several bundles, the last one enumerated
        /// wins.
        /// </summary>
        private Dictionary<string, AssetManifest.BundleManifest> cache;

        private TextAsset defaultManifest;

        public ManifestAssetSource(AssetOperationHandler handler)
        {
            logger = gs.LoggerFactory.GetLogger(GetType());

            Handler = handler;

            // LoadManifest is virtual and runs inside this constructor, before any subclass
            // constructor body, so an override must not rely on subclass fields.
            InitFromManifest(LoadManifest());
        }

        protected AssetOperationHandler Handler { get; private set; }

        public bool Contains(string assetPath)
        {
            return LocateAsset(assetPath) != null;
        }

        /// <summary>
        /// Throws ArgumentException for an unknown path. The reference is added and then released
        /// around the asset load, so the net count is unchanged. A bundle that had zero references
        /// goes back into the unload queue afterwards.
        /// </summary>
        public T LoadImmediate<T>(string assetPath) where T : UnityEngine.Object
        {
            AssetManifest.BundleManifest manifest = GetManifestForAsset(assetPath);

            AssetBundle bundle = GetBundleImmediate(manifest);

            AddReference(manifest.Name);

            T asset = bundle.LoadAsset<T>(assetPath);

            // ReleaseReference takes the asset path and maps it back to the bundle.
            ReleaseReference(assetPath);

            return asset;
        }


        /// <summary>
        /// Takes the reference now. The request's callback releases it after the caller's callback
        /// runs, so the bundle stays loaded while the asset load is pending.
        /// </summary>
        public AsyncAssetRequest LoadAsync<T>(string assetPath, Action<T> callback)
            where T : UnityEngine.Object
        {
            AssetManifest.BundleManifest manifest = GetManifestForAsset(assetPath);

            AsyncAssetRequest<T> request = CreateAssetRequest(assetPath, callback);

            AssetOperation loadOperation = new LoadBundleAssetOperation(request, manifest.Name);

            // A loaded bundle lets the asset operation go straight to the handler. Otherwise it is
            // chained after the bundle's load, which is started or reused.
            if (bundles.ContainsKey(manifest.Name) && bundles[manifest.Name].bundle != null)
            {
                Handler.Add(loadOperation);
            }
            else
            {
                AssetOperation operation = GetBundleAsync(manifest, null);
                operation.Add(loadOperation);
            }

            // By this point GetBundleAsync has created the entry, if one did not exist, so the
            // indexer does not throw here.
            unloadQueue.Remove(bundles[manifest.Name]);
            bundles[manifest.Name].referenceCount++;

            return request;
        }

        /// <summary>
        /// Throws ArgumentException for an unknown path, and checks only whether the file exists
        /// locally.
        /// </summary>
        public bool CheckIfBundleExistsForImage(string assetPath)
        {
            AssetManifest.BundleManifest manifest = GetManifestForAsset(assetPath);
            return CheckIfBundleExistsLocally(manifest);
        }

        /// <summary>
        /// Returns null both for unknown bundles and for bundles that are still loading.
        /// </summary>
        public AssetBundle GetBundle(string name)
        {
            return bundles.ContainsKey(name) ? bundles[name].bundle : null;
        }

        public void LoadBundle(string name)
        {
            // The bundleLookup indexer throws for an unknown name. The loaded bundle is stored in
            // bundles (or the stored one kept), so AddReference finds its entry.
            GetBundleImmediate(bundleLookup[name]);
            AddReference(name);
        }

        public void LoadBundleAsync(string name)
        {
            try
            {
                AssetManifest.BundleManifest bundleManifest = bundleLookup[name];
                // The reference is taken only once the bundle has finished loading, and only if it
                // loaded: a failed load has removed the entry.
                Action action = () => { if (bundles.ContainsKey(name)) AddReference(name); };

                AssetOperation operation = GetBundleAsync(bundleManifest, action);

                // A null operation for an already loaded bundle counts as immediate success, so
                // the reference is added here and not in the callback.
                if (operation == null && bundles.ContainsKey(bundleManifest.Name) &&
                    bundles[bundleManifest.Name].bundle != null)
                {
                    AddReference(name);
                }
            }
            catch (KeyNotFoundException e)
            {
                logger.Error("KeyNotFoundException in for key {0}.  {1}", name, e.Message);
            }
        }

        /// <summary>
        /// Unknown names are ignored. Only the drop to exactly zero adds the bundle to the queue,
        /// so surplus releases that push the count below zero never queue it.
        /// </summary>
        public void UnloadBundle(string name)
        {
            BundleInfo bundle;

            if (bundles.TryGetValue(name, out bundle))
            {
                bundle.referenceCount--;

                if (bundle.referenceCount == 0)
                {
                    unloadQueue.Add(bundle);

                    // A coroutine is started only when the queue goes from empty to one item,
                    // because the running coroutine empties the whole queue.
                    if (unloadQueue.Count == 1)
                    {
                        Util.SingletonBehaviour<GlobalState>.Instance.RunCoroutine(UnloadBundles());
                    }
                }
            }
        }

        public void UnloadUnsed()
        {
        }

        /// <summary>
        /// Returns null for a path that is not in the current manifest.
        /// </summary>
        protected AssetManifest.BundleManifest LocateAsset(string assetPath)
        {
            return cache.ContainsKey(assetPath) ? cache[assetPath] : null;
        }

        /// <summary>
        /// A new entry has no bundle and no references.
        /// </summary>
        protected BundleInfo GetOrCreateBundleInfo(string name)
        {
            if (!bundles.ContainsKey(name))
            {
                bundles.Add(name, new BundleInfo {name = name});
            }

            return bundles[name];
        }

        protected virtual AssetManifest LoadManifest()
        {
            defaultManifest = Resources.Load<TextAsset>("AssetManifest");

            // With no built-in manifest, an empty one is returned and no reload handlers are
            // registered.
            if (defaultManifest != null)
            {
                // Registered on the persistent channel, so after initialization the manifest is
                // rebuilt once and then on each config change.
                GlobalState.EventService.Persistent.AddEventHandler<GSInitializedEvent>(() =>
                {
                    GlobalState.EventService.AddEventHandler<GSConfigChangeEvent>(ReloadManifest);

                    ReloadManifest();
                });

                return Newtonsoft.Json.JsonConvert.DeserializeObject<AssetManifest>(defaultManifest.text);
            }

            return new AssetManifest();
        }

        /// <summary>
        /// Removing the bundle from the unload queue cancels its pending unload. The indexer throws
        /// if the name has no entry.
        /// </summary>
        protected void AddReference(string name) {
            unloadQueue.Remove(bundles[name]);
            bundles[name].referenceCount++;
        }

        /// <summary>
        /// The parameter is an asset path, not a bundle name, and an unknown path throws
        /// ArgumentException.
        /// </summary>
        protected void ReleaseReference(string name)
        {
           UnloadBundle(GetManifestForAsset(name).Name);
        }

        protected abstract AssetBundle LoadBundleImmediate(AssetManifest.BundleManifest bundleManifest);

        protected abstract AssetOperation LoadBundleAsync(AssetManifest.BundleManifest bundleManifest,
            Action<AssetBundle> onComplete);

        protected abstract AssetOperation DownloadBundleIfNeeded(AssetManifest.BundleManifest bundleManifest);

        protected abstract void DownloadBundles();

        protected abstract bool CheckIfBundleExistsLocally(AssetManifest.BundleManifest bundleManifest);

        private void ReloadManifest()
        {
            try
            {
                // Always starts from the built-in text, so deltas from earlier reloads do not pile
                // up.
                string json = defaultManifest.text;
                IDictionary<string, object> config = gs.GS.Api.Config;
                object overlay;
                if (config.TryGetValue(MANIFEST_OVERLAY_KEY, out overlay))
                {
                    var overlayDict = (Dictionary<string, object>) overlay;
                    var newManifestDict = gs.data.JSON.LaxParse<IDictionary<string, object>>(json);
                    // Deltas are applied in the order of their sorted keys, so "10" comes before
                    // "2".
                    foreach (var kvp in overlayDict.OrderBy(key => key.Key))
                    {
                        gs.data.Data.ApplyDelta(newManifestDict, kvp.Value as IList<object>, true);
                    }

                    json = gs.data.JSON.Stringify(newManifestDict, false);
                }

                // Any failure, including an overlay that is not a dictionary, is logged and the
                // previous manifest stays in place.
                InitFromManifest(Newtonsoft.Json.JsonConvert.DeserializeObject<AssetManifest>(json));

                // Queues downloads for bundles that the new manifest needs and that are not yet
                // stored locally.
                DownloadBundles();
            }
            catch (Exception e)
            {
                logger.Error(e.Message);
            }
        }

        /// <summary>
        /// Replaces the lookup tables only. BundleInfo entries for loaded bundles and their counts
        /// survive the reload.
        /// </summary>
        private void InitFromManifest(AssetManifest assetManifest)
        {
            Manifest = assetManifest;

            bundleLookup = Manifest.Bundles;
            cache = new Dictionary<string, AssetManifest.BundleManifest>();

            foreach (AssetManifest.BundleManifest bundle in Manifest.Bundles.Values)
            {
                foreach (string assetPath in bundle.Assets)
                {
                    cache[assetPath] = bundle;
                }
            }
        }

        private AssetManifest.BundleManifest GetManifestForAsset(string assetPath)
        {
            AssetManifest.BundleManifest manifest = LocateAsset(assetPath);

            if (manifest == null)
            {
                throw new ArgumentException("Unable to locate requested asset: " + assetPath);
            }

            return manifest;
        }

        /// <summary>
        /// Loads dependencies first, recursively, but takes no references on them. A bundle that is
        /// still loading asynchronously is loaded here too, and the async callback later keeps this
        /// copy.
        /// </summary>
        private AssetBundle GetBundleImmediate(AssetManifest.BundleManifest bundleManifest)
        {
            if (!bundles.ContainsKey(bundleManifest.Name) || bundles[bundleManifest.Name].bundle == null)
            {
                foreach (string dependency in bundleManifest.Dependencies)
                {
                    GetBundleImmediate(Manifest.GetBundleByName(dependency));
                }

                logger.Debug("Loading asset bundle " + bundleManifest.Name);

                GetOrCreateBundleInfo(bundleManifest.Name).bundle = LoadBundleImmediate(bundleManifest);
            }

            return bundles[bundleManifest.Name].bundle;
        }

        /// <summary>
        /// Only the first request for a name starts a load. Later callers get the stored operation,
        /// which is null once the load has finished.
        /// </summary>
        private AssetOperation GetBundleAsync(AssetManifest.BundleManifest bundleManifest, Action onComplete)
        {
            string bundleName = bundleManifest.Name;

            if (!bundles.ContainsKey(bundleName))
            {
                GetOrCreateBundleInfo(bundleName);

                AssetOperation operation = CreateLoadBundleOperation(bundleManifest, onComplete);

                // The load is chained after each dependency that had no entry yet or is still
                // loading. Dependencies already loaded are not waited on.
                int dependencies = LoadDependenciesForBundle(bundleManifest, operation);

                AssetOperation download = DownloadBundleIfNeeded(bundleManifest);

                if (download != null)
                {
                    download.Add(operation);
                }

                // With no dependency to wait on, the operation is queued at once. Otherwise the
                // last dependency to finish starts it.
                if (dependencies == 0)
                {
                    Handler.Add(operation);
                }

                bundles[bundleName].loadOperation = operation;

                logger.Debug("Async loading asset bundle " + bundleName);
            }

            return bundles[bundleName].loadOperation;
        }

        private AsyncAssetRequest<T> CreateAssetRequest<T>(string assetPath, Action<T> callback)
            where T : UnityEngine.Object
        {
            AsyncAssetRequest<T> request = new AsyncAssetRequest<T>();
            request.AssetPath = assetPath;
            request.AssetType = typeof(T);
            // Wraps the caller's callback so that the reference taken in LoadAsync is released
            // after it runs.
            request.Callback = (T asset) =>
            {
                Util.ActionUtil.Invoke(callback, asset);

                ReleaseReference(assetPath);
            };

            return request;
        }

        private AssetOperation CreateLoadBundleOperation(AssetManifest.BundleManifest bundleManifest, Action onComplete)
        {
            string bundleName = bundleManifest.Name;

            AssetOperation operation = LoadBundleAsync(bundleManifest,
                (bundle) =>
                {
                    logger.Debug("Finished loading bundle " + bundleName);

                    if (bundles.ContainsKey(bundleName))
                    {
                        bundles[bundleName].loadOperation = null;
                        // Keeps a bundle that GetBundleImmediate loaded in the meantime. A failed
                        // load with no prior bundle removes the entry, so the next request
                        // retries.
                        bundles[bundleName].bundle = bundles[bundleName].bundle ?? bundle;

                        if (bundles[bundleName].bundle == null)
                        {
                            bundles.Remove(bundleName);
                        }
                    }
                    else
                    {
                        // If the entry was unloaded during the load, it is recreated with zero
                        // references.
                        bundles.Add(bundleName, new BundleInfo {name = bundleName, bundle = bundle});
                    }

                    Util.ActionUtil.Invoke(onComplete);
                });
            return operation;
        }

        /// <summary>
        /// Returns how many dependencies this load now waits on. GetBundleAsync uses this count to
        /// decide whether to queue the load immediately.
        /// </summary>
        private int LoadDependenciesForBundle(AssetManifest.BundleManifest bundleManifest, AssetOperation operation)
        {
            int dependencies = 0;

            foreach (string dependency in bundleManifest.Dependencies)
            {
                if (!bundles.ContainsKey(dependency) || bundles[dependency].loadOperation != null)
                {
                    AssetOperation dependencyOperation = GetBundleAsync(Manifest.GetBundleByName(dependency), null);
                    dependencyOperation.Add(operation);
                    dependencies++;
                }
            }

            return dependencies;
        }

        private IEnumerator UnloadBundles()
        {
            // The one-second delay before each unload gives a quick re-reference time to remove
            // the bundle from the queue.
            yield return new WaitForSeconds(1);

            while (unloadQueue.Count > 0)
            {
                BundleInfo bundle = unloadQueue[0];
                unloadQueue.RemoveAt(0);

                logger.Debug("Unloading asset bundle " + bundle.name);

                // Unload(false) frees the bundle but leaves the assets already loaded from it
                // alive.
                bundle.bundle.Unload(false);
                bundles.Remove(bundle.name);

                yield return new WaitForSeconds(1);
            }
        }

        /// <summary>
        /// Holds the state of one bundle. bundle stays null until it has loaded, and loadOperation
        /// is non-null only while an async load started by GetBundleAsync is pending.
        /// </summary>
        protected sealed class BundleInfo
        {
            public string name;

            public AssetBundle bundle;

            public int referenceCount;

            public AssetOperation loadOperation;
        }
    }
}
