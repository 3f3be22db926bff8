using System;
using System.Collections.Generic;
using System.IO;
using gs;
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
            Player.PersistentDataPath = Path.Combine(Path.GetTempPath(), "config-tests-" + Guid.NewGuid().ToString("N"));
            var baseConfig = Resources.Load<GameConfig>("GameConfig");
            Assert.Equal(500, baseConfig.level.maxLevel);

            GS.Api.Config["level"] = new Dictionary<string, object> { { "maxLevel", 42L } };
            GS.Api.Config["abGroups"] = new Dictionary<string, object> { { "store", "B" } };
            GS.Api.Config["levelOverlays"] = new Dictionary<string, object> { { "12", new Dictionary<string, object> { { "moves", 30L } } } };
            var retriever = new Config.ConfigRetriever();
            retriever.RegisterBaseConfig(baseConfig);
            Assert.Same(baseConfig, retriever.Config);

            retriever.UpdateConfig();
            Assert.Equal(42, retriever.Config.level.maxLevel);
            Assert.Equal(5, retriever.Config.purchasables.maxHearts);
            Assert.Equal("B", retriever.Config.abGroups["store"]);
            Assert.Equal(30L, Convert.ToInt64(retriever.Config.levelOverlays["12"]["moves"]));
            Assert.Equal(500, baseConfig.level.maxLevel);
        }
    }
}
