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
        private static GlobalState StartGame()
        {
            var globalState = TestEngine.Start();
            bool ready = false;
            GlobalState.EventService.Persistent.AddEventHandler<GSInitializedEvent>(() => ready = true);
            Assert.True(Player.RunUntil(() => ready, 600));
            return globalState;
        }

        [Fact]
        public void FacebookLoginPaysTheConnectRewardOnce()
        {
            // The login handler is a scene object in the game.
            new GameObject("FBLogin").AddComponent<UserFBLoginHandler>();
            StartGame();
            var fb = GlobalState.Instance.Services.Get<FBService>();
            long coins = GlobalState.User.purchasables.coins.quantity;
            int reward = GlobalState.Instance.Config.social.connectRewardCoins;

            for (int i = 0; i < 2; i++)
            {
                fb.LoginWithReadPermissions();
                // gs swaps in the linked account's state after a login.
                GlobalState.EventService.Dispatch(new FinishUserStateChangeEvent(null));
                fb.LogOut();
            }

            Assert.Equal(coins + reward, GlobalState.User.purchasables.coins.quantity);
            Assert.True(GlobalState.User.hasConnectedFacebook);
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
            var dispatcher = new GameObject("Analytics").AddComponent<Analytics.AnalyticsDispatcher>();
            typeof(Analytics.AnalyticsDispatcher).GetField("eventDefinitions", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .SetValue(dispatcher, Resources.Load<TextAsset>("Analytics/EventDefinitions"));
            StartGame();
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
    }
}
