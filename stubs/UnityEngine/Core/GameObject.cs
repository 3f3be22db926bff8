// Stand-in for the Unity engine: UnityEngine.GameObject (components, activation, tags, Find).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        private bool activeSelfFlag = true;
        private bool activeKnown;

        /// <summary>Name of the scene the object belongs to (read by the SceneManager stand-in).</summary>
        internal string sceneName;

        internal bool dontDestroyOnLoad;

        /// <summary>A loaded asset (prefab): never active, only cloned by Instantiate.</summary>
        internal bool isAsset;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, new Type[0])
        {
        }

        public GameObject(string name, params Type[] components) : this(name, components.Contains(typeof(RectTransform)) ? typeof(RectTransform) : typeof(Transform), false)
        {
            Player.Register(this);
            RefreshActive();
            foreach (Type type in components)
            {
                if (!typeof(Transform).IsAssignableFrom(type))
                {
                    AddComponent(type);
                }
            }
        }

        /// <summary>Creates an object without registering or activating it (used by cloning).</summary>
        internal GameObject(string name, Type transformType, bool detached)
        {
            this.name = name;
            sceneName = Player.CurrentSceneName;
            Transform t = (Transform)Activator.CreateInstance(transformType, true);
            t.gameObject = this;
            components.Add(t);
            transform = t;
        }

        public Transform transform { get; private set; }

        public GameObject gameObject
        {
            get { return this; }
        }

        /// <summary>
        /// Any string is taken as a tag in this stub, unlike Unity, which throws when the tag is
        /// not defined in the project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public int layer { get; set; }

        public bool activeSelf
        {
            get { return activeSelfFlag; }
        }

        public bool activeInHierarchy
        {
            get { return activeSelfFlag && !destroyed && !isAsset && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public bool CompareTag(string tag)
        {
            return this.tag == tag;
        }

        public void SetActive(bool value)
        {
            if (activeSelfFlag != value)
            {
                activeSelfFlag = value;
                RefreshActive();
            }
        }

        /// <summary>Creates a prefab asset (for Resources and AssetBundle loads): not in the scene, never active.</summary>
        internal static GameObject CreateAsset(string name)
        {
            return new GameObject(name, typeof(Transform), false) { isAsset = true };
        }

        internal void SetActiveSilently(bool value)
        {
            activeSelfFlag = value;
        }

        internal void MarkDontDestroyOnLoad()
        {
            dontDestroyOnLoad = true;
            sceneName = "DontDestroyOnLoad";
        }

        /// <summary>Raises Awake/OnEnable or OnDisable where activeInHierarchy changed, here and below.</summary>
        internal void RefreshActive()
        {
            bool now = activeInHierarchy;
            if (now != activeKnown)
            {
                activeKnown = now;
                foreach (Component c in components.ToArray())
                {
                    if (now && activeInHierarchy)
                    {
                        c.Activate();
                    }
                    else if (!now)
                    {
                        c.Deactivate();
                    }
                }
            }
            foreach (Transform child in transform.Children())
            {
                child.gameObject.RefreshActive();
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            Component c = (Component)Activator.CreateInstance(componentType, true);
            c.gameObject = this;
            ObjectCloner.FillSerializedDefaults(c);
            components.Add(c);
            if (activeKnown)
            {
                c.Activate();
            }
            return c;
        }

        internal Component AddClonedComponent(Type componentType)
        {
            Component c = (Component)Activator.CreateInstance(componentType, true);
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T)
                {
                    return (T)(object)c;
                }
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            return components.FirstOrDefault(type.IsInstanceOfType);
        }

        public T[] GetComponents<T>()
        {
            return components.OfType<T>().ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            CollectInChildren(found, includeInactive);
            return found.ToArray();
        }

        private void CollectInChildren<T>(List<T> found, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return;
            }
            found.AddRange(components.OfType<T>());
            foreach (Transform child in transform.Children())
            {
                child.gameObject.CollectInChildren(found, includeInactive);
            }
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T c = t.gameObject.activeInHierarchy ? t.gameObject.GetComponent<T>() : default(T);
                if (c != null)
                {
                    return c;
                }
            }
            return default(T);
        }

        public static GameObject Find(string name)
        {
            string[] path = name.Trim('/').Split('/');
            foreach (GameObject go in Player.ActiveGameObjects())
            {
                if (go.name == path[path.Length - 1] && MatchesPath(go.transform, path, name.StartsWith("/")))
                {
                    return go;
                }
            }
            return null;
        }

        private static bool MatchesPath(Transform t, string[] path, bool fromRoot)
        {
            for (int i = path.Length - 1; i >= 0; i--, t = t.parent)
            {
                if (t == null || t.name != path[i])
                {
                    return false;
                }
            }
            return !fromRoot || t == null;
        }

        public static GameObject FindWithTag(string tag)
        {
            return FindGameObjectsWithTag(tag).FirstOrDefault();
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return FindWithTag(tag);
        }

        /// <summary>
        /// A tag that is not defined gives an empty array here, and FindWithTag and
        /// FindGameObjectWithTag give null. Unity throws for a tag that is not defined.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Player.ActiveGameObjects().Where(g => g.tag == tag).ToArray();
        }
    }
}
