using System;
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;
using Service;
using Social;
using Social.Inbox;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    public sealed class PlatformTests
    {
        /// <summary>
        /// Starts the game; sceneObjects adds what the scene would hold, after the engine reset that clears the scene.
        /// </summary>
        private static GlobalState StartGame(Action sceneObjects = null)
        {
            var globalState = TestEngine.Start();
            sceneObjects?.Invoke();
            bool ready = false;
            GlobalState.EventService.Persistent.AddEventHandler<GSInitializedEvent>(() => ready = true);
            Assert.True(Player.RunUntil(() => ready, 600));
            return globalState;
        }

        [Fact]
        public void FacebookLoginPaysTheConnectRewardOnce()
        {
            // The login handler is a scene object in the game.
            StartGame(() => new GameObject("FBLogin").AddComponent<UserFBLoginHandler>());
            var fb = GlobalState.Instance.Services.Get<FBService>();
            long coins = GlobalState.User.purchasables.coins.quantity;
            int reward = GlobalState.Instance.Config.social.connectRewardCoins;

            int stateChanges = 0;
            GlobalState.EventService.Persistent.AddEventHandler<FinishUserStateChangeEvent>(() => stateChanges++);
            for (int i = 1; i <= 2; i++)
            {
                fb.LoginWithReadPermissions();
                // gs links the account a frame later and swaps in its state.
                Assert.True(Player.RunUntil(() => stateChanges == i, 60));
                fb.LogOut();
            }

            Assert.Equal(coins + reward, GlobalState.User.purchasables.coins.quantity);
            Assert.True(GlobalState.User.hasConnectedFacebook);
        }

        [Fact]
        public void BackClosesTheTopPopupOrAsksToQuit()
        {
            // The scene holds the back-button handler and the CRM monitor it asks (tagged CRM, with its hidden
            // blocker); the generic popup's prefab holds its Popup component.
            StartGame(() =>
            {
                var crm = new GameObject("CRM") { tag = "CRM" };
                var blocker = new GameObject("CRMBlocker").AddComponent<RectTransform>();
                blocker.gameObject.SetActive(false);
                TestEngine.SetField(crm.AddComponent<CRM.CRMEventMonitor>(), "crmBlockerTransform", blocker);
                crm.AddComponent<Android.AndroidBackButtonHandler>();
            });
            TestEngine.GivePopupPrefab<UI.Popup.Popup>(UI.Popup.PopupType.Generic);
            var popups = GlobalState.PopupService;
            popups.Enqueue(new UI.Popup.GenericPopupConfig { title = "first" });
            Assert.Equal("first", popups.CurrentPopup.Config.title);

            PressBack();
            Assert.Null(popups.CurrentPopup);
            Assert.True(Player.RunUntil(() => !popups.Showing, 600));

            PressBack();
            string quitTitle = GlobalState.TranslationService.GetTranslationForKey("popup_appquit_title");
            Assert.Equal(quitTitle, ((UI.Popup.GenericPopupConfig)popups.CurrentPopup.Config).title);
        }

        private static void PressBack()
        {
            Device.PressedKeys.Add(KeyCode.Escape);
            Player.Frame();
            Device.PressedKeys.Clear();
            Player.Frame();
        }

        [Fact]
        public void ANewMaxLevelUnlocksItsGooglePlayAchievement()
        {
            SocialPlatform.SignInSucceeds = true;
            try
            {
                StartGame();
                SocialPlatform.Achievements.Clear();
                var achievement = GlobalState.Instance.Config.googlePlayAchievements.achievementEntries[0];
                // Nothing in the game signs in yet (InitializeAfterGS leaves its attempt empty): the test does.
                GlobalState.Instance.Services.Get<GooglePlayGameServices>().Authenticate(null);
                Assert.Equal(0.0, SocialPlatform.Achievements[achievement.id]);

                // A won level raises the max level as WinLevel does.
                GlobalState.User.maxLevel = achievement.unlockLevel + 1;
                GlobalState.EventService.Dispatch(new MaxLevelIncreasedEvent());
                Assert.Equal(100.0, SocialPlatform.Achievements[achievement.id]);
            }
            finally
            {
                SocialPlatform.SignInSucceeds = false;
            }
        }

        [Fact]
        public void TheRatingPromptIsAskedOnTheMapAfterAQualifyingWin()
        {
            // The start scene holds the app rater, kept through loads (its handlers are persistent); the map
            // scene's GameMap is built here and kept through the load, as no scene files exist.
            StartGame(() =>
            {
                var rater = new GameObject("AppRater");
                UnityEngine.Object.DontDestroyOnLoad(rater);
                rater.AddComponent<AppRater>();
            });
            var popups = GlobalState.PopupService;
            Func<bool> asked = () => popups.Queue.Any(c => c.Type == UI.Popup.PopupType.RateUs)
                || (popups.CurrentPopup != null && popups.CurrentPopup.Config.Type == UI.Popup.PopupType.RateUs);
            var config = GlobalState.Instance.Config.appRater;

            // The rater asks only with a connection: the connectivity check answers from this machine.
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
                    context.Response.Close();
                }
            });
            WebSettings.HostRedirects["connectivity.example"] = "http://127.0.0.1:" + port;
            try
            {
                // A replayed win at startLevel (the max level is past it, so the map fakes the avatar's move).
                GlobalState.User.maxLevel = config.startLevel + 5;
                GlobalState.EventService.Dispatch(new LevelCompleteEvent(config.startLevel, LevelResult.Win));
                Player.Run(120);
                Assert.False(asked());

                var map = new GameObject("Map");
                UnityEngine.Object.DontDestroyOnLoad(map);
                map.AddComponent<GameMap>();
                Player.Run(1);
                GlobalState.SceneService.TransitionToScene("Scenes/Map", true);
                // Frames wait a little real time, for the check's request to come back.
                Assert.True(Player.RunUntil(() => { System.Threading.Thread.Sleep(1); return asked(); }, 600));
            }
            finally
            {
                WebSettings.HostRedirects.Remove("connectivity.example");
                server.Close();
            }
        }

        [Fact]
        public void SendingLivesRecordsTheRequestAndAGiftAddsAHeart()
        {
            StartGame();
            GlobalState.Instance.Services.Get<FBService>().LoginWithReadPermissions();
            InboxHelper.SendLives(new[] { "friend-1" });
            Assert.Contains(FB.SentRequests, r => r.Value.Contains("friend-1"));
            Assert.False(GlobalState.User.social.CanSendGift("friend-1"));

            GlobalState.User.purchasables.hearts.quantity = 0;
            var gift = new Message { id = "m1", type = "gift", fromId = "friend-1", data = new MessageData { type = "hearts", quantity = 1 } };
            Assert.True(GlobalState.InboxService.OpenMessage(gift));
            Assert.Equal(1, GlobalState.User.purchasables.hearts.quantity);
        }

        [Fact]
        public void LoginWithoutConnectionShowsTheNoConnectionPopup()
        {
            StartGame();
            WebSettings.HostRedirects["connectivity.example"] = "http://127.0.0.1:1";
            FBHelper.TestConnectionAndLogin(null);
            Assert.True(Player.RunUntil(() => GlobalState.PopupService.Queue.Any(c => c is UI.Popup.NoConnectionPopupConfig)
                || GlobalState.PopupService.CurrentPopup != null, 600));
            Assert.False(GlobalState.Instance.Services.Get<FBService>().LoggedIn);
        }

        [Fact]
        public void MappedGameEventReachesAnalyticsWithItsKeys()
        {
            // The dispatcher is a scene object holding the event map.
            StartGame(() =>
            {
                var dispatcher = new GameObject("Analytics").AddComponent<Analytics.AnalyticsDispatcher>();
                TestEngine.SetField(dispatcher, "eventDefinitions", Resources.Load<TextAsset>("Analytics/EventDefinitions"));
            });
            GlobalState.EventService.Dispatch(new Analytics.Events.VolumeChangedEvent("sfx", "0"));

            var sent = gs.GS.Api.Analytics.Recorded.Last(r => (string)r["id"] == "CONFIG_CHANGE");
            var values = (IDictionary<string, object>)sent["values"];
            Assert.Equal("sfx", values["config_id"]);
            Assert.Equal("0", values["config_val"]);
        }

        [Fact]
        public void AdIsOfferedOnlyWhenLoadedAndAWatchedAdGivesTheReward()
        {
            IronSourceEvents.RemoveAllHandlers();
            StartGame();
            var ads = GlobalState.AdvertisementService;
            IronSource.Agent.init("key", IronSourceAdUnits.REWARDED_VIDEO);
            IronSource.Agent.VideoLoaded = false;
            Assert.False(ads.CheckAvailability("outOfMoves", () => true));
            IronSource.Agent.VideoLoaded = true;
            Assert.False(ads.CheckAvailability("outOfMoves", () => false));
            Assert.True(ads.CheckAvailability("outOfMoves", () => true));

            long coins = GlobalState.User.purchasables.coins.quantity;
            bool succeeded = false;
            var request = new Advertisements.AdvertisementRequest { Reward = new Rewards.RewardData { name = "coins", quantity = 50 }, OnSuccess = () => succeeded = true };
            GlobalState.EventService.Dispatch(new Advertisements.Events.DisplayAdvertisementEvent("outOfMoves", request));
            Assert.True(succeeded);
            Assert.Equal(coins + 50, GlobalState.User.purchasables.coins.quantity);
        }

        [Fact]
        public void NotificationIsScheduledForItsDelay()
        {
            StartGame();
            notifications.api.Notifications.Scheduled.Clear();
            GlobalState.NotificationsService.SendNotification("Lives", "Your lives are full", 3600);
            var scheduled = notifications.api.Notifications.Scheduled.Single();
            Assert.InRange((scheduled.FireDate - DateTime.Now).TotalSeconds, 3590, 3600);
        }

        /// <summary>
        /// The splash scene's crash-reporter start-up object (built here: no scene files exist)
        /// starts Traceback, which takes in the AppLovin and AdColony integrations of parts 001 and 002.
        /// </summary>
        [Fact]
        public void CrashReporterStartsWithTheAppLovinAndAdColonyIntegrations()
        {
            StartGame();
            new GameObject("Soomla").AddComponent<SoomlaStartup>();
            var names = Soomla.Traceback.SoomlaTraceback.Integrations.Select(i => i.GetIntegrationName()).ToList();
            Assert.Contains("applovin", names);
            Assert.Contains("adcolony", names);
        }
    }
}
