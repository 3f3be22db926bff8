/*
 * Drives the whole game through its platform services: the social network login, Google Play
 * achievements, popups and the back key, ads, analytics, notifications, crash reports, consent and
 * attribution. Each test resets the engine, adds the scene objects it needs, waits for the backend
 * to initialize, and then acts only by running frames through Player, setting keys and the pointer
 * on Device, and reading or setting static flags and records on the SDK classes. Those static
 * records and handler lists outlive a restart, so tests clear the ones they count before starting
 * the game. Static switches they turn on are set back in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Facebook.Unity;
using Service;
using Social;
using Social.Inbox;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Tests reach private state only through TestEngine.SetField and reflection.
    /// GiveFilledPopupPrefab and Child&lt;T&gt; agree on one naming rule: each UI reference sits on
    /// a child object named after its field.
    /// </summary>
    public sealed class PlatformTests
    {
        /// <summary>
        /// Starts the game; sceneObjects adds what the scene would hold, after the engine reset that clears the scene.
        /// </summary>
        private static GlobalState StartGame(Action sceneObjects = null)
        {
            // TestEngine.Start resets the engine and clears the scene, so sceneObjects must run
            // after it; objects created before this line would be gone.
            var globalState = TestEngine.Start();
            sceneObjects?.Invoke();
            bool ready = false;
            // The handler goes on the Persistent list. RunUntil then allows up to 600 frames for
            // the initialized event and fails the test if it never fires.
            GlobalState.EventService.Persistent.AddEventHandler<GSInitializedEvent>(() => ready = true);
            Assert.True(Player.RunUntil(() => ready, 600));
            return globalState;
        }

        [Fact]
        public void FacebookLoginPaysTheConnectRewardOnce()
        {
            StartGame();
            var fb = GlobalState.Instance.Services.Get<FBService>();
            long coins = GlobalState.User.purchasables.coins.quantity;
            int reward = GlobalState.Instance.Config.social.connectRewardCoins;

            // Counts finished user-state swaps. Waiting for the i-th swap makes each login
            // complete before the logout, so the second round really is a repeat login.
            int stateChanges = 0;
            GlobalState.EventService.Persistent.AddEventHandler<FinishUserStateChangeEvent>(() => stateChanges++);
            for (int i = 1; i <= 2; i++)
            {
                fb.LoginWithReadPermissions();
                // gs links the account a frame later and swaps in its state.
                Assert.True(Player.RunUntil(() => stateChanges == i, 60));
                fb.LogOut();
            }

            // Two logins pay one reward. For example, 1000 coins with a 200 reward must end at
            // 1200, not 1400.
            Assert.Equal(coins + reward, GlobalState.User.purchasables.coins.quantity);
            Assert.True(GlobalState.User.hasConnectedFacebook);
        }

        [Fact]
        public void BackClosesTheTopPopupOrAsksToQuit()
        {
            // On the map (the splash scene's back-button handler lives on); the generic popup's prefab
            // holds its Popup component.
            StartGame(SplashScene.Build);
            TestEngine.GoToBuiltMap();
            // Gives the Generic popup type a prefab carrying a Popup component, which the Enqueue
            // calls below instantiate.
            TestEngine.GivePopupPrefab<UI.Popup.Popup>(UI.Popup.PopupType.Generic);
            var popups = GlobalState.PopupService;
            popups.Enqueue(new UI.Popup.GenericPopupConfig { title = "first" });
            popups.Enqueue(new UI.Popup.GenericPopupConfig { title = "second" });
            // Popups are shown in queue order: the first enqueued is current, and the second waits
            // behind it.
            Assert.Equal("first", popups.CurrentPopup.Config.title);

            // The first back press closes the top popup, and the queued one becomes current.
            PressBack();
            Assert.Equal("second", popups.CurrentPopup.Config.title);
            PressBack();
            Assert.Null(popups.CurrentPopup);
            // Waits for Showing to clear before the third press, so that press finds no popup on
            // screen and opens the quit prompt.
            Assert.True(Player.RunUntil(() => !popups.Showing, 600));

            PressBack();
            // Compares against the translated title, so the check holds for whichever language the
            // translation service loaded.
            string quitTitle = GlobalState.TranslationService.GetTranslationForKey("popup_appquit_title");
            Assert.Equal(quitTitle, ((UI.Popup.GenericPopupConfig)popups.CurrentPopup.Config).title);
        }

        [Fact]
        public void TheStoresLoadingPopupStaysOpenOnBack()
        {
            StartGame(SplashScene.Build);
            Store.StoreHelper.ShowLoadingPopup();
            UI.Popup.Popup loading = GlobalState.PopupService.CurrentPopup;
            Assert.Equal(UI.Popup.PopupType.GenericLoading, loading.Config.Type);

            PressBack();
            // Assert.Same compares references: back must leave this exact loading popup current,
            // not close it or replace it.
            Assert.Same(loading, GlobalState.PopupService.CurrentPopup);
        }

        private static void PressBack()
        {
            // The key is down for one frame. It is cleared before the second frame, so later
            // frames do not see it still pressed and the game gets one press.
            Device.PressedKeys.Add(KeyCode.Escape);
            Player.Frame();
            Device.PressedKeys.Clear();
            Player.Frame();
        }

        [Fact]
        public void ANewMaxLevelUnlocksItsGooglePlayAchievement()
        {
            // Makes sign-in succeed for this test only; finally sets it back to false so later
            // tests do not inherit it.
            SocialPlatform.SignInSucceeds = true;
            try
            {
                // Achievements is static. Clearing it before the start means every entry seen here
                // was registered by this game's sign-in.
                SocialPlatform.Achievements.Clear();
                StartGame();
                // gs start signs in (the user's attempt flag is on) and registers each achievement at 0.
                var achievement = GlobalState.Instance.Config.googlePlayAchievements.achievementEntries[0];
                Assert.True(GlobalState.Instance.Services.Get<GooglePlayGameServices>().Authenticated);
                // Right after sign-in the first configured achievement is registered at 0.
                Assert.Equal(0.0, SocialPlatform.Achievements[achievement.id]);

                // A won level raises the max level as WinLevel does.
                GlobalState.User.maxLevel = achievement.unlockLevel + 1;
                // maxLevel is one past the unlock level, for example 11 for an unlock level of 10.
                // Dispatching the event reports the achievement at 100, full progress.
                GlobalState.EventService.Dispatch(new MaxLevelIncreasedEvent());
                Assert.Equal(100.0, SocialPlatform.Achievements[achievement.id]);
            }
            finally
            {
                SocialPlatform.SignInSucceeds = false;
            }
        }

        [Fact]
        public void AConfigAchievementNotRegisteredYetIsStillReportedAtItsLevel()
        {
            SocialPlatform.SignInSucceeds = true;
            try
            {
                SocialPlatform.Achievements.Clear();
                StartGame();
                // The config gains an entry after sign-in registered the others.
                var config = GlobalState.Instance.Config.googlePlayAchievements;
                // The new entry unlocks 5 levels past the highest configured one. For example, a
                // highest of 50 gives 55, and maxLevel is later set to 56.
                var added = new GameConfig.GooglePlayAchievementsConfig.AchievementEntry { id = "new", unlockLevel = config.achievementEntries.Max(a => a.unlockLevel) + 5 };
                // Replaces the array after sign-in has already run, so the platform never
                // registered this entry, as the next assertion checks.
                config.achievementEntries = config.achievementEntries.Append(added).ToArray();
                Assert.False(SocialPlatform.Achievements.ContainsKey("new"));

                GlobalState.User.maxLevel = added.unlockLevel + 1;
                GlobalState.EventService.Dispatch(new MaxLevelIncreasedEvent());
                // The unregistered entry is still reported at 100, so reporting does not depend on
                // the registration done at sign-in.
                Assert.Equal(100.0, SocialPlatform.Achievements["new"]);
            }
            finally
            {
                SocialPlatform.SignInSucceeds = false;
            }
        }

        [Fact]
        public void TheRatingPromptIsAskedOnTheMapAfterAQualifyingWin()
        {
            StartGame(SplashScene.Build);
            var popups = GlobalState.PopupService;
            // Counts a RateUs popup either waiting in the queue or on screen, so the check holds
            // whether the prompt shows at once or waits behind another popup.
            Func<bool> asked = () => popups.Queue.Any(c => c.Type == UI.Popup.PopupType.RateUs)
                || (popups.CurrentPopup != null && popups.CurrentPopup.Config.Type == UI.Popup.PopupType.RateUs);
            var config = GlobalState.Instance.Config.appRater;

            // The rater asks only with a connection: the connectivity check answers from this machine.
            TestEngine.WithConnection(() =>
            {
                // A replayed win at startLevel (the max level is past it, so the map fakes the avatar's move).
                GlobalState.User.maxLevel = config.startLevel + 5;
                // The win is dispatched outside the map. The 120 frames that follow must not raise
                // the prompt there.
                GlobalState.EventService.Dispatch(new LevelCompleteEvent(config.startLevel, LevelResult.Win));
                Player.Run(120);
                Assert.False(asked());

                // Moving to the map is what lets the prompt come up.
                TestEngine.GoToBuiltMap();
                // Frames wait a little real time, for the check's request to come back.
                Assert.True(Player.RunUntil(() => { System.Threading.Thread.Sleep(1); return asked(); }, 600));
            });
        }

        [Fact]
        public void SendingLivesRecordsTheRequestAndAGiftAddsAHeart()
        {
            StartGame();
            GlobalState.Instance.Services.Get<FBService>().LoginWithReadPermissions();
            // Needs the login above. The request is recorded with the friend's id, and the friend
            // is then marked so that another gift cannot be sent yet.
            InboxHelper.SendLives(new[] { "friend-1" });
            Assert.Contains(FB.SentRequests, r => r.Value.Contains("friend-1"));
            Assert.False(GlobalState.User.social.CanSendGift("friend-1"));

            // Zero hearts make the expected count exact: the gift's quantity of 1 gives 1.
            GlobalState.User.purchasables.hearts.quantity = 0;
            var gift = new Message { id = "m1", type = "gift", fromId = "friend-1", data = new MessageData { type = "hearts", quantity = 1 } };
            // OpenMessage returns true for the handled gift and adds its quantity to the hearts.
            Assert.True(GlobalState.InboxService.OpenMessage(gift));
            Assert.Equal(1, GlobalState.User.purchasables.hearts.quantity);
        }

        [Fact]
        public void LoginWithoutConnectionShowsTheNoConnectionPopup()
        {
            StartGame();
            // Redirects the connectivity check's host to a local address, and the test expects the
            // check to fail there.
            WebSettings.HostRedirects["connectivity.example"] = "http://127.0.0.1:1";
            FBHelper.TestConnectionAndLogin(null);
            // Passes when a NoConnectionPopupConfig is queued or any popup is on screen.
            Assert.True(Player.RunUntil(() => GlobalState.PopupService.Queue.Any(c => c is UI.Popup.NoConnectionPopupConfig)
                || GlobalState.PopupService.CurrentPopup != null, 600));
            // A failed check leaves the player logged out.
            Assert.False(GlobalState.Instance.Services.Get<FBService>().LoggedIn);
        }

        [Fact]
        public void MappedGameEventReachesAnalyticsWithItsKeys()
        {
            StartGame(SplashScene.Build);
            // The volume event is recorded under the id CONFIG_CHANGE with the keys config_id and
            // config_val. Last picks the newest such record.
            GlobalState.EventService.Dispatch(new Analytics.Events.VolumeChangedEvent("sfx", "0"));

            var sent = gs.GS.Api.Analytics.Recorded.Last(r => (string)r["id"] == "CONFIG_CHANGE");
            var values = (IDictionary<string, object>)sent["values"];
            Assert.Equal("sfx", values["config_id"]);
            Assert.Equal("0", values["config_val"]);

            // A bonus is flushed at once; the dispatcher then reuses its values for the next event, the record keeps its own.
            GlobalState.EventService.Dispatch(new Analytics.Events.BonusReceivedEvent("event_hearts", 1, null, null));
            // Keeps a reference to the bonus record's own values dictionary. After two frames and
            // another dispatch it must still read event_hearts.
            var bonus = (IDictionary<string, object>)gs.GS.Api.Analytics.Recorded.Last()["values"];
            Player.Run(2);
            GlobalState.EventService.Dispatch(new Analytics.Events.VolumeChangedEvent("music", "1"));
            Assert.Equal("event_hearts", bonus["item_id"]);
        }

        [Fact]
        public void AdIsOfferedOnlyWhenLoadedAndAWatchedAdGivesTheReward()
        {
            // IronSourceEvents handlers are static and survive a restart. Removing them first
            // leaves only this game's services answering the callbacks.
            IronSourceEvents.RemoveAllHandlers();
            StartGame();
            var ads = GlobalState.AdvertisementService;
            IronSource.Agent.init("key", IronSourceAdUnits.REWARDED_VIDEO);
            IronSource.Agent.VideoLoaded = false;
            // Availability needs both a loaded video and a true result from the caller's
            // predicate; if either is false, it is false.
            Assert.False(ads.CheckAvailability("outOfMoves", () => true));
            IronSource.Agent.VideoLoaded = true;
            Assert.False(ads.CheckAvailability("outOfMoves", () => false));
            Assert.True(ads.CheckAvailability("outOfMoves", () => true));

            long coins = GlobalState.User.purchasables.coins.quantity;
            bool succeeded = false;
            var request = new Advertisements.AdvertisementRequest { Reward = new Rewards.RewardData { name = "coins", quantity = 50 }, OnSuccess = () => succeeded = true };
            // The ad is shown and completed within Dispatch, so OnSuccess has run and 50 coins are
            // paid by the next line.
            GlobalState.EventService.Dispatch(new Advertisements.Events.DisplayAdvertisementEvent("outOfMoves", request));
            Assert.True(succeeded);
            Assert.Equal(coins + 50, GlobalState.User.purchasables.coins.quantity);
        }

        [Fact]
        public void RewardedCallbackAfterTheAdClosedStillPaysTheReward()
        {
            IronSourceEvents.RemoveAllHandlers();
            StartGame(SplashScene.Build);
            var controller = PreLevelAd(50);
            long coins = GlobalState.User.purchasables.coins.quantity;

            // With ViewerSkips on, the agent sends only the close callback. finally turns it back
            // off.
            IronSource.Agent.ViewerSkips = true;
            try
            {
                // The SDK sends the close first; its rewarded callback comes after.
                controller.ShowAdvertisement();
                // The close alone pays nothing.
                Assert.Equal(coins, GlobalState.User.purchasables.coins.quantity);
                // The late rewarded callback, named by placement, still pays the 50 coins, so the
                // controller keeps its pending reward past the close.
                IronSourceEvents.Rewarded("preLevel");
                Assert.Equal(coins + 50, GlobalState.User.purchasables.coins.quantity);
            }
            finally
            {
                IronSource.Agent.ViewerSkips = false;
            }
        }

        [Fact]
        public void ASkippedAdsRewardIsNotPaidForTheNextAdWatched()
        {
            IronSourceEvents.RemoveAllHandlers();
            StartGame(SplashScene.Build);
            // Each controller draws its reward on the frame PreLevelAd runs, before the next call
            // changes the shared config, so they hold 50 and 20.
            var skipped = PreLevelAd(50);
            var watched = PreLevelAd(20);
            long coins = GlobalState.User.purchasables.coins.quantity;

            // The first ad is skipped: only its close comes. The second is watched to the end.
            IronSource.Agent.ViewerSkips = true;
            skipped.ShowAdvertisement();
            IronSource.Agent.ViewerSkips = false;
            watched.ShowAdvertisement();
            // Only 20 is paid, for example 100 coins becoming 120 rather than 170. The skipped
            // ad's 50 is not paid along with the watched one.
            Assert.Equal(coins + 20, GlobalState.User.purchasables.coins.quantity);
        }

        /// <summary>
        /// What a pre-level popup's ad offer holds: its controller, which draws its reward from the
        /// config (here that many coins) when it starts, and its button.
        /// </summary>
        private static UI.Popup.AdvertisementController PreLevelAd(int coins)
        {
            // A single entry with weight 1 is the only one the controller can draw, so it gets
            // exactly these coins.
            GlobalState.Instance.Config.advertisements.preLevel.rewards = new List<Rewards.RewardData> { new Rewards.RewardData { name = "coins", quantity = coins, weight = 1 } };
            var controller = new GameObject("PreLevelAd").AddComponent<UI.Popup.AdvertisementController>();
            // Writes the controller's non-public button field by name, as the popup's prefab
            // would.
            TestEngine.SetField(controller, "button", new GameObject("Button"));
            // One frame lets the controller start and take its reward from the config set above.
            Player.Frame();
            return controller;
        }

        [Fact]
        public void AWatchedUnityAdPaysItsRewardAndNoAdFails()
        {
            StartGame();
            long coins = GlobalState.User.purchasables.coins.quantity;
            int succeeded = 0;
            int failed = 0;
            var request = new Advertisements.AdvertisementRequest { Reward = new Rewards.RewardData { name = "coins", quantity = 50 }, OnSuccess = () => succeeded++, OnFailure = () => failed++ };
            // With Unity Ads available, the show completes at once: OnSuccess runs and 50 coins
            // are paid.
            GlobalState.UnityAdsService.ShowAds("rewardedVideo", request);
            Assert.Equal(coins + 50, GlobalState.User.purchasables.coins.quantity);

            // With no ad available, the same request calls OnFailure and pays nothing. The tuple
            // shows one success and one failure.
            UnityEngine.Advertisements.Advertisement.Available = false;
            GlobalState.UnityAdsService.ShowAds("rewardedVideo", request);
            Assert.Equal((1, 1), (succeeded, failed));
            Assert.Equal(coins + 50, GlobalState.User.purchasables.coins.quantity);
        }

        [Fact]
        public void NotificationIsScheduledForItsDelay()
        {
            StartGame();
            // The scheduled list is static. Clearing it lets Single find only this notification.
            notifications.api.Notifications.Scheduled.Clear();
            GlobalState.NotificationsService.SendNotification("Lives", "Your lives are full", 3600);
            var scheduled = notifications.api.Notifications.Scheduled.Single();
            // The fire date is 3600 seconds from scheduling. The range allows up to 10 seconds to
            // pass before this line reads the clock.
            Assert.InRange((scheduled.FireDate - DateTime.Now).TotalSeconds, 3590, 3600);
        }

        /// <summary>
        /// The splash scene's crash-reporter start-up object starts Traceback, which takes in the
        /// AppLovin and AdColony integrations of parts 001 and 002.
        /// </summary>
        [Fact]
        public void CrashReporterStartsWithTheAppLovinAndAdColonyIntegrations()
        {
            // The integration list is static. Clearing it first means only what the splash scene
            // starts is counted.
            Soomla.Traceback.SoomlaTraceback.Integrations.Clear();
            StartGame(SplashScene.Build);
            var names = Soomla.Traceback.SoomlaTraceback.Integrations.Select(i => i.GetIntegrationName()).ToList();
            Assert.Contains("applovin", names);
            Assert.Contains("adcolony", names);
        }
        /// <summary>
        /// A popup prefab as its art would hold it: the popup's component and, for each serialized
        /// UI field, a child object of that name holding that component.
        /// </summary>
        private static T GiveFilledPopupPrefab<T>(UI.Popup.PopupType type) where T : UI.Popup.Popup
        {
            T popup = TestEngine.GivePopupPrefab<T>(type);
            // Walks from T up its base types and stops before Popup, so Popup's own fields are
            // left alone. DeclaredOnly keeps each type's fields to that type, so none is filled
            // twice.
            for (var t = typeof(T); t != typeof(UI.Popup.Popup); t = t.BaseType)
            {
                foreach (var field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Follows Unity's serialization rule: public fields, or non-public ones marked
                    // SerializeField.
                    bool serialized = field.IsPublic || field.IsDefined(typeof(SerializeField), false);
                    // Only references to a Component or a GameObject are filled; numbers, strings
                    // and other serialized fields keep their values.
                    bool ui = typeof(Component).IsAssignableFrom(field.FieldType) || field.FieldType == typeof(GameObject);
                    if (serialized && ui)
                    {
                        // The child is named after the field so that Child<T> can find it by name,
                        // and it gets a RectTransform like a UI object.
                        var child = new GameObject(field.Name, typeof(RectTransform));
                        child.transform.SetParent(popup.transform);
                        // A GameObject field gets the child itself; a component field gets a new
                        // component of that exact type added to the child.
                        field.SetValue(popup, field.FieldType == typeof(GameObject) ? (object)child : child.AddComponent(field.FieldType));
                    }
                }
            }
            return popup;
        }

        private static T Child<T>(Component popup, string name) where T : Component
        {
            // Find returns null for a missing child, and the GetComponent call on it then throws,
            // so a wrong name fails the test here.
            return popup.transform.Find(name).GetComponent<T>();
        }

        [Fact]
        public void SettingsAndPauseTogglesTurnMusicEffectsAndPushOff()
        {
            StartGame();
            GiveFilledPopupPrefab<UI.Popup.SettingsPopup>(UI.Popup.PopupType.Settings);
            var pausePrefab = GiveFilledPopupPrefab<UI.Popup.PausePopup>(UI.Popup.PopupType.Pause);
            // Gives the level text a format key with a {0} slot.
            TestEngine.SetField(Child<Localization.LocalizedText>(pausePrefab, "levelText"), "localizationKey", "Level {0}");
            var popups = GlobalState.PopupService;
            var music = Resources.Load<AudioClip>("Sound/MapMusic");
            GlobalState.EventService.Dispatch(new Sound.PlayMusicEvent(music, true));
            // The music plays on an AudioSource on the GlobalState object. Single fails if no
            // source or several sources hold the clip.
            var musicSource = GlobalState.Instance.GetComponents<AudioSource>().Single(s => s.clip == music);

            // The map's settings button and the level's pause button open their popups.
            popups.Enqueue(new UI.Popup.SettingsPopupConfig { title = "Settings" });
            // Settings shows first; pause waits in the queue until settings closes.
            popups.Enqueue(new UI.Popup.PopupConfig { Type = UI.Popup.PopupType.Pause });
            Player.Run(2);
            var settings = popups.CurrentPopup;
            var push = GlobalState.Instance.Services.Get<Notifier.Remote.RemoteNotificationService>();
            Assert.False(musicSource.mute);
            Assert.True(push.Enabled);
            Child<Toggle>(settings, "musicToggle").isOn = false;
            Child<Toggle>(settings, "notificationsToggle").isOn = false;
            Player.Run(1);
            // One frame after the toggles go off, the music source is muted and remote
            // notifications are disabled.
            Assert.True(musicSource.mute);
            Assert.False(push.Enabled);

            settings.Close();
            Assert.True(Player.RunUntil(() => popups.CurrentPopup is UI.Popup.PausePopup, 120));
            Player.Run(2);
            var pause = popups.CurrentPopup;
            // The pause popup's music toggle opens already off, matching the setting changed in
            // the settings popup.
            Assert.False(Child<Toggle>(pause, "musicToggle").isOn);
            var pop = Resources.Load<AudioClip>("Sound/Pop");
            var swap = Resources.Load<AudioClip>("Sound/Swap");
            Sound.PlaySoundEvent.Dispatch(pop);
            Child<Toggle>(pause, "sfxToggle").isOn = false;
            Sound.PlaySoundEvent.Dispatch(swap);
            var sources = GlobalState.Instance.GetComponents<AudioSource>();
            // The pop sound, played before effects were turned off, got a source; the swap sound,
            // played after, got none.
            Assert.Contains(sources, s => s.clip == pop);
            Assert.DoesNotContain(sources, s => s.clip == swap);
        }

        [Fact]
        public void SupportOpensTheFaqsOrTheWebPageWithThePlayersIdsThenSettingsAgain()
        {
            StartGame();
            var prefab = GiveFilledPopupPrefab<UI.Popup.SettingsPopup>(UI.Popup.PopupType.Settings);
            TestEngine.SetField(Child<ShowCSWebView>(prefab, "showCSWebView"), "BaseURL", "https://support.example/cs");
            // The web view popup's prefab holds the plugin's view object.
            var webPrefab = new GameObject("WebViewPopup");
            webPrefab.AddComponent<WebViewObject>();
            webPrefab.AddComponent<UI.Popup.WebViewPopup>();
            // The WebView type gets this prefab, so the popup it shows carries a WebViewObject the
            // test can read.
            TestEngine.GivePopupPrefab(UI.Popup.PopupType.WebView, webPrefab);
            var popups = GlobalState.PopupService;
            popups.Enqueue(new UI.Popup.SettingsPopupConfig { title = "Settings" });
            var settings = (UI.Popup.SettingsPopup)popups.CurrentPopup;

            int faqs = Helpshift.HelpshiftSdk.getInstance().FaqsShown;
            // OnSupport opens the FAQs, and the SDK's counter rises by one.
            settings.OnSupport();
            Assert.Equal(faqs + 1, Helpshift.HelpshiftSdk.getInstance().FaqsShown);

            settings.GetComponentInChildren<ShowCSWebView>().ShowPage();
            Assert.True(Player.RunUntil(() => popups.CurrentPopup is UI.Popup.WebViewPopup, 120));
            var page = popups.CurrentPopup.GetComponent<WebViewObject>();
            Assert.True(page.Visible);
            Assert.StartsWith("https://support.example/cs?version=", page.Url);
            // The page URL is BaseURL with a query that starts with the version and carries
            // fbid=Guest, since no one is logged in, and the backend's client id.
            Assert.Contains("&fbid=Guest&clientId=" + gs.GS.Api.ClientId + "&", page.Url);

            popups.CurrentPopup.Close();
            // Closing the web view brings the settings popup back as current.
            Assert.True(Player.RunUntil(() => popups.CurrentPopup is UI.Popup.SettingsPopup, 120));
        }

        [Fact]
        public void CrashReportsCarryThePlayersIdTheSceneAndTheBlockades()
        {
            StartGame(SplashScene.Build);
            // Within 120 frames of start, the crash reporter's user id equals the backend client
            // id.
            Assert.True(Player.RunUntil(() => Fabric.Crashlytics.Crashlytics.UserIdentifier == gs.GS.Api.ClientId, 120));

            // Two scene objects registered for the same use: the registry reports it.
            int reports = Fabric.Crashlytics.Crashlytics.Reports.Count;
            // Both objects register with the same default usage. The registry sends exactly one
            // report, starting with Duplicate Transform Registration.
            new GameObject("ViewA").AddComponent<RegisteredTransform>();
            new GameObject("ViewB").AddComponent<RegisteredTransform>();
            Player.Run(1);
            Assert.StartsWith("Duplicate Transform Registration", Fabric.Crashlytics.Crashlytics.Reports.Last());
            Assert.Equal(reports + 1, Fabric.Crashlytics.Crashlytics.Reports.Count);
            // Each report carries custom keys: the active scene's name and a list of blockades.
            Assert.Equal(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name, Fabric.Crashlytics.Crashlytics.Keys["Scene Name"]);
            Assert.StartsWith("BlockadeList:", Fabric.Crashlytics.Crashlytics.Keys["Blockades"]);
        }

        /// <summary>
        /// Moves the device to a time zone. The game reads TimeZone.CurrentTimeZone, which keeps the
        /// zone it first saw: that copy is dropped so the next read takes the new zone.
        /// </summary>
        private static void UseTimeZone(string zone)
        {
            // TZ sets the zone the runtime reads on Unix-like systems.
            Environment.SetEnvironmentVariable("TZ", zone);
            // Drops the local zone that TimeZoneInfo cached.
            TimeZoneInfo.ClearCachedData();
            // TimeZone keeps its current zone in a non-public static field of its own type.
            // Setting every such field to null makes the next read build it again.
            foreach (var field in typeof(TimeZone).GetFields(BindingFlags.Static | BindingFlags.NonPublic).Where(f => f.FieldType == typeof(TimeZone)))
            {
                field.SetValue(null, null);
            }
        }

        [Fact]
        public void AFirstPlayAsksForConsentByTimeZoneAndLocaleBeforeTheIntroGoesOn()
        {
            string original = Environment.GetEnvironmentVariable("TZ");
            var culture = System.Globalization.CultureInfo.CurrentCulture;
            try
            {
                // Each place pairs a zone and a culture with the popup expected: a European zone
                // asks for GDPR consent, and a Korean one for the Korean terms.
                foreach (var place in new[] { ("Europe/Berlin", "de-DE", UI.Popup.PopupType.GDPR), ("Asia/Seoul", "ko-KR", UI.Popup.PopupType.KoreanTOS) })
                {
                    // The device's time zone and language.
                    UseTimeZone(place.Item1);
                    System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo(place.Item2);
                    // The splash scene's loader, whose animator holds the check before the intro.
                    StartGame(() =>
                    {
                        TestEngine.GivePopupPrefab<UI.Popup.GDPRPopup>(UI.Popup.PopupType.GDPR);
                        TestEngine.GivePopupPrefab<UI.Popup.KoreanTOSPopup>(UI.Popup.PopupType.KoreanTOS);
                        SplashScene.BuildLoader();
                    });
                    // After 30 frames the consent popup is current and the scene is still Splash,
                    // so the intro has not gone on.
                    Player.Run(30);
                    Assert.Equal(place.Item3, GlobalState.PopupService.CurrentPopup.Config.Type);
                    Assert.Equal("Splash", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
                    // Accepting lets the intro continue, and the Level scene loads within 600
                    // frames.
                    GlobalState.PopupService.CurrentPopup.Affirmative();
                    Assert.True(Player.RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Level", 600));
                }

                // A returning player goes on to the map unasked.
                TestEngine.Start();
                // Written before the loader is built: a saved score on level 1 marks the player as
                // returning.
                System.IO.File.WriteAllText(System.IO.Path.Combine(Player.PersistentDataPath, "gs-state.json"), "{\"state\":{\"levels\":{\"1\":{\"score\":100}}}}");
                SplashScene.BuildLoader();
                int shown = 0;
                GlobalState.EventService.Persistent.AddEventHandler<PopupDisplayedEvent>(() => shown++);
                Assert.True(Player.RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Map", 600));
                // No popup was displayed on the way to the Map scene, so no consent was asked.
                Assert.Equal(0, shown);
            }
            finally
            {
                // original is null when TZ was unset, and SetEnvironmentVariable with null removes
                // the variable again.
                UseTimeZone(original);
                System.Globalization.CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void TheDebugMenuStaysHiddenAndTheWinCheatNeedsTheCheatConfig()
        {
            TestEngine.EnterLevel();
            // The level scene's debug menu and hidden cheat button, and its game view registered for them.
            var menu = new GameObject("DebugMenu");
            menu.AddComponent<UI.Callbacks.DebugMenuPopup>();
            menu.AddComponent<HideIfNotDebug>();
            // Registers the level scene's GameView object under the GameView usage, as the scene
            // would.
            TestEngine.SetField(GameObject.Find("GameView").AddComponent<RegisteredTransform>(), "usage", Registry.TransformUsage.GameView);
            var cheat = new GameObject("WinCheat").AddComponent<WinCheatButton>();
            Player.Run(2);
            // HideIfNotDebug has switched the menu off.
            Assert.False(menu.activeSelf);

            for (int i = 0; i < 5; i++)
            {
                cheat.OnTouch();
            }
            // Five touches with cheats off change nothing: maxLevel stays at 1.
            Assert.Equal(1, GlobalState.User.maxLevel);

            // The remote config turns cheats on: the next touch wins the level.
            GlobalState.Instance.Config.cheatConfig.enabled = true;
            cheat.OnTouch();
            // With cheatConfig enabled, one touch wins level 1 and raises maxLevel to 2.
            Assert.Equal(2, GlobalState.User.maxLevel);
        }

        [Fact]
        public void AttributionStartsAfterTheBackendAndTracksInstallPurchaseAndFirstFacebookLogin()
        {
            // Adjust's parameters and tracked events are static. Clearing them keeps events from
            // earlier tests out of the counts.
            com.adjust.sdk.Adjust.SessionParameters.Clear();
            com.adjust.sdk.Adjust.TrackedEvents.Clear();
            // The splash scene holds the Adjust start-up and dispatcher, and the splash loader.
            StartGame(() =>
            {
                SplashScene.Build();
                // A player's hand accepts the consent popup a first play may ask for.
                SplashScene.BuildLoader().gameObject.AddComponent<AutoPlayer>();
            });
            // By the time StartGame returns, Adjust has started in production with the application
            // code as a session parameter.
            Assert.Equal("APPLICATION_CODE", com.adjust.sdk.Adjust.SessionParameters["application_cd"]);
            Assert.Equal(com.adjust.sdk.AdjustEnvironment.Production, com.adjust.sdk.Adjust.StartedWith.Environment);
            // Counts the tracked events that carry a given token.
            Func<string, int> tracked = token => com.adjust.sdk.Adjust.TrackedEvents.Count(e => e.EventToken == token);

            // The intro enables the play buttons.
            Assert.True(Player.RunUntil(() => tracked("_Install") == 1, 60));

            // Buying shows the loading popup, so its type needs a prefab.
            TestEngine.GivePopupPrefab<UI.Popup.LoadingPopup>(UI.Popup.PopupType.GenericLoading);
            // Makes the native store report the payment as made. finally sets it back.
            Velvovik.Storekit.native.NativeStorekit.Paid = true;
            try
            {
                GlobalState.Store.BuySKU("coins_2");
                Assert.True(Player.RunUntil(() => tracked("ADJUST_PURCHASE_EVENT_TOKEN") == 1, 600));
            }
            finally
            {
                Velvovik.Storekit.native.NativeStorekit.Paid = false;
            }
            // The newest tracked event is the purchase, and it carries a non-empty transaction id.
            Assert.False(string.IsNullOrEmpty(com.adjust.sdk.Adjust.TrackedEvents.Last().TransactionId));

            var fb = GlobalState.Instance.Services.Get<FBService>();
            for (int i = 0; i < 2; i++)
            {
                fb.LoginWithReadPermissions();
                Player.Run(5);
                fb.LogOut();
            }
            // Two login and logout rounds track the Facebook event only once, for the first login.
            Assert.Equal(1, tracked("ADJUST_FACEBOOK_EVENT_TOKEN"));

            // The sign-up milestone counts the first win of its level, not a replay.
            GlobalState.User.maxLevel = 5;
            var win = new GameObject("GameView").AddComponent<Sequence.WinLevel>();
            win.Begin(new LevelState { levelNumber = 5 });
            // With maxLevel at 5, the first Begin is level 5's first win and tracks the sign-up
            // event. The second is a replay and adds nothing.
            win.Begin(new LevelState { levelNumber = 5 });
            Assert.Equal(1, tracked("ADJUST_SIGNUP_EVENT_TOKEN"));
        }
    }
}
