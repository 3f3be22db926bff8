// The start: does the engine's part of opening the splash scene. Scene files do not exist, so the
// splash scene's start objects are made here (and the Level and Map scenes' when they load), then
// the player loop runs for a number of frames (first argument, default 600) or until Ctrl+C. With
// `play` as the second argument, the AutoPlayer accepts the splash's consent popup and aims and fires in levels. What happens is printed through Debug.Log.
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;

internal static class Program
{
    private static int Main(string[] args)
    {
        int frames;
        if (args.Length == 0 || !int.TryParse(args[0], out frames))
        {
            frames = 600;
        }
        Player.DataPath = AppContext.BaseDirectory;
        Player.ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
        Player.PersistentDataPath = Environment.GetEnvironmentVariable("GAME_PERSISTENT_DATA_PATH")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".bubble-game");
        Directory.CreateDirectory(Player.PersistentDataPath);

        bool stop = false;
        Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop = true; };

        StartSplashScene(args.Length > 1 && args[1] == "play");
        GlobalState.EventService.Persistent.AddEventHandler<GSInitializedEvent>(
            () => Debug.Log("[host] GSInitializedEvent at frame " + Time.frameCount));
        GlobalState.EventService.Persistent.AddEventHandler<PopupDisplayedEvent>(
            gameEvent => Debug.Log("[host] popup " + gameEvent.Popup.Config.Type + " at frame " + Time.frameCount));
        GlobalState.EventService.Persistent.AddEventHandler<LevelCompleteEvent>(gameEvent => Debug.Log("[host] level "
            + gameEvent.number + " " + gameEvent.Result + " with " + Level.levelState.remainingBubbles + " moves left"));
        GlobalState.EventService.Persistent.AddEventHandler<LoadMapChunksEvent>(() => Debug.Log("[host] map chunk of world "
            + UnityEngine.Object.FindObjectOfType<UI.Map.MapChunkLoader>().WorldID + " loaded at frame " + Time.frameCount));

        Player.RunUntil(() => stop, frames);
        Debug.Log("[host] stopped after frame " + Time.frameCount);
        return 0;
    }

    /// <summary>
    /// The objects the splash scene holds: GlobalState (which creates the services and starts gs),
    /// the start objects (SplashScene.cs) and the splash loader, which sends a new player into
    /// level 1 and a returning one to the map.
    /// </summary>
    private static void StartSplashScene(bool play)
    {
        Player.CurrentSceneName = StringConstants.Scenes.SPLASH_NAME;
        new GameObject("GlobalState").AddComponent<GlobalState>();
        PopupPrefabs.Give();
        SplashScene.Build();
        Loading.SplashSceneLoader loader = SplashScene.BuildLoader();
        if (play)
        {
            loader.gameObject.AddComponent<AutoPlayer>();
        }

        // The splash intro's movie (played on start; on a tablet it lets the screen rotate).
        var movie = new GameObject("IntroMovie").AddComponent<UnityCore.Util.UI.MoviePlayer>();
        typeof(UnityCore.Util.UI.MoviePlayer).GetField("playOnStart", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(movie, true);

        // The loading screen, kept across scenes: its fade-in ends in TriggerSceneTransition, which
        // lets a held-back scene load finish.
        var transition = new GameObject("SceneTransition").AddComponent<AsyncSceneTransition>();
        UnityEngine.Object.DontDestroyOnLoad(transition.gameObject);
        GlobalState.SceneService.OnSceneReady += transition.TriggerSceneTransition;

        SceneManager.activeSceneChanged += (previous, loaded) =>
        {
            Debug.Log("[host] scene " + loaded.name + " (level " + GlobalState.SceneService.LevelNumber + ") at frame " + Time.frameCount);
            if (loaded.name == StringConstants.Scenes.LEVEL_NAME)
            {
                Level level = LevelScene.Build();
                if (play)
                {
                    level.gameObject.AddComponent<AutoPlayer>();
                }
            }
            if (loaded.name == StringConstants.Scenes.BOSS_LEVEL_NAME) LevelScene.BuildBoss();
            if (loaded.name == StringConstants.Scenes.MAP_NAME) MapScene.Build();
        };
    }
}
