// Stand-in for the Unity engine's player loop: frames, lifecycle messages, coroutines, Invoke, Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine.StandIn
{
    public static class Player
    {
        internal enum Phase
        {
            Fixed,
            Update,
            EndOfFrame
        }

        private sealed class Invocation
        {
            public MonoBehaviour Owner;
            public string Method;
            public float Due;
            public float Repeat;
        }

        private static readonly List<GameObject> gameObjects = new List<GameObject>();
        private static readonly List<ScriptableObject> scriptableObjects = new List<ScriptableObject>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<Invocation> invocations = new List<Invocation>();
        private static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();

        /// <summary>Application.dataPath.</summary>
        public static string DataPath { get; set; } = AppContext.BaseDirectory;

        /// <summary>Application.persistentDataPath.</summary>
        public static string PersistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), "standin-persistent");

        /// <summary>Folder Resources.Load reads from.</summary>
        public static string ResourcesPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");

        /// <summary>Scene new GameObjects belong to (set by the SceneManager stand-in).</summary>
        public static string CurrentSceneName { get; set; } = "";

        /// <summary>Raised by Reset so other parts clear their static state.</summary>
        public static event Action OnReset;

        internal static IEnumerable<ScriptableObject> ScriptableObjects
        {
            get { return scriptableObjects.ToArray(); }
        }

        /// <summary>Every live GameObject, in creation order.</summary>
        public static GameObject[] GameObjects()
        {
            return gameObjects.ToArray();
        }

        public static GameObject[] RootGameObjects()
        {
            return gameObjects.Where(g => g.transform.parent == null).ToArray();
        }

        internal static List<GameObject> ActiveGameObjects()
        {
            return gameObjects.Where(g => g.activeInHierarchy).ToList();
        }

        internal static void Register(GameObject go)
        {
            gameObjects.Add(go);
        }

        internal static void Register(ScriptableObject so)
        {
            scriptableObjects.Add(so);
        }

        public static void ReportException(Exception e)
        {
            // Exceptions go to standard error here rather than through Debug.LogException into
            // Unity's log.
            Console.Error.WriteLine(e);
        }

        /// <summary>One frame: FixedUpdate and the physics step, Start/Update, Invoke, coroutines, LateUpdate, end of frame, Destroy.</summary>
        public static void Frame()
        {
            Time.Advance();
            while (Time.fixedTime + Time.fixedDeltaTime <= Time.time)
            {
                Time.fixedTime += Time.fixedDeltaTime;
                Time.inFixedStep = true;
                Broadcast("FixedUpdate");
                PhysicsStep.Run(Time.fixedDeltaTime);
                RunCoroutines(Phase.Fixed);
                Time.inFixedStep = false;
            }
            foreach (Component c in Live())
            {
                if (!c.started && IsLive(c))
                {
                    c.started = true;
                    Messages.Send(c, "Start");
                }
            }
            Broadcast("Update");
            RunInvocations();
            RunCoroutines(Phase.Update);
            Broadcast("LateUpdate");
            RunCoroutines(Phase.EndOfFrame);
            List<KeyValuePair<Object, float>> due = destroys.Where(d => d.Value <= Time.time).ToList();
            destroys.RemoveAll(d => d.Value <= Time.time);
            foreach (KeyValuePair<Object, float> pair in due)
            {
                DestroyNow(pair.Key);
            }
        }

        public static void Run(int frames)
        {
            for (int i = 0; i < frames; i++)
            {
                Frame();
            }
        }

        /// <summary>Runs frames until the condition holds; false if it did not within maxFrames.</summary>
        public static bool RunUntil(Func<bool> condition, int maxFrames)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (condition())
                {
                    return true;
                }
                Frame();
            }
            return condition();
        }

        /// <summary>Destroys everything, resets Time and raises OnReset.</summary>
        public static void Reset()
        {
            foreach (GameObject go in RootGameObjects())
            {
                DestroyNow(go);
            }
            foreach (ScriptableObject so in scriptableObjects.ToArray())
            {
                DestroyNow(so);
            }
            gameObjects.Clear();
            coroutines.Clear();
            invocations.Clear();
            destroys.Clear();
            CurrentSceneName = "";
            Time.Reset();
            if (OnReset != null)
            {
                OnReset();
            }
        }

        /// <summary>Sends OnApplicationPause(paused) to every active component.</summary>
        public static void ApplicationPause(bool paused)
        {
            foreach (Component c in Live())
            {
                Messages.Send(c, "OnApplicationPause", paused);
            }
        }

        private static List<Component> Live()
        {
            return ActiveGameObjects().SelectMany(g => g.components).ToList();
        }

        private static bool IsLive(Component c)
        {
            return !c.destroyed && c.enableCalled && c.gameObject.activeInHierarchy;
        }

        private static void Broadcast(string message)
        {
            foreach (Component c in Live())
            {
                if (c.started && IsLive(c))
                {
                    Messages.Send(c, message);
                }
            }
        }

        private static void RunCoroutines(Phase phase)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (!co.done && co.IsReady(phase))
                {
                    co.Step();
                }
            }
            coroutines.RemoveAll(co => co.done);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine(owner, routine);
            coroutines.Add(co);
            co.Step();
            return co;
        }

        internal static void StopCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine co in coroutines.Where(c => c.owner == owner && c.routine == routine))
            {
                co.Stop();
            }
        }

        internal static void StopCoroutines(Component owner)
        {
            foreach (Coroutine co in coroutines.Where(c => ReferenceEquals(c.owner, owner)))
            {
                co.Stop();
            }
        }

        internal static void Invoke(MonoBehaviour owner, string method, float time, float repeat)
        {
            invocations.Add(new Invocation { Owner = owner, Method = method, Due = Time.time + time, Repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            invocations.RemoveAll(i => ReferenceEquals(i.Owner, owner) && i.Method == method);
        }

        private static void RunInvocations()
        {
            foreach (Invocation i in invocations.ToArray())
            {
                if (!i.Owner)
                {
                    invocations.Remove(i);
                }
                else if (i.Due <= Time.time && invocations.Contains(i))
                {
                    if (i.Repeat > 0f)
                    {
                        i.Due += i.Repeat;
                    }
                    else
                    {
                        invocations.Remove(i);
                    }
                    // A method name the owner lacks is skipped silently here, while Unity logs an
                    // error that the method couldn't be called.
                    Messages.Send(i.Owner, i.Method);
                }
            }
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        /// <summary>Destroys at once: OnDisable, OnDestroy, then the object counts as null.</summary>
        internal static void DestroyNow(Object obj)
        {
            if (!obj)
            {
                return;
            }
            GameObject go = obj as GameObject;
            Component component = obj as Component;
            if (go != null)
            {
                GameObject[] tree = go.transform.GetComponentsInChildren<Transform>(true).Select(t => t.gameObject).ToArray();
                foreach (GameObject g in tree)
                {
                    foreach (Component c in g.components.ToArray())
                    {
                        c.Deactivate();
                    }
                }
                foreach (GameObject g in tree)
                {
                    foreach (Component c in g.components.ToArray())
                    {
                        if (c.awoken)
                        {
                            Messages.Send(c, "OnDestroy");
                        }
                        c.destroyed = true;
                    }
                    gameObjects.Remove(g);
                    g.destroyed = true;
                }
                go.transform.Detach();
            }
            else if (component is Transform)
            {
                Console.Error.WriteLine("Destroying the Transform component is not permitted; destroy the GameObject.");
            }
            else if (component != null)
            {
                component.Deactivate();
                if (component.awoken)
                {
                    Messages.Send(component, "OnDestroy");
                }
                component.gameObject.components.Remove(component);
                component.destroyed = true;
            }
            else
            {
                if (obj is ScriptableObject)
                {
                    Messages.Send(obj, "OnDisable");
                    Messages.Send(obj, "OnDestroy");
                    scriptableObjects.Remove((ScriptableObject)obj);
                }
                obj.destroyed = true;
            }
        }
    }
}
