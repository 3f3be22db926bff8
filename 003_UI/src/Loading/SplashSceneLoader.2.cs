using UnityEngine;
using Analytics.Events;
using Util;

namespace Loading
{
    public class SplashSceneLoader : SceneLoadNotifier
    {
        private const string LEVEL_ONE_PATH = "Level_1";

        private System.Action loadCallback;

        /// <summary>
        /// Runs the choice SetupScene made, as a play button would.
        /// </summary>
        public void Load()
        {
            loadCallback();
        }

        /// <summary>
        /// SetupScene must have set loadCallback first; if it is still null, this throws.
        /// </summary>
        public void EnableButtons()
        {
            GlobalState.EventService.Dispatch(new AppInitEndEvent());
            loadCallback();
            GlobalState.EventService.Dispatch(new StartGameLoadEvent());
        }

        protected override void Start()
        {
            OnReady.AddListener(OnReadyHandler);

            var events = GlobalState.EventService;
            // SetupScene runs on init and on every user state change, until the map branch drops
            // the latter handler.
            events.AddEventHandler<GSInitializedEvent>(SetupScene);
            events.AddEventHandler<FinishUserStateChangeEvent>(SetupScene);

            Initialize();
        }

        private void SetupScene()
        {
            // Level one's score still at or below zero sends the player to level one. Only this
            // branch calls OnSceneReady.
            if (GlobalState.User.levels[1].score <= 0) // Gotta hardcode the zero here because that's the default
            {
                loadCallback = LoadLevelOne;
                OnSceneReady();
            }
            else if (loadCallback != (System.Action)GlobalState.SceneService.AllowTransition)
            {
                GlobalState.EventService.RemoveEventHandler<FinishUserStateChangeEvent>(SetupScene);
                // Hooked a frame later; after that, the next map chunk to load dispatches one
                // world unlock check.
                FrameUtil.OnNextFrame(SetupCRMEvents);
                Service.SceneService sceneService = GlobalState.SceneService;
                // MapLevel is set now, but the transition waits until EnableButtons runs the
                // callback.
                sceneService.MapLevel = (int)GlobalState.User.maxLevel;
                loadCallback = () => sceneService.TransitionToScene("Scenes/Map", true);
            }
        }

        private void LoadLevelOne()
        {
            GlobalState.User.currentLevel = 1;

            Service.SceneService sceneService = GlobalState.SceneService;
            sceneService.LevelNumber = 1;
            sceneService.ReturnScene = "Scenes/Map";

            Service.AssetService assets = GlobalState.AssetService;
            sceneService.NextLevelData = assets.LoadAsset<TextAsset>(LEVEL_ONE_PATH).text;
            sceneService.TransitionToScene("Scenes/Level", true);
        }

        private void OnReadyHandler()
        {
            // One-shot: marks the install only on the first ready signal.
            OnReady.RemoveListener(OnReadyHandler);
            GlobalState.User.hasInstalled = true;
        }

        private void SetupCRMEvents()
        {
            // The check waits for the map's chunk, whose UnlockWorld listens from when it is built:
            // the chunk loads a frame or more after the map scene has finished loading.
            GlobalState.EventService.Persistent.AddEventHandler<LoadMapChunksEvent>(OnMapChunksLoaded);
        }

        private void OnMapChunksLoaded()
        {
            // Unsubscribes first, so the unlock check is sent only once.
            GlobalState.EventService.RemoveEventHandler<LoadMapChunksEvent>(OnMapChunksLoaded);
            GlobalState.EventService.Dispatch(new CheckWorldUnlockEvent());
        }
    }
}
