using System.IO;
using System.Reflection;
using UI.Popup;
using UnityEngine;
using UnityEngine.StandIn;

namespace Game.Tests
{
    /// <summary>
    /// Resets the stand-in engine between tests and starts the game as the host does.
    /// </summary>
    internal static class TestEngine
    {
        public static GlobalState Start()
        {
            Player.Reset();
            // A new start: the modifiers' shared instances hold assets the reset destroyed.
            Modifiers.BubbleModifierFactory.Clear();
            Random.InitState(1);
            Player.ResourcesPath = Path.Combine(System.AppContext.BaseDirectory, "Resources");
            Player.PersistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests-data-" + System.Environment.ProcessId);
            if (Directory.Exists(Player.PersistentDataPath))
            {
                Directory.Delete(Player.PersistentDataPath, true);
            }
            Directory.CreateDirectory(Player.PersistentDataPath);
            Player.CurrentSceneName = StringConstants.Scenes.SPLASH_NAME;
            var state = new GameObject("GlobalState").AddComponent<GlobalState>();
            PopupPrefabs.Give();
            return state;
        }

        /// <summary>
        /// Starts the game and runs it until the user is loaded.
        /// </summary>
        public static GlobalState StartWithUser()
        {
            GlobalState state = Start();
            Player.RunUntil(() => GlobalState.User != null, 200);
            return state;
        }

        /// <summary>
        /// Starts the game and enters level 1 once the user is loaded.
        /// </summary>
        public static Level EnterLevel()
        {
            StartWithUser();
            return BuildLevelScene();
        }

        /// <summary>
        /// Builds what the Level scene holds (no scene files exist, see host/LevelScene.cs) and
        /// enters level 1 (or the level of the given data file).
        /// </summary>
        public static Level BuildLevelScene(string levelData = "Level_1")
        {
            GlobalState.SceneService.LevelNumber = 1;
            GlobalState.SceneService.NextLevelData = Resources.Load<TextAsset>(levelData).text;
            return PastTheIntro(LevelScene.Build());
        }

        /// <summary>
        /// The board bubble at the cell.
        /// </summary>
        public static Bubble At(Level level, int x, int y)
        {
            return level.Loader.bubbleMap[Model.BubbleData.GetKey(x, y)].model;
        }

        /// <summary>
        /// A fired bubble of the type that comes to rest at the cell, joins the bubbles around it
        /// and is checked for matches; the round then settles.
        /// </summary>
        public static Bubble Shoot(Level level, BubbleType type, int x, int y)
        {
            Bubble shot = level.Loader.PlaceShot(type, Model.BubbleData.GetWorldPosition(x, y));
            GlobalState.EventService.Dispatch(new BubbleFiredEvent(shot.gameObject));
            shot.CheckForMatches();
            GlobalState.EventService.Dispatch(new BubbleSettledEvent());
            Player.Run(10);
            return shot;
        }

        /// <summary>
        /// Runs a just-built level scene past its intro: after it the goal's notice slides out, and
        /// its animation (art) would end it.
        /// </summary>
        public static Level PastTheIntro(Level level)
        {
            Player.Run(2);
            Player.RunUntil(() => Object.FindObjectOfType<Slideout.SlideoutInstance>() != null, 10);
            foreach (Slideout.SlideoutInstance slideout in Object.FindObjectsOfType<Slideout.SlideoutInstance>())
            {
                Object.Destroy(slideout.gameObject);
            }
            Player.Run(1);
            return level;
        }

        /// <summary>
        /// Serves HTTP on a free port of this machine while the action runs (it gets the address);
        /// each request is answered by respond, or else closed empty.
        /// </summary>
        public static void WithLocalServer(System.Action<System.Net.HttpListenerContext> respond, System.Action<string> action)
        {
            var probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            probe.Start();
            int port = ((System.Net.IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var server = new System.Net.HttpListener();
            server.Prefixes.Add("http://127.0.0.1:" + port + "/");
            server.Start();
            System.Threading.Tasks.Task.Run(async () =>
            {
                while (server.IsListening)
                {
                    var context = await server.GetContextAsync();
                    respond?.Invoke(context);
                    context.Response.Close();
                }
            });
            try
            {
                action("http://127.0.0.1:" + port);
            }
            finally
            {
                server.Close();
            }
        }

        /// <summary>
        /// Answers the game's connectivity check from this machine while the action runs.
        /// </summary>
        public static void WithConnection(System.Action action)
        {
            WithLocalServer(null, address =>
            {
                WebSettings.HostRedirects["connectivity.example"] = address;
                try
                {
                    action();
                }
                finally
                {
                    WebSettings.HostRedirects.Remove("connectivity.example");
                }
            });
        }

        /// <summary>
        /// Builds the Map scene's objects each time it loads, as the host does (host/MapScene.cs).
        /// </summary>
        public static void BuildMapOnLoad()
        {
            UnityEngine.SceneManagement.SceneManager.activeSceneChanged += (previous, loaded) =>
            {
                if (loaded.name == StringConstants.Scenes.MAP_NAME)
                {
                    MapScene.Build();
                }
            };
        }

        /// <summary>
        /// Goes to the Map scene at once, its objects built as the host builds them, and runs until
        /// its world's chunk is in.
        /// </summary>
        public static void GoToBuiltMap()
        {
            BuildMapOnLoad();
            GlobalState.SceneService.TransitionToScene(StringConstants.Scenes.MAP_NAME, true);
            Xunit.Assert.True(Player.RunUntil(() => Object.FindObjectOfType<MapWorld>() != null, 100));
        }

        /// <summary>
        /// The loading screen (art, kept across scenes): once a held-back scene load is ready, its
        /// AsyncSceneTransition lets it finish, as the host's does.
        /// </summary>
        public static void GiveLoadingScreen()
        {
            var loading = new GameObject("Loading").AddComponent<AsyncSceneTransition>();
            Object.DontDestroyOnLoad(loading.gameObject);
            GlobalState.SceneService.OnSceneReady += loading.TriggerSceneTransition;
        }

        /// <summary>
        /// Popup prefabs (art) do not exist: gives the popup's definition what the test built in
        /// the prefab's place, inactive until shown.
        /// </summary>
        public static void GivePopupPrefab(PopupType type, GameObject prefab)
        {
            prefab.SetActive(false);
            PopupFactory.GetFactory(factory => factory.GetDefinitionByType(type).Prefab = prefab);
        }

        /// <summary>
        /// What a popup prefab holds at the least: the popup's component.
        /// </summary>
        public static T GivePopupPrefab<T>(PopupType type) where T : Popup
        {
            var prefab = new GameObject(type + "Popup");
            T popup = prefab.AddComponent<T>();
            GivePopupPrefab(type, prefab);
            return popup;
        }

        /// <summary>
        /// Sets a serialized field of the target's type or of a base class (private ones included),
        /// as a scene or prefab would hold it.
        /// </summary>
        public static void SetField(object target, string name, object value)
        {
            FindField(target.GetType(), name).SetValue(target, value);
        }

        public static FieldInfo FindField(System.Type type, string name)
        {
            return LevelScene.FindField(type, name);
        }
    }
}
