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
        private static void StartWithServer(object seed, Action sceneObjects = null)
        {
            TestEngine.Start();
            sceneObjects?.Invoke();
            File.WriteAllText(Path.Combine(Player.PersistentDataPath, "gs-server.json"), JsonConvert.SerializeObject(seed));
            bool initialised = false;
            GlobalState.EventService.Persistent.AddEventHandler<GSInitializedEvent>(() => initialised = true);
            Assert.True(Player.RunUntil(() => initialised, 600));
            Player.Run(2);
        }

        /// <summary>
        /// Answers the connectivity check from this machine while the action runs.
        /// </summary>
        private static void WithConnection(Action action)
        {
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
                action();
            }
            finally
            {
                WebSettings.HostRedirects.Remove("connectivity.example");
                server.Close();
            }
        }

        /// <summary>
        /// Starts the game with these CRM campaigns on the server. The scene holds the CRM object
        /// (tagged CRM) with its hidden blocker and the sale badge prefab; the map scene holds the
        /// MapReadyTrigger. The connectivity check answers from this machine while the test runs.
        /// </summary>
        private static CRM.CRMEventMonitor OpenMapWithCampaigns(params object[] campaigns)
        {
            CRM.CRMEventMonitor monitor = null;
            StartWithServer(new { crm = campaigns }, () =>
            {
                var crm = new GameObject("CRM") { tag = "CRM" };
                UnityEngine.Object.DontDestroyOnLoad(crm);
                monitor = crm.AddComponent<CRM.CRMEventMonitor>();
                var blocker = new GameObject("CRMBlocker").AddComponent<RectTransform>();
                blocker.transform.SetParent(crm.transform);
                blocker.gameObject.SetActive(false);
                TestEngine.SetField(monitor, "crmBlockerTransform", blocker);
                var badge = new GameObject("SaleBadge");
                badge.transform.SetParent(crm.transform);
                badge.AddComponent<CRM.SaleBadge>();
                TestEngine.SetField(monitor, "saleBadgePrefab", badge);
            });
            GlobalState.SceneService.TransitionToScene(StringConstants.Scenes.MAP_NAME, true);
            Player.Run(5);
            new GameObject("MapReady").AddComponent<CRM.Placement.MapReadyTrigger>();
            return monitor;
        }

        /// <summary>Frames wait a little real time, for the connectivity check to come back.</summary>
        private static bool RunUntil(Func<bool> condition)
        {
            return Player.RunUntil(() => { System.Threading.Thread.Sleep(1); return condition(); }, 600);
        }

        private static gs.popup.Popup ShownCrmPopup(CRM.CRMEventMonitor monitor)
        {
            var handlers = (List<CRM.CRMEventHandler>)TestEngine.FindField(typeof(CRM.CRMEventMonitor), "triggeredHandlers").GetValue(monitor);
            return ((CRM.BaseCRMEventHandler)handlers.Single()).Event.popup;
        }

        private static object Campaign(string trigger, string type, object data)
        {
            return new { eventId = type + "-1", trigger, type, data, popup = new { width = 300, height = 400, url = type + ".html" }, expireAt = NowMs + 3600000 };
        }

        [Fact]
        public void CrmSalePlacementShowsItsPopupAndTheSaleGoesToTheStoreUnpaid()
        {
            WithConnection(() =>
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
            WithConnection(() =>
            {
                var monitor = OpenMapWithCampaigns(
                    Campaign("map_sale", "sale", new { package = "not_in_store" }),
                    Campaign("map_ready", "deep_link", new { type = "gift_items", subtype = "coins", amount = 25 }));
                Assert.True(RunUntil(() => monitor.PopupActive));
                Assert.Equal("deep_link.html", ShownCrmPopup(monitor).url);

                long coins = GlobalState.User.purchasables.coins.quantity;
                ShownCrmPopup(monitor).Click("click");
                Assert.False(monitor.PopupActive);
                Player.Run(30);
                Assert.False(monitor.PopupActive);
                Assert.Equal(coins + 25, GlobalState.User.purchasables.coins.quantity);
            });
        }
    }
}
