using System.Collections.Generic;
using System.IO;
using DeviceOrientation;
using Goal;
using Newtonsoft.Json;
using UI.Popup;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Assets, the level HUD, popup themes and tablet orientation. No scene or prefab files exist,
    /// so each test builds what the scene or prefab would hold and says so.
    /// </summary>
    public sealed class HudTests
    {
        private const string BundleHash = "0123456789abcdef0123456789abcdef";

        [Fact]
        public void ABundleLoadedSyncAndAsyncIsSharedAndUnloadsOnlyAfterBothRelease()
        {
            // The content server (on this machine) serves the bundle file; the remote config adds
            // the bundle to the built-in manifest, so the game downloads it once gs is up.
            var requested = new List<string>();
            TestEngine.WithLocalServer(context =>
            {
                lock (requested)
                {
                    requested.Add(context.Request.Url.AbsolutePath);
                }
                byte[] body = { 1, 2, 3 };
                context.Response.OutputStream.Write(body, 0, body.Length);
            }, address =>
            {
                StartWithBundles(address, "dlc", Bundle("dlc"));
                Assert.Equal(new[] { "/v1.0.0/android/dlc." + BundleHash }, requested);
                Player.Run(2);

                Service.AssetService assets = GlobalState.AssetService;
                assets.LoadBundleAsync("dlc");
                Player.Run(2);
                AssetBundle bundle = assets.GetBundle("dlc");
                Assert.NotNull(bundle);
                assets.LoadBundle("dlc");
                Assert.Same(bundle, assets.GetBundle("dlc"));

                // One release leaves it loaded past the unload delay; the second unloads it.
                assets.UnloadBundle("dlc");
                Player.Run(100);
                Assert.Same(bundle, assets.GetBundle("dlc"));
                assets.UnloadBundle("dlc");
                Player.Run(100);
                Assert.Null(assets.GetBundle("dlc"));
                Assert.True(bundle == null);
            });
        }

        [Fact]
        public void AnAsyncLoadOfABundleStillDownloadingWaitsForItsFileAndABundleNeedingItWaitsForIt()
        {
            // The content server (on this machine) holds dep's download until released; main,
            // which depends on dep, comes first in the manifest and is stored.
            var release = new System.Threading.ManualResetEvent(false);
            TestEngine.WithLocalServer(context =>
            {
                if (context.Request.Url.AbsolutePath.Contains("/dep."))
                {
                    release.WaitOne(10000);
                }
                context.Response.OutputStream.Write(new byte[] { 1, 2, 3 }, 0, 3);
            }, address =>
            {
                StartWithBundles(address, "main", Bundle("main", "dep"), Bundle("dep"));
                Service.AssetService assets = GlobalState.AssetService;
                assets.LoadBundleAsync("dep");
                assets.LoadBundleAsync("main");
                Player.Run(5);
                Assert.Null(assets.GetBundle("main"));

                release.Set();
                Assert.True(Player.RunUntil(() => { System.Threading.Thread.Sleep(1); return assets.GetBundle("main") != null; }, 600));
                Assert.NotNull(assets.GetBundle("dep"));
            });
        }

        [Fact]
        public void AnAsyncLoadOfABundleWhoseDownloadFailsEndsAndLaterLoadsStillRun()
        {
            // The content server (on this machine) has no file for "gone".
            TestEngine.WithLocalServer(context =>
            {
                context.Response.StatusCode = context.Request.Url.AbsolutePath.Contains("/gone.") ? 404 : 200;
            }, address =>
            {
                StartWithBundles(address, "dlc", Bundle("gone"), Bundle("dlc"));
                Service.AssetService assets = GlobalState.AssetService;
                assets.LoadBundleAsync("gone");
                Assert.True(Player.RunUntil(() => { System.Threading.Thread.Sleep(1); return !assets.IsLoading; }, 600));
                Assert.Null(assets.GetBundle("gone"));
                assets.LoadBundleAsync("dlc");
                Assert.True(Player.RunUntil(() => assets.GetBundle("dlc") != null, 10));
            });
        }

        /// <summary>
        /// A manifest entry that the remote config adds: the bundle, its dependencies and one asset.
        /// </summary>
        private static object Bundle(string name, params string[] dependencies)
        {
            return new { path = "bundles/" + name, value = new { name, dependencies, assets = new[] { name + "/star" }, file_hash = BundleHash } };
        }

        /// <summary>
        /// Starts the game with the content server at address and the remote config adding the
        /// bundles to the built-in manifest, so the game downloads them once gs is up; runs until
        /// the stored bundle's file is there and the user is loaded.
        /// </summary>
        private static void StartWithBundles(string address, string stored, params object[] delta)
        {
            TestEngine.Start();
            GlobalState.Instance.Config.asset.contentDownloadURL = address;
            var seed = new { config = new Dictionary<string, object> { ["assetManifest"] = new Dictionary<string, object> { ["1"] = delta } } };
            File.WriteAllText(Path.Combine(Player.PersistentDataPath, "gs-server.json"), JsonConvert.SerializeObject(seed));
            string file = Path.Combine(Player.PersistentDataPath, "AssetBundles", stored + "_" + BundleHash);
            Assert.True(Player.RunUntil(() => { System.Threading.Thread.Sleep(1); return File.Exists(file) && GlobalState.User != null; }, 600));
        }

        [Fact]
        public void TheHudTextsFollowAShotInLevelOne()
        {
            TestEngine.StartWithUser();

            // What the Level scene's HUD holds: the score text (its roll-up hides and shows the
            // text's effects), the moves text and the rescue goal's counter; built before the level
            // so it sees the goal created.
            var hud = new GameObject("Hud", typeof(RectTransform));
            Text score = HudText<ScoreTextUpdater>(hud, "Score", "score");
            score.text = "0";
            TestEngine.SetField(score.GetComponent<ScoreTextUpdater>(), "effectController", score.gameObject.AddComponent<TextEffectController>());
            Text moves = HudText<LevelStateTextUpdater>(hud, "Moves", "remainingBubbles");
            var goalObject = new GameObject("Goal", typeof(RectTransform), typeof(Animator));
            goalObject.transform.SetParent(hud.transform, false);
            Text goal = HudText<UITextUpdater>(goalObject, "GoalText", "CurrentValue", "TargetValue");
            goal.GetComponent<UITextUpdater>().format = "{0}/{1}";
            var monitor = goalObject.AddComponent<LevelGoalMonitor>();
            TestEngine.SetField(monitor, "goalType", GoalType.RescueBabies);
            TestEngine.SetField(monitor, "updater", goal.GetComponent<UITextUpdater>());
            TestEngine.SetField(monitor, "animator", goalObject.GetComponent<Animator>());

            Level level = TestEngine.BuildLevelScene();
            Assert.True(goalObject.activeSelf);
            Assert.Equal(Level.levelState.remainingBubbles.ToString(), moves.text);
            Assert.Equal("0/" + level.Goal.TargetValue, goal.text);

            int fired = 0;
            GlobalState.EventService.AddEventHandler<BubbleFiredEvent>(() => fired++);
            var hand = level.gameObject.AddComponent<AutoPlayer>();
            Assert.True(Player.RunUntil(() => fired > 0 && Level.levelState.score > 0 && !GlobalState.Blockade.TurnActive, 600));
            Object.Destroy(hand);
            Player.Run(100);

            Assert.Equal(Level.levelState.score.ToString(), score.text);
            Assert.Equal((Level.levelState.initialShotCount - 1).ToString(), moves.text);
            Assert.Equal(level.Goal.CurrentValue + "/" + level.Goal.TargetValue, goal.text);
        }

        [Fact]
        public void AThemesFactoryGivesItsPopupTypesAndLeavesTheRestToTheBase()
        {
            TestEngine.StartWithUser();
            Player.Run(2);
            Service.PopupService popups = GlobalState.PopupService;

            // The VIP world's theme; its pre-level popup's prefab (art) is built here.
            popups.SetTheme(GlobalState.VIPService.Theme);
            var theme = GlobalState.AssetService.LoadAsset<PopupFactory>("Themes/" + GlobalState.VIPService.Theme);
            var themed = new GameObject("VIPPreLevelPopup");
            themed.AddComponent<Popup>();
            themed.SetActive(false);
            theme.GetDefinitionByType(PopupType.PreLevel).Prefab = themed;

            Assert.StartsWith("VIPPreLevelPopup", Show(popups, new PopupConfig { Type = PopupType.PreLevel }));
            Assert.StartsWith("GenericPopup", Show(popups, new GenericPopupConfig { title = "base" }));

            popups.RemoveTheme();
            Assert.StartsWith("PreLevelPopup", Show(popups, new PopupConfig { Type = PopupType.PreLevel }));
        }

        [Fact]
        public void TurningATabletToLandscapeRelaysOutTheTopBarTheBackgroundAndTheOrientedParts()
        {
            Device.ScreenWidth = 1536;
            Device.ScreenHeight = 2048;
            try
            {
                TestEngine.Start();

                // What the splash scene holds: the intro movie, which unlocks rotation on a tablet.
                // What a scene's top bar holds: its coin panel, with a position for each
                // orientation, and a part shown only in landscape; and the scene's background.
                var movie = new GameObject("IntroMovie").AddComponent<UnityCore.Util.UI.MoviePlayer>();
                TestEngine.SetField(movie, "playOnStart", true);
                var bar = new GameObject("TopBar", typeof(RectTransform), typeof(Animator));
                var coins = new GameObject("Coins", typeof(RectTransform));
                coins.transform.SetParent(bar.transform, false);
                var topBar = bar.AddComponent<TopBar>();
                TestEngine.SetField(topBar, "coinsTransform", coins.GetComponent<RectTransform>());
                TestEngine.SetField(topBar, "coinsPortraitPosition", new Vector2(0f, -40f));
                TestEngine.SetField(topBar, "coinsLandscapePosition", new Vector2(300f, -40f));
                Behaviour landscapeOnly = bar.AddComponent<Image>();
                var handler = bar.AddComponent<DeviceRotationAssetHandler>();
                TestEngine.SetField(handler, "portraitModeAssets", new MonoBehaviour[0]);
                TestEngine.SetField(handler, "landscapeModeAssets", new MonoBehaviour[] { (MonoBehaviour)landscapeOnly });
                // The world-space background, laid out for a phone, widens to cover the screen.
                var background = new GameObject("Background", typeof(RectTransform));
                var sizer = background.AddComponent<WorldSpaceCanvasSizer>();
                TestEngine.SetField(sizer, "referenceWidth", 1080);
                TestEngine.SetField(sizer, "referenceHeight", 1920);
                Player.Run(3);
                Assert.False(landscapeOnly.enabled);
                Assert.Equal(1440f, ((RectTransform)background.transform).rect.width, 1);
                Assert.Equal(new Vector2(0.5f, 1f), ((RectTransform)bar.transform).anchorMin);

                Screen.orientation = ScreenOrientation.LandscapeRight;
                Device.ScreenWidth = 2048;
                Device.ScreenHeight = 1536;
                Player.Run(20);

                Assert.Equal(2560f, ((RectTransform)background.transform).rect.width, 1);
                Assert.Equal(ScreenOrientation.LandscapeLeft, GlobalState.Instance.GetComponent<DeviceRotationListener>().screenOrientation);
                Assert.Equal(new Vector2(0f, 1f), ((RectTransform)bar.transform).anchorMin);
                Assert.Equal(new Vector2(300f, -40f), coins.GetComponent<RectTransform>().anchoredPosition);
                Assert.True(landscapeOnly.enabled);
            }
            finally
            {
                Device.ScreenWidth = 1080;
                Device.ScreenHeight = 1920;
                Screen.orientation = ScreenOrientation.Portrait;
            }
        }

        /// <summary>
        /// A HUD text as the scene holds it: the text and its updater showing the given fields.
        /// </summary>
        private static Text HudText<T>(GameObject parent, string name, params string[] fields) where T : TextUpdater
        {
            var textObject = new GameObject(name, typeof(RectTransform));
            textObject.transform.SetParent(parent.transform, false);
            Text text = textObject.AddComponent<Text>();
            T updater = textObject.AddComponent<T>();
            updater.format = "{0}";
            updater.fields = new List<string>(fields);
            return text;
        }

        /// <summary>
        /// Shows the popup and returns the name of the object it was made from, then closes it.
        /// </summary>
        private static string Show(Service.PopupService popups, PopupConfig config)
        {
            popups.Enqueue(config);
            Player.Run(2);
            string name = popups.CurrentPopup.gameObject.name;
            popups.CurrentPopup.Close();
            Player.Run(2);
            return name;
        }
    }
}
