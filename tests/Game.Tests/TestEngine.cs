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
    }
}
