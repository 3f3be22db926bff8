// Stand-in for the Unity engine: UnityEngine.Resources, reading data files under StandIn.Player.ResourcesPath.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly string[] TextExtensions = { ".json", ".txt", ".bytes", ".xml" };
        private static readonly Dictionary<string, Object> Loaded = new Dictionary<string, Object>();

        static Resources()
        {
            StandIn.Player.OnReset += Loaded.Clear;
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        /// <summary>
        /// A TextAsset from path.(json|txt|bytes|xml), a ScriptableObject from path.asset.json; a missing
        /// TextAsset or ScriptableObject is null, anything else missing is a blank placeholder.
        /// </summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            string key = systemTypeInstance.FullName + ":" + path;
            Object asset;
            if (!Loaded.TryGetValue(key, out asset) || asset == null)
            {
                asset = Find(path, systemTypeInstance);
                Loaded[key] = asset;
            }
            return asset;
        }

        public static ResourceRequest LoadAsync(string path, Type type)
        {
            // The load runs at once and the request is already done on return; in Unity the asset
            // loads in the background over later frames.
            var request = new ResourceRequest { asset = Load(path, type) };
            request.SetDone();
            return request;
        }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object
        {
            return LoadAsync(path, typeof(T));
        }

        /// <summary>
        /// Frees nothing and finishes at once in this stub; Unity unloads the assets that nothing
        /// references any more.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets()
        {
            var operation = new AsyncOperation();
            operation.SetDone();
            return operation;
        }

        private static Object Find(string path, Type type)
        {
            string file = Path.Combine(StandIn.Player.ResourcesPath, path);
            string name = Path.GetFileName(path);
            if (type.IsAssignableFrom(typeof(TextAsset)))
            {
                foreach (string extension in TextExtensions)
                {
                    if (File.Exists(file + extension))
                    {
                        return new TextAsset(File.ReadAllBytes(file + extension)) { name = name };
                    }
                }
            }
            if (type == typeof(TextAsset))
            {
                return null;
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                if (type.IsAbstract || !File.Exists(file + ".asset.json"))
                {
                    return null;
                }
                string json = File.ReadAllText(file + ".asset.json");
                return ScriptableObject.CreateInstance(type, so =>
                {
                    JsonUtility.FromJsonOverwrite(json, so);
                    so.name = name;
                });
            }
            // A missing file of any other type gives a blank placeholder here, whereas Unity's
            // Resources.Load returns null when no asset is at the path.
            return Placeholder(type, name);
        }

        /// <summary>A blank asset standing for missing art; GameObjects and components sit on a prefab outside every scene.</summary>
        private static Object Placeholder(Type type, string name)
        {
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                var prefab = GameObject.CreateAsset(name);
                return type == typeof(GameObject) ? (Object)prefab : prefab.GetComponent(type) ?? prefab.AddComponent(type);
            }
            if (type == typeof(Sprite))
            {
                return Sprite.Create(new Texture2D(2, 2) { name = name }, new Rect(0f, 0f, 2f, 2f), new Vector2(0.5f, 0.5f));
            }
            if (type.IsAbstract)
            {
                return null;
            }
            Object asset = (Object)Activator.CreateInstance(type, true);
            asset.name = name;
            return asset;
        }
    }

    public class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }
}
