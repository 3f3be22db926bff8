using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Store;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    public sealed class ServerEventsTests
    {
        private static long NowMs => Util.DateTimeUtil.GetUnixTimeInMilliseconds();

        /// <summary>
        /// Starts the game with a server seed; sceneObjects adds what the scene would hold.
        /// </summary>
        private static void StartWithServer(object seed, Action sceneObjects = null, bool restart = true)
        {
            if (restart)
            {
                TestEngine.Start();
            }
            sceneObjects?.Invoke();
            File.WriteAllText(Path.Combine(Player.PersistentDataPath, "gs-server.json"), JsonConvert.SerializeObject(seed));
            bool initialised = false;
            GlobalState.EventService.Persistent.AddEventHandler<GSInitializedEvent>(() => initialised = true);
            Assert.True(Player.RunUntil(() => initialised, 600));
            Player.Run(2);
        }

        /// <summary>
        /// Starts the game with these CRM campaigns on the server and opens the map, the scenes
        /// built as the host builds them; the CRM object is given its sale badge prefab (art).
        /// </summary>
        private static CRM.CRMEventMonitor OpenMapWithCampaigns(params object[] campaigns)
        {
            StartWithServer(new { crm = campaigns }, SplashScene.Build);
            var monitor = GameObject.FindWithTag(StringConstants.Tags.CRM).GetComponent<CRM.CRMEventMonitor>();
            var badge = new GameObject("SaleBadge");
            badge.transform.SetParent(monitor.transform);
            badge.AddComponent<CRM.SaleBadge>();
            TestEngine.SetField(monitor, "saleBadgePrefab", badge);
            TestEngine.GoToBuiltMap();
            return monitor;
        }

        /// <summary>
        /// Frames wait some real time, for the connectivity check to come back before it gives up
        /// (after two seconds of game time).
        /// </summary>
        private static bool RunUntil(Func<bool> condition)
        {
            return Player.RunUntil(() => { System.Threading.Thread.Sleep(10); return condition(); }, 600);
        }

        private static gs.popup.Popup ShownCrmPopup(CRM.CRMEventMonitor monitor)
        {
            gs.popup.Popup popup = ShownCrmPopupOrNull(monitor);
            Assert.NotNull(popup);
            return popup;
        }

        /// <summary>The popup of the one CRM handler open (the monitor's list), else null.</summary>
        private static gs.popup.Popup ShownCrmPopupOrNull(CRM.CRMEventMonitor monitor)
        {
            var handlers = (List<CRM.CRMEventHandler>)TestEngine.FindField(typeof(CRM.CRMEventMonitor), "triggeredHandlers").GetValue(monitor);
            return handlers.Count == 1 ? ((CRM.BaseCRMEventHandler)handlers[0]).Event.popup : null;
        }

        private static object Campaign(string trigger, string type, object data)
        {
            return new { eventId = type + "-1", trigger, type, data, popup = new { width = 300, height = 400, url = type + ".html" }, expireAt = NowMs + 3600000 };
        }

        [Fact]
        public void CrmSalePlacementShowsItsPopupAndTheSaleGoesToTheStoreUnpaid()
        {
            TestEngine.WithConnection(() =>
            {
                var monitor = OpenMapWithCampaigns(Campaign("map_sale", "sale", new { package = "coins_1" }));
                Assert.True(RunUntil(() => monitor.PopupActive));
                var popup = ShownCrmPopup(monitor);
                Assert.True(popup.Visible);
                Assert.True(monitor.SaleActive);
                Assert.True(monitor.SaleCountdown > 3500);

                TestEngine.GivePopupPrefab<UI.Popup.LoadingPopup>(UI.Popup.PopupType.GenericLoading);
                TestEngine.GivePopupPrefab<UI.Popup.Popup>(UI.Popup.PopupType.Generic);
                long coins = GlobalState.User.purchasables.coins.quantity;
                int failures = 0;
                GlobalState.EventService.Persistent.AddEventHandler<PurchaseFailureEvent>(() => failures++);
                popup.Click("purchase");
                Assert.False(popup.Visible);
                Assert.False(monitor.PopupActive);
                Assert.True(RunUntil(() => failures > 0));
                Assert.Equal(coins, GlobalState.User.purchasables.coins.quantity);
            });
        }

        [Fact]
        public void CrmSaleTheStoreLacksIsSkippedAndTheNextPlacementsGiftIsGivenOnce()
        {
            // A campaign that cannot be shown used to be asked for again and again (endless recursion).
            TestEngine.WithConnection(() =>
            {
                var monitor = OpenMapWithCampaigns(
                    Campaign("map_sale", "sale", new { package = "not_in_store" }),
                    Campaign("map_ready", "deep_link", new { type = "gift_items", subtype = "coins", amount = 25 }));
                Assert.True(RunUntil(() => monitor.PopupActive));
                Assert.Equal("deep_link.html", ShownCrmPopup(monitor).url);

                long coins = GlobalState.User.purchasables.coins.quantity;
                ShownCrmPopup(monitor).Click("click");
                Assert.False(monitor.PopupActive);
                // Closing it places map_ready again: the completed gift is not offered again.
                Assert.False(Player.RunUntil(() => { System.Threading.Thread.Sleep(10); return monitor.PopupActive; }, 50));
                Assert.Equal(coins + 25, GlobalState.User.purchasables.coins.quantity);
            });
        }

        [Fact]
        public void CrmMapBadgeClickOpensTheSaleItNames()
        {
            TestEngine.WithConnection(() =>
            {
                var monitor = OpenMapWithCampaigns(
                    Campaign("map_ready", "map_badge", new { type = "sale" }),
                    Campaign("map_badge_click_sale", "sale", new { package = "coins_1" }));
                gs.popup.Popup badge = null;
                Assert.True(RunUntil(() => (badge = ShownCrmPopupOrNull(monitor)) != null));
                Assert.Equal("map_badge.html", badge.url);
                // A map badge sits on the map without blocking it.
                Assert.False(monitor.PopupActive);

                badge.Click("click");
                Assert.True(RunUntil(() => monitor.PopupActive));
                Assert.Equal("sale.html", ShownCrmPopup(monitor).url);
                Assert.False(badge.Visible);

                // Entering a level closes what the map showed.
                TestEngine.BuildLevelScene();
                Assert.Null(ShownCrmPopupOrNull(monitor));
                Assert.False(monitor.PopupActive);
            });
        }

        private static object Rewards(int coins)
        {
            return new[] { new { type = "coins", amount = coins } };
        }

        /// <summary>
        /// Starts a player saved at the last level of the config (500), its score made, with the VIP
        /// leaderboard "vip-1" on the server (first place, "from 1 to 2", pays 100; the first
        /// trophy pays 7); vip holds the player's saved VIP state.
        /// </summary>
        private static void StartAtTheEndOfContent(long endTime, object vip = null, int trophies = 0)
        {
            TestEngine.Start();
            File.WriteAllText(Path.Combine(Player.PersistentDataPath, "gs-state.json"), JsonConvert.SerializeObject(new
            {
                state = new
                {
                    maxLevel = 500,
                    levels = new Dictionary<string, object> { ["500"] = new { score = 10 } },
                    VIPState = vip ?? new { },
                    vipTrophies = trophies
                }
            }));
            StartWithServer(new
            {
                leaderboards = new Dictionary<string, object>
                {
                    ["vip-1"] = new
                    {
                        endTime,
                        rewardTime = NowMs + 7200000,
                        scoreKey = "vipTrophies",
                        rewards = new[] { new { from = 1, to = 2, rewards = Rewards(100) } },
                        scoreRewards = new[] { new { scoreToBeat = 1, rewards = Rewards(7) } },
                        users = new { a = new { score = 3 }, b = new { score = 0 } }
                    }
                }
            }, restart: false);
        }

        /// <summary>
        /// The VIP leaderboard popup's prefab (art) does not exist: the test builds what it holds at
        /// the least, the populator with its row list and coin animation, and the row prefab with its texts, portrait,
        /// one rank badge, one reward box and its animator.
        /// </summary>
        private static void GiveVipLeaderboardPrefab()
        {
            var prefab = new GameObject("VIPLeaderboardPopup");
            var popup = prefab.AddComponent<VIP.VIPLeaderboardPopulator>();
            var content = new GameObject("Content").transform;
            content.SetParent(prefab.transform, false);
            TestEngine.SetField(popup, "content", content);
            TestEngine.SetField(popup, "outsideContent", prefab.transform);
            var row = new GameObject("Row");
            var entry = row.AddComponent<VIP.VIPLeaderboardEntry>();
            Func<string, GameObject> child = name =>
            {
                var part = new GameObject(name);
                part.transform.SetParent(row.transform, false);
                return part;
            };
            foreach (string text in new[] { "userName", "progressText", "ordinalPosition" })
            {
                TestEngine.SetField(entry, text, child(text).AddComponent<UnityEngine.UI.Text>());
            }
            TestEngine.SetField(entry, "coinsText", child("Coins").AddComponent<UnityEngine.UI.Text>());
            TestEngine.SetField(entry, "portrait", child("Portrait").AddComponent<UnityEngine.UI.Image>());
            TestEngine.SetField(entry, "positionBadges", new[] { child("Badge") });
            TestEngine.SetField(entry, "coinsContainer", new[] { child("Reward") });
            TestEngine.SetField(entry, "animator", row.AddComponent<Animator>());
            TestEngine.SetField(popup, "entryPrefab", row);
            var coins = new GameObject("CoinsAnimation");
            coins.transform.SetParent(prefab.transform, false);
            TestEngine.SetField(popup, "CoinsAnimation", coins);
            TestEngine.GivePopupPrefab(UI.Popup.PopupType.VIPLeaderboard, prefab);
        }

        /// <summary>The VIP leaderboard popup once it is shown and has built its rows.</summary>
        private static VIP.VIPLeaderboardPopulator ShownVipLeaderboard()
        {
            VIP.VIPLeaderboardPopulator popup = null;
            Assert.True(Player.RunUntil(() =>
            {
                popup = GlobalState.PopupService.CurrentPopup as VIP.VIPLeaderboardPopulator;
                return popup != null && popup.GetComponentsInChildren<VIP.VIPLeaderboardEntry>().Length > 0;
            }, 60));
            return popup;
        }

        [Fact]
        public void VipEventEnrolsAtTheEndOfContentCountsOnlyItsServedLevelAndShowsTheRanking()
        {
            StartAtTheEndOfContent(NowMs + 3600000);
            var vip = GlobalState.VIPService;
            Assert.True(vip.Enabled);
            Assert.Equal("vip-1", GlobalState.User.vip.eventID);

            // A level won on the normal map is no VIP stage.
            GlobalState.EventService.Dispatch(new LevelCompleteEvent(1, LevelResult.Win));
            Assert.Equal(0, GlobalState.User.vipTrophies);

            // The map badge opens the intro, whose confirm enters the VIP world's map; its pre-level
            // popup serves the next hard level.
            TestEngine.GiveLoadingScreen();
            TestEngine.GoToBuiltMap();
            TestEngine.GivePopupPrefab<UI.Popup.VIPIntroPopup>(UI.Popup.PopupType.VIPIntro);
            VIP.VIPPopupLauncher.LaunchIntro();
            Assert.True(Player.RunUntil(() => GlobalState.PopupService.CurrentPopup is UI.Popup.VIPIntroPopup, 60));
            GlobalState.PopupService.CurrentPopup.Affirmative();
            Assert.True(Player.RunUntil(() => UnityEngine.Object.FindObjectOfType<MapWorld>()?.MapData.WorldID == 30000, 120));
            Assert.Equal(GameSection.Vip, GlobalState.Instance.CurrentGameSection);
            Model.LevelInfo level = vip.GetNextLevel();
            new GameObject("GameView").AddComponent<Sequence.WinLevel>().Begin(new LevelState { levelNumber = level.Number });
            Assert.Equal(1, GlobalState.User.vipTrophies);
            Assert.Equal(2, vip.CurrentStage);
            Assert.Equal(new[] { "a", gs.GS.Api.ClientId, "b" }, vip.CurrentLeaderboardPositions.users.Select(u => u.id).ToArray());
            Assert.Equal(1, vip.User.rank);

            // Back on the map the ranking shows, one row a player in the server's order.
            GiveVipLeaderboardPrefab();
            GlobalState.EventService.Dispatch(new BackToMapEvent());
            var rows = ShownVipLeaderboard().GetComponentsInChildren<VIP.VIPLeaderboardEntry>();
            Assert.Equal(new[] { "3", "1", "0" }, rows.Select(r => ((UnityEngine.UI.Text)TestEngine.FindField(typeof(VIP.VIPLeaderboardEntry), "progressText").GetValue(r)).text).ToArray());

            long coins = GlobalState.User.purchasables.coins.quantity;
            vip.CheckIntermediateRewards();
            vip.CheckIntermediateRewards();
            Assert.Equal(coins + 7, GlobalState.User.purchasables.coins.quantity);
        }

        [Fact]
        public void AfterARestartPastTheLastVipLevelTheNextLevelStartsANewPass()
        {
            // Saved after winning the last level of a pass (the data holds one hard level);
            // this session has shuffled nothing yet.
            StartAtTheEndOfContent(NowMs + 3600000, new { eventID = "vip-1", currentLevel = 1, currentLevelSeed = 5 });
            Model.LevelInfo level = GlobalState.VIPService.GetNextLevel();
            Assert.Equal(1, level.Number);
            Assert.Equal(0, GlobalState.User.vip.currentLevel);
            Assert.Equal(15, GlobalState.User.vip.currentLevelSeed);
        }

        [Fact]
        public void VipFinalRewardGoesToTheRanksOfItsRangeBeforeTheEndAndIsClaimedOnce()
        {
            // Enrolled before; the event has ended and pays until its reward time.
            StartAtTheEndOfContent(NowMs - 1000, new { eventID = "vip-1" }, trophies: 5);
            var vip = GlobalState.VIPService;
            Assert.Equal(0, vip.TimeRemaining);
            Assert.Equal(0, vip.User.rank);
            Assert.Equal(new[] { 1 }, vip.FinalUserRewards.Keys.ToArray());

            GiveVipLeaderboardPrefab();
            VIP.VIPPopupLauncher.ShowLeaderboard();
            var popup = ShownVipLeaderboard();
            long coins = GlobalState.User.purchasables.coins.quantity;
            popup.ClaimFinalRewards();
            popup.ClaimFinalRewards();
            vip.CheckFinalRewards();
            Assert.Equal(coins + 100, GlobalState.User.purchasables.coins.quantity);
            Assert.True(GlobalState.User.vip.claimedFinalReward);
            Assert.False(vip.Enabled);
        }

        /// <summary>
        /// The global leaderboard popup's prefab (art) does not exist: the test builds what it holds at the least,
        /// its row list, the row prefab with its texts, portrait, one rank badge and animator, and the friends
        /// tab's connect row.
        /// </summary>
        private static void GiveGlobalLeaderboardPopup()
        {
            var prefab = new GameObject("GlobalLeaderboardPopup");
            var popup = prefab.AddComponent<GlobalLeaderboardPopulator>();
            var content = new GameObject("Content").transform;
            content.SetParent(prefab.transform, false);
            TestEngine.SetField(popup, "content", content);
            TestEngine.SetField(popup, "outsideContent", prefab.transform);
            var row = new GameObject("Row");
            var entry = row.AddComponent<GlobalLeaderboardEntry>();
            Func<string, GameObject> child = name =>
            {
                var part = new GameObject(name);
                part.transform.SetParent(row.transform, false);
                return part;
            };
            foreach (string text in new[] { "userName", "progressText", "ordinalPosition", "levelProgressText" })
            {
                TestEngine.SetField(entry, text, child(text).AddComponent<UnityEngine.UI.Text>());
            }
            TestEngine.SetField(entry, "portrait", child("Portrait").AddComponent<UnityEngine.UI.Image>());
            TestEngine.SetField(entry, "positionBadges", new[] { child("Badge") });
            TestEngine.SetField(entry, "animator", row.AddComponent<Animator>());
            TestEngine.SetField(popup, "entryPrefab", row);
            var connect = new GameObject("Connect");
            connect.AddComponent<FacebookConnectEntry>();
            TestEngine.SetField(popup, "entryFacebookPrefab", connect);
            TestEngine.GivePopupPrefab(UI.Popup.PopupType.GlobalLeaderboard, prefab);
        }

        [Fact]
        public void GlobalLeaderboardPopupListsThePlayersWithAScoreAndTheCurrentOne()
        {
            StartWithServer(new
            {
                leaderboards = new Dictionary<string, object>
                {
                    ["weekly-global-1"] = new
                    {
                        rewardTime = NowMs + 3600000,
                        scoreKey = "globalLevels",
                        users = new { a = new { score = 4 }, b = new { score = 0 }, c = new { score = 12 } }
                    }
                }
            });
            GiveGlobalLeaderboardPopup();
            new GameObject("Launcher").AddComponent<GlobalLeaderboardPopupLauncher>().LaunchLeaderboard();
            GlobalLeaderboardEntry[] rows = null;
            Assert.True(Player.RunUntil(() =>
            {
                var shown = GlobalState.PopupService.CurrentPopup as GlobalLeaderboardPopulator;
                rows = shown == null ? null : shown.GetComponentsInChildren<GlobalLeaderboardEntry>();
                return rows != null && rows.Length > 0;
            }, 60));
            // Rows show the server's score, the player's own row the player's max level; b, with
            // no score, gets no row.
            Func<GlobalLeaderboardEntry, string> levels = r => ((UnityEngine.UI.Text)TestEngine.FindField(typeof(GlobalLeaderboardEntry), "levelProgressText").GetValue(r)).text;
            Assert.Equal(new[] { "12", "4", GlobalState.User.maxLevel.ToString() }, rows.Select(levels).ToArray());
            Assert.True(rows[2].IsYou);
            // Logged out, the friends tab holds the connect row, hidden behind the global tab.
            Assert.False(GlobalState.PopupService.CurrentPopup.GetComponentInChildren<FacebookConnectEntry>(true).gameObject.activeSelf);
        }

        [Fact]
        public void AfterAFacebookConnectBothLeaderboardTabsShowThePlayerOnceAsYou()
        {
            SocialTests.StartWithAccount(new
            {
                leaderboards = new Dictionary<string, object>
                {
                    ["weekly-global-1"] = new
                    {
                        rewardTime = NowMs + 3600000,
                        scoreKey = "globalLevels",
                        users = new Dictionary<string, object> { ["fbfriend-1"] = new { score = 4, display = new { name = "Ann" } }, ["c"] = new { score = 12, display = new { name = "Cy" } } }
                    }
                }
            }, login: false);
            // A guest's won level files the score under the device's client id.
            GlobalState.User.maxLevel = 5;
            new GameObject("GameView").AddComponent<Sequence.WinLevel>().Begin(new LevelState { levelNumber = 5 });
            Player.Run(5);
            GiveGlobalLeaderboardPopup();
            TestEngine.GivePopupPrefab<UI.Popup.FBConnectPopup>(UI.Popup.PopupType.FBConnect);
            new GameObject("Launcher").AddComponent<GlobalLeaderboardPopupLauncher>().LaunchLeaderboard();
            Assert.True(Player.RunUntil(() => GlobalState.PopupService.CurrentPopup is GlobalLeaderboardPopulator
                && GlobalState.PopupService.CurrentPopup.GetComponentInChildren<FacebookConnectEntry>(true) != null, 60));
            var leaderboard = GlobalState.PopupService.CurrentPopup;

            // The friends tab's connect row asks to connect; its popup logs in.
            TestEngine.WithConnection(() =>
            {
                leaderboard.GetComponentInChildren<FacebookConnectEntry>(true).PressConnect();
                Assert.True(RunUntil(() => GlobalState.PopupService.CurrentPopup is UI.Popup.FBConnectPopup));
            });
            ((UI.Popup.FBConnectPopup)GlobalState.PopupService.CurrentPopup).Login();

            // The rebuilt tabs: friends shown, global hidden behind it.
            GlobalLeaderboardEntry[] rows = null;
            Assert.True(Player.RunUntil(() => (rows = leaderboard.GetComponentsInChildren<GlobalLeaderboardEntry>(true)).Any(r => !r.gameObject.activeSelf), 200));
            Func<GlobalLeaderboardEntry, string> name = r => r.IsYou ? "you" : ((UnityEngine.UI.Text)TestEngine.FindField(typeof(GlobalLeaderboardEntry), "userName").GetValue(r)).text;
            Func<bool, string[]> tab = shown => rows.Where(r => r.gameObject.activeSelf == shown).Select(name).ToArray();
            Assert.Equal(new[] { "you", "Ann" }, tab(true));
            Assert.Equal(new[] { "Cy", "you", "Ann" }, tab(false));
        }

        [Fact]
        public void AWonNewLevelSendsTheGlobalLeaderboardScore()
        {
            StartWithServer(new
            {
                leaderboards = new Dictionary<string, object>
                {
                    ["weekly-global-1"] = new { rewardTime = NowMs + 3600000, scoreKey = "globalLevels", users = new { a = new { score = 4 } } }
                }
            });
            GlobalState.User.maxLevel = 5;

            new GameObject("GameView").AddComponent<Sequence.WinLevel>().Begin(new LevelState { levelNumber = 5 });
            Player.Run(5);

            var users = (IDictionary<string, object>)((IDictionary<string, object>)gs.GS.Api.Server.Leaderboards["weekly-global-1"])["users"];
            Assert.Equal(6L, System.Convert.ToInt64(((IDictionary<string, object>)users[gs.GS.Api.ClientId])["score"]));
        }
    }
}
