/*
 * Checks how Config.ConfigRetriever merges a remote config over the GameConfig asset loaded from
 * Resources, and how a level overlay in the server seed file reaches a built level. The first test
 * fills GS.Api.Config one section at a time, registers the base, calls UpdateConfig, and then
 * compares the merged result with the base. The base must stay unchanged. The second test writes
 * gs-server.json under the persistent data path before the user exists, so the overlay is already
 * in place when the level is built.
 */
using System;
using System.Collections.Generic;
using System.IO;
using gs;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// ConfigRetriever lays the remote config from the gs stand-in over the shipped GameConfig.
    /// </summary>
    public class ConfigTests
    {
        [Fact]
        public void RemoteConfigWinsOverTheBase()
        {
            Player.Reset();
            // A GUID in the folder name gives each run an empty persistent path, so no file saved
            // by an earlier run can feed this config.
            Player.PersistentDataPath = Path.Combine(Path.GetTempPath(), "config-tests-" + Guid.NewGuid().ToString("N"));
            var baseConfig = Resources.Load<GameConfig>("GameConfig");
            Assert.Equal(500, baseConfig.level.maxLevel);

            // Numbers go in as long values such as 42L, while the merged fields are read back as
            // int, so the merge has to convert them.
            GS.Api.Config["level"] = new Dictionary<string, object> { { "maxLevel", 42L } };
            GS.Api.Config["purchasables"] = new Dictionary<string, object> { { "maxHearts", 7L } };
            GS.Api.Config["boosters"] = new Dictionary<string, object> { { "purchaseInfo", new[] { new Dictionary<string, object> { { "boosterName", "rainbows" } } } } };
            GS.Api.Config["abGroups"] = new Dictionary<string, object> { { "store", "B" } };
            GS.Api.Config["levelOverlays"] = new Dictionary<string, object> { { "12", new Dictionary<string, object> { { "moves", 30L } } } };
            var retriever = new Config.ConfigRetriever();
            retriever.RegisterBaseConfig(baseConfig);
            // Before UpdateConfig, the retriever hands back the very base object it was given.
            Assert.Same(baseConfig, retriever.Config);

            retriever.UpdateConfig();
            Assert.Equal(42, retriever.Config.level.maxLevel);
            // A section keeps the base values it does not name; a list it names is replaced.
            Assert.Equal(7, retriever.Config.purchasables.maxHearts);
            Assert.Equal(500, retriever.Config.purchasables.newUserCoins);
            Assert.Equal(99, retriever.Config.boosters.maxBoosters);
            Assert.Single(retriever.Config.boosters.purchaseInfo);
            Assert.Equal("B", retriever.Config.abGroups["store"]);
            Assert.Equal(30L, Convert.ToInt64(retriever.Config.levelOverlays["12"]["moves"]));
            // The base asset still holds 500 and 5 after the merge, so UpdateConfig built a
            // separate merged config and did not write into the base.
            Assert.Equal(500, baseConfig.level.maxLevel);
            Assert.Equal(5, baseConfig.purchasables.maxHearts);
        }

        [Fact]
        public void ALevelOverlayChangesTheLevelsMoves()
        {
            TestEngine.Start();
            // The seed is serialized to JSON and written after TestEngine.Start. The wait below
            // passes only once GlobalState.User is set.
            var seed = new { config = new { levelOverlays = new Dictionary<string, object> { { "1", new { moves = 11 } } } } };
            File.WriteAllText(Path.Combine(Player.PersistentDataPath, "gs-server.json"), JsonConvert.SerializeObject(seed));
            Assert.True(Player.RunUntil(() => GlobalState.User != null, 200));

            // Level_1's queue holds 30 shots; the overlay for level 1 gives it 11.
            TestEngine.BuildLevelScene();
            Assert.Equal(11, Level.levelState.initialShotCount);
            Assert.Equal(11, Level.levelState.remainingBubbles);
        }
    }
}
