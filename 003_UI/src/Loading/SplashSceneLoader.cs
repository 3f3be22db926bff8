/*
 * Decides where the splash screen leads. A player with no score on level one goes straight into
 * level one, and a returning player goes to the map at their highest level. SetupScene runs on
 * service initialization and on user-state changes and stores the choice in loadCallback for Load,
 * so Load needs SetupScene to have run first.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace Loading
{
    public class SplashSceneLoader : SceneLoadNotifier
    {
        private const string LEVEL_ONE_PATH = "Level_1";

        [SerializeField]
        private GameObject playButton;

        [SerializeField]
        private GameObject socialButton;

        private System.Action loadCallback;

        public void Load()
        {
            this.loadCallback();
        }

        public void EnableButtons()
        {
            GlobalState.EventService.Dispatch(new Analytics.Events.AppInitEndEvent());
            // Dispatches the app-init analytics event, then invokes the play button's onClick as
            // if it had been tapped.
            this.playButton.GetComponent<Button>().onClick.Invoke();
        }

        #region Scene Setup

        protected override void Start()
        {
            this.OnReady.AddListener(this.OnReadyHandler);
            var es = GlobalState.EventService;
            es.AddEventHandler<GSInitializedEvent>(this.SetupScene);
            es.AddEventHandler<FinishUserStateChangeEvent>(this.SetupScene);
            this.Initialize();
        }

        private void SetupScene()
        {
            // A score of zero or less on levels[1] marks a new player. This branch keeps its
            // handler, so it can run again on later user-state changes.
            if (GlobalState.User.levels [1].score <= 0)
            {
                this.loadCallback = this.LoadLevelOne;
                this.OnSceneReady();
            }
            else if (this.loadCallback != new System.Action(GlobalState.SceneService.AllowTransition))
            {
                GlobalState.EventService.RemoveEventHandler<FinishUserStateChangeEvent> (this.SetupScene);
                Util.FrameUtil.OnNextFrame(this.SetupCRMEvents);
                var sceneService = GlobalState.SceneService;
                sceneService.MapLevel = (int)GlobalState.User.maxLevel;
                this.loadCallback = () => sceneService.TransitionToScene("Scenes/Map", true);
            }
        }

        private void LoadLevelOne()
        {
            GlobalState.User.currentLevel = 1;
            var sceneService = GlobalState.SceneService;
            sceneService.LevelNumber = 1;
            sceneService.ReturnScene = "Scenes/Map";
            var assetService = GlobalState.AssetService;
            sceneService.NextLevelData = assetService.LoadAsset<TextAsset>(LEVEL_ONE_PATH).text;
            sceneService.TransitionToScene("Scenes/Level", true);
        }

        private void OnReadyHandler()
        {
            this.OnReady.RemoveListener(this.OnReadyHandler);
            // The listener removes itself, so hasInstalled is set on the first OnReady only.
            GlobalState.User.hasInstalled = true;
        }
        #endregion

        #region Customer Service Event Dispatch

        private void SetupCRMEvents()
        {
            GlobalState.SceneService.OnFinishedLoading += this.OnSceneFinishedLoading;
        }

        private void OnSceneFinishedLoading()
        {
            GlobalState.SceneService.OnFinishedLoading -= this.OnSceneFinishedLoading;
            GlobalState.EventService.Dispatch(new CheckWorldUnlockEvent());
        }
        #endregion
    }
}
