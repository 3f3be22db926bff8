/*
 * Serves assets from Unity Resources folders. No bundles are involved, so the bundle checks always
 * succeed and unloading is left to Resources.UnloadUnusedAssets. Async loads go to the shared
 * handler as resource operations.
 */
using System;
using Asset.Operation;
using UnityEngine;
using System.Collections.Generic;

namespace Asset.Source
{
    public sealed class ResourcesAssetSource : AssetSource
    {
        private readonly AssetOperationHandler handler;
        private readonly List<string> Extensions = new List<string> {"png","prefab","asset","anim","controller","mp3","ogg","wav","json","txt","xml"};

        public ResourcesAssetSource(AssetOperationHandler handler)
        {
            this.handler = handler;
        }

        public bool Contains(string assetPath)
        {
            // The test actually loads the asset, of any type, to check that it exists.
            return Resources.Load(assetPath) != null;
        }

        public bool CheckIfBundleExistsForImage(string assetPath)
        {
            return true;
        }

        public T LoadImmediate<T>(string assetPath) where T : UnityEngine.Object
        {
            return Resources.Load<T>(assetPath);
        }

        public AsyncAssetRequest LoadAsync<T>(string assetPath, Action<T> callback)
            where T : UnityEngine.Object
        {
            AsyncAssetRequest<T> request = new AsyncAssetRequest<T>()
            {
                AssetPath = assetPath,
                AssetType = typeof(T)
            };
            // The callback is used as given, since resources keep no reference counts.
            request.Callback = callback;

            handler.Add(new LoadResourcesAssetOperation(request));
            
            return request;
        }

        public void UnloadUnsed()
        {
            Resources.UnloadUnusedAssets();
        }
    }
}
