using System;
using System.Collections;
using System.Collections.Generic;
using Model.Boosters;
using Service;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Loading
{
    /// <summary>
    /// The scene service: loads scenes through the engine's SceneManager and holds what the next
    /// scene reads. A transition raises OnStartLoading, loads in the background, raises OnSceneReady,
    /// waits for AllowTransition unless it was asked to start immediately, activates the scene and
    /// raises OnFinishedLoading. Lives on the GlobalState object, so it survives the loads.
    /// </summary>
    public sealed class SceneTransitionManager : MonoBehaviour, SceneService
    {
        public event Action OnStartLoading;
        public event Action OnSceneReady;
        public event Action OnFinishedLoading;

        private readonly List<BoosterType> preLevelBoosters = new List<BoosterType>();
        private AsyncOperation operation;

        public int LevelNumber { get; set; }
        public string NextLevelData { get; set; }
        public LevelType NextLevelType { get; set; }
        public string ReturnScene { get; set; }

        /// <summary>
        /// The scene left by the last transition, by the path scenes are loaded by ("Scenes/Map").
        /// </summary>
        public string PreviousScene { get; private set; }
        public int MapLevel { get; set; }
        public int WorldID { get; set; }

        public List<BoosterType> PreLevelBoosters
        {
            get { return this.preLevelBoosters; }
        }

        public void TransitionToScene(string sceneName, bool startImmediately = false)
        {
            this.PreviousScene = "Scenes/" + SceneManager.GetActiveScene().name;
            Raise(this.OnStartLoading);
            StartCoroutine(Transition(sceneName, startImmediately));
        }

        public void AllowTransition()
        {
            if (this.operation != null)
            {
                this.operation.allowSceneActivation = true;
            }
        }

        public void ReloadCurrentScene()
        {
            TransitionToScene(SceneManager.GetActiveScene().name, true);
        }

        public void Reset()
        {
            this.NextLevelData = null;
            this.preLevelBoosters.Clear();
        }

        /// <summary>
        /// The first scene has no transition of its own: it is ready to be left once gs has started
        /// and the start objects have read the player (a frame after GSInitializedEvent).
        /// </summary>
        private void Start()
        {
            GlobalState.EventService.Persistent.AddEventHandler<GSInitializedEvent>(OnGSInitialized);
        }

        private void OnGSInitialized()
        {
            GlobalState.EventService.Persistent.RemoveEventHandler<GSInitializedEvent>(OnGSInitialized);
            Util.FrameUtil.OnNextFrame(() => Raise(this.OnSceneReady));
        }

        private IEnumerator Transition(string sceneName, bool startImmediately)
        {
            AsyncOperation load = SceneManager.LoadSceneAsync(sceneName);
            load.allowSceneActivation = startImmediately;
            this.operation = load;
            while (load.progress < 0.9f)
            {
                yield return null;
            }

            Raise(this.OnSceneReady);
            while (!load.isDone)
            {
                yield return null;
            }

            if (this.operation == load)
            {
                this.operation = null;
            }

            Raise(this.OnFinishedLoading);
        }

        private static void Raise(Action action)
        {
            if (action != null)
            {
                action();
            }
        }
    }
}
