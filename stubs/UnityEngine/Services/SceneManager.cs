// Stand-in for the Unity engine: UnityEngine.SceneManagement.SceneManager (scenes are empty; a load clears the non-DontDestroyOnLoad objects).
using System;
using System.Collections;
using UnityEngine.StandIn;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public static class SceneManager
    {
        private static SceneLoadRunner runner;

        static SceneManager()
        {
            Player.OnReset += () =>
            {
                sceneLoaded = null;
                sceneUnloaded = null;
                activeSceneChanged = null;
            };
        }

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static event Action<Scene> sceneUnloaded;

        public static event Action<Scene, Scene> activeSceneChanged;

        public static Scene GetActiveScene()
        {
            return new Scene(Player.CurrentSceneName);
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            LoadSceneAsync(sceneName, mode);
        }

        /// <summary>Loads on a later frame, once allowSceneActivation is true.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            var operation = new AsyncOperation();
            if (!runner)
            {
                var go = new GameObject("SceneManager (stand-in)");
                go.hideFlags = HideFlags.HideAndDontSave;
                Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<SceneLoadRunner>();
            }
            runner.StartCoroutine(Load(sceneName, mode, operation));
            return operation;
        }

        private static IEnumerator Load(string scenePath, LoadSceneMode mode, AsyncOperation operation)
        {
            // A scene is loaded by its path ("Scenes/Map") and named by its file ("Map").
            string sceneName = System.IO.Path.GetFileName(scenePath);
            operation.progress = 0.9f;
            do
            {
                yield return null;
            }
            while (!operation.allowSceneActivation);
            // No scene file is read, so the new scene starts empty and any name loads; Unity
            // instantiates the scene's saved objects and reports an error for a scene that is not
            // in the build settings.
            Scene loaded = new Scene(sceneName);
            if (mode == LoadSceneMode.Single)
            {
                Scene previous = GetActiveScene();
                foreach (GameObject go in Player.RootGameObjects())
                {
                    if (!go.dontDestroyOnLoad)
                    {
                        Object.DestroyImmediate(go);
                    }
                }
                Player.CurrentSceneName = sceneName;
                Time.StandInSceneLoaded();
                if (previous.IsValid() && sceneUnloaded != null)
                {
                    sceneUnloaded(previous);
                }
                operation.SetDone();
                if (sceneLoaded != null)
                {
                    sceneLoaded(loaded, mode);
                }
                if (activeSceneChanged != null)
                {
                    activeSceneChanged(previous, loaded);
                }
            }
            else
            {
                operation.SetDone();
                if (sceneLoaded != null)
                {
                    sceneLoaded(loaded, mode);
                }
            }
        }

        /// <summary>Hidden object that carries the loads from frame to frame.</summary>
        private sealed class SceneLoadRunner : MonoBehaviour
        {
        }
    }
}
