using System.Linq;
using Chests;
using Questing;
using Store;
using UnityEngine.StandIn;
using Velvovik.Storekit.native;
using Xunit;

namespace Game.Tests
{
    public sealed class EconomyTests
    {
        private static void StartGame()
        {
            TestEngine.Start();
            bool initialised = false;
            GlobalState.EventService.Persistent.AddEventHandler<GSInitializedEvent>(() => initialised = true);
            Assert.True(Player.RunUntil(() => initialised, 600));
            Player.Run(5);
        }

        private static long Coins
        {
            get { return GlobalState.User.purchasables.coins.quantity; }
            set { GlobalState.User.purchasables.coins.quantity = value; }
        }

        [Fact]
        public void BuyingFromTheStoreEndsUnpaid()
        {
            StartGame();
            Assert.True(GlobalState.Store.CheckSKU("coins_1"));
            long before = Coins;
            int failures = 0;
            GlobalState.EventService.Persistent.AddEventHandler<PurchaseFailureEvent>(() => failures++);
            GlobalState.Store.BuySKU("coins_1");
            Assert.True(Player.RunUntil(() => failures > 0, 600));
            Assert.Equal(before, Coins);
        }

        [Fact]
        public void PaidPurchaseAddsCoinsAndBundleOnce()
        {
            StartGame();
            NativeStorekit.Paid = true;
            try
            {
                long before = Coins;
                int successes = 0;
                GlobalState.EventService.Persistent.AddEventHandler<PurchaseSuccessEvent>(() => successes++);
                GlobalState.Store.BuySKU("coins_2");
                Assert.True(Player.RunUntil(() => successes > 0, 600));
                Player.Run(30);
                Assert.Equal(1, successes);
                Assert.Equal(before + 6000, Coins);
            }
            finally
            {
                NativeStorekit.Paid = false;
            }
        }

        [Fact]
        public void RerollAndMoreTimeCostCoins()
        {
            StartGame();
            Service.QuestService quests = GlobalState.QuestService;
            Coins = QuestManager.REROLL_COST + QuestManager.TIME_EXTENSION_COST;
            string old = quests.Quests[QuestRatingType.Bronze].ID;
            Assert.True(quests.CanRerollQuest(QuestRatingType.Bronze));
            quests.RerollQuest(QuestRatingType.Bronze);
            Assert.NotEqual(old, quests.Quests[QuestRatingType.Bronze].ID);
            Assert.Equal(QuestManager.TIME_EXTENSION_COST, Coins);
            long seconds = GlobalState.User.quests.secondsTilReset;
            quests.PurchaseMoreTime();
            Assert.Equal(0, Coins);
            Assert.True(GlobalState.User.quests.secondsTilReset > seconds);
            Assert.False(quests.CanRerollQuest(QuestRatingType.Bronze));
        }

        [Fact]
        public void FinishedSetIsClaimedOnce()
        {
            StartGame();
            var collectables = GlobalState.Collectables;
            foreach (var item in collectables.GetSetInfo("set_garden").Items.ToList())
            {
                collectables.Collect(item.ID, item.TargetQuantity);
            }
            long before = Coins;
            collectables.CollectSet("set_garden");
            collectables.CollectSet("set_garden");
            Assert.Equal(before + 500, Coins);
        }

        [Fact]
        public void DailyLoginGivesTheRewardOfTheDay()
        {
            StartGame();
            GlobalState.User.dailyLoginDay = 2;
            long before = Coins;
            GlobalState.DailyLoginService.ClaimCurrentDayRewards();
            Assert.Equal(before + 150, Coins);
            Assert.True(GlobalState.User.hasClaimedCurrentDailyLoginReward);
        }

        [Fact]
        public void ChestRollHonoursLevelBands()
        {
            StartGame();
            Player.Run(30);
            GlobalState.User.maxLevel = 1;
            for (int i = 0; i < 20; i++)
            {
                // The booster group needs level 10, so a level-1 player only gets coins.
                Assert.All(GlobalState.ChestService.GetRewards("chest_gold"), reward => Assert.Equal("coins", reward.ItemID));
            }
        }
    }
}
