using System.IO;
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
            Random.InitState(1);
            Player.ResourcesPath = Path.Combine(System.AppContext.BaseDirectory, "Resources");
            Player.PersistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests-data-" + System.Environment.ProcessId);
            if (Directory.Exists(Player.PersistentDataPath))
            {
                Directory.Delete(Player.PersistentDataPath, true);
            }
            Directory.CreateDirectory(Player.PersistentDataPath);
            Player.CurrentSceneName = StringConstants.Scenes.SPLASH_NAME;
            return new GameObject("GlobalState").AddComponent<GlobalState>();
        }

        /// <summary>
        /// Starts the game and enters level 1 once the user is loaded.
        /// </summary>
        public static Level EnterLevel()
        {
            Start();
            Player.RunUntil(() => GlobalState.User != null, 200);
            return BuildLevelScene();
        }

        /// <summary>
        /// Builds what the Level scene holds (no scene files exist): a camera, the reaction logic,
        /// the end sequences and the Level with its loader, and enters level 1.
        /// </summary>
        public static Level BuildLevelScene()
        {
            var camera = new GameObject("Main Camera").AddComponent<Camera>();
            camera.tag = "MainCamera";
            camera.orthographicSize = 8;
            new GameObject("Reactions").AddComponent<Reaction.ReactionLogic>();
            var view = new GameObject("GameView");
            view.AddComponent<Sequence.WinLevel>();
            view.AddComponent<Sequence.LoseLevel>();
            GlobalState.SceneService.LevelNumber = 1;
            GlobalState.SceneService.NextLevelData = Resources.Load<TextAsset>("Level_1").text;
            var level = new GameObject("Level").AddComponent<Level>();
            Player.Run(2);
            return level;
        }
    }
}
