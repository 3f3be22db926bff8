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
            Player.PersistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests-data");
            Directory.CreateDirectory(Player.PersistentDataPath);
            Player.CurrentSceneName = StringConstants.Scenes.SPLASH_NAME;
            return new GameObject("GlobalState").AddComponent<GlobalState>();
        }
    }
}
