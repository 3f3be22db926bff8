/*
 * Drives the game's economy through its live services: store purchases, paid or unpaid depending
 * on NativeStorekit.Paid; coin costs of quest rerolls, hearts, moves and boosters; set, chest and
 * daily-login rewards; the piggy-bank live event; and quest progress after a won level. Each test
 * starts the game through TestEngine. It then builds by hand the popup prefabs its flow needs,
 * using TestEngine.SetField to fill their serialized fields by name. After that it works the
 * popups with Affirmative or Close and advances frames with Player.Run or Player.RunUntil. Tests
 * that turn on paid purchases or change the culture put them back in finally blocks.
 */
using System;
using System.Linq;
using System.Reflection;
using Chests;
using Model;
using Questing;
using Reaction;
using Sequence;
using Store;
using UI.Popup;
using UnityEngine;
using UnityEngine.StandIn;
using Velvovik.Storekit.native;
using Xunit;

namespace Game.Tests
{
    public sealed class EconomyTests
    {
        /// <summary>
        /// Starts the game and blocks until the game services report themselves ready, failing the
        /// test if that takes more than 600 frames.
        /// </summary>
        private static void StartGame()
        {
            TestEngine.Start();
            bool initialised = false;
            // The handler is registered on the Persistent bus before any frame runs, so the
            // initialised event cannot fire unseen. Five more frames then pass before the test
            // reads GlobalState.
            GlobalState.EventService.Persistent.AddEventHandler<GSInitializedEvent>(() => initialised = true);
            Assert.True(Player.RunUntil(() => initialised, 600));
            Player.Run(5);
        }

        /// <summary>
        /// Popup prefabs (art) do not exist, so the test builds what one holds at the least: the
        /// popup's component, inactive until shown. A purchase shows the store's loading popup and
        /// a failure the generic popup.
        /// </summary>
        private static void GivePrefab<T>(PopupType type) where T : Popup
        {
            TestEngine.GivePopupPrefab<T>(type);
        }

        /// <summary>
        /// Opens the out-of-hearts popup as the game does when a level is entered with no hearts.
        /// Its prefab holds the popup's component only (the cost text is optional).
        /// </summary>
        private static Popup OpenOutOfHearts()
        {
            // The prefab is registered before GoToLevel asks for the popup. Setting hearts to 0 is
            // what makes entering level 1 open OutOfHearts.
            GivePrefab<OutOfHeartsPopup>(PopupType.OutOfHearts);
            GlobalState.User.purchasables.hearts.quantity = 0;
            EnterLevelHelper.GoToLevel(1, LevelType.Rescue);
            Popup popup = GlobalState.PopupService.CurrentPopup;
            Assert.IsType<OutOfHeartsPopup>(popup);
            return popup;
        }

        /// <summary>
        /// The out-of-moves popup's prefab (art) does not exist either: the test builds what it
        /// holds at the least, the popup's component with its cost text and its localized body.
        /// </summary>
        internal static void GiveOutOfMovesPrefab()
        {
            // The popup's fields are set by name through TestEngine.SetField. The body gets its
            // localization key before it is handed to the popup's bodyText.
            var prefab = new GameObject("OutOfMovesPopup");
            var popup = prefab.AddComponent<OutOfMovesPopup>();
            var body = new GameObject("Body").AddComponent<Localization.LocalizedText>();
            TestEngine.SetField(body, "localizationKey", "out_of_moves_body");
            TestEngine.SetField(popup, "costText", new GameObject("Cost").AddComponent<UnityEngine.UI.Text>());
            TestEngine.SetField(popup, "bodyText", body);
            TestEngine.GivePopupPrefab(PopupType.OutOfMoves, prefab);
        }

        /// <summary>
        /// The user's coin quantity, read and written directly so a test can set an exact balance
        /// and check what a purchase took.
        /// </summary>
        private static long Coins
        {
            get { return GlobalState.User.purchasables.coins.quantity; }
            set { GlobalState.User.purchasables.coins.quantity = value; }
        }

        [Fact]
        public void BuyingFromTheStoreEndsUnpaid()
        {
            StartGame();
            GivePrefab<LoadingPopup>(PopupType.GenericLoading);
            GivePrefab<Popup>(PopupType.Generic);
            // coins_1 must be a SKU the store knows, or the failure below would not come from the
            // purchase itself.
            Assert.True(GlobalState.Store.CheckSKU("coins_1"));
            long before = Coins;
            int failures = 0;
            GlobalState.EventService.Persistent.AddEventHandler<PurchaseFailureEvent>(() => failures++);
            GlobalState.Store.BuySKU("coins_1");
            Assert.True(Player.RunUntil(() => failures > 0, 600));
            // NativeStorekit.Paid is left false here, so the purchase ends in PurchaseFailureEvent
            // and the balance is exactly what it was.
            Assert.Equal(before, Coins);
        }

        [Fact]
        public void PaidPurchaseAddsCoinsAndBundleOnce()
        {
            StartGame();
            GivePrefab<LoadingPopup>(PopupType.GenericLoading);
            // Paid set to true makes the native purchase succeed. The finally block resets it and
            // the culture so later tests buy unpaid under the default culture.
            NativeStorekit.Paid = true;
            var culture = System.Globalization.CultureInfo.CurrentCulture;
            try
            {
                // A device set to German, where the dot groups thousands.
                System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
                long before = Coins;
                int successes = 0;
                GlobalState.EventService.Persistent.AddEventHandler<PurchaseSuccessEvent>(() => successes++);
                GlobalState.Store.BuySKU("coins_2");
                Assert.True(Player.RunUntil(() => successes > 0, 600));
                // Thirty more frames after the first success give any repeated grant time to
                // appear, yet successes must still be 1.
                Player.Run(30);
                Assert.Equal(1, successes);
                // Under de-DE the exact 6000 coins and the price 4.99 show that the store's
                // numbers are not read with the device culture's separators.
                Assert.Equal(before + 6000, Coins);
                // The bundle's hour of unlimited lives, given once.
                Assert.InRange(GlobalState.User.purchasables.hearts.UnlimitedLifeSecondsRemaining, 3500, 3600);
                // The $4.99 price is kept as 4.99.
                Assert.Equal(4.99f, GlobalState.User.lastSpendValue);
            }
            finally
            {
                System.Globalization.CultureInfo.CurrentCulture = culture;
                NativeStorekit.Paid = false;
            }
        }

        [Fact]
        public void RerollAndMoreTimeCostCoins()
        {
            StartGame();
            Service.QuestService quests = GlobalState.QuestService;
            // This balance buys exactly one reroll and one time extension. After the reroll,
            // TIME_EXTENSION_COST is left; after the extension, 0 is left.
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
            // With the balance at 0 and one reroll already bought, CanRerollQuest answers false.
            Assert.False(quests.CanRerollQuest(QuestRatingType.Bronze));
        }

        [Fact]
        public void FinishedSetIsClaimedOnce()
        {
            StartGame();
            var collectables = GlobalState.Collectables;
            // ToList copies the set's items before the loop, so collecting them cannot disturb the
            // enumeration.
            foreach (var item in collectables.GetSetInfo("set_garden").Items.ToList())
            {
                // Collecting each item up to its target quantity finishes the set.
                collectables.Collect(item.ID, item.TargetQuantity);
            }
            long before = Coins;
            // CollectSet is called twice, but the balance rises by 500 only once, so the second
            // claim pays nothing.
            collectables.CollectSet("set_garden");
            collectables.CollectSet("set_garden");
            Assert.Equal(before + 500, Coins);
        }

        [Fact]
        public void DailyLoginGivesTheRewardOfTheDay()
        {
            StartGame();
            // dailyLoginDay picks which day's reward ClaimCurrentDayRewards pays. Claiming also
            // sets hasClaimedCurrentDailyLoginReward.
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
            // Thirty frames pass before the chest table is rolled, and maxLevel is set afterwards
            // so nothing resets it before the rolls.
            Player.Run(30);
            GlobalState.User.maxLevel = 1;
            // Twenty rolls give a booster many chances to appear if the level band were ignored.
            // Every reward must still be coins.
            for (int i = 0; i < 20; i++)
            {
                // The booster group needs level 10, so a level-1 player only gets coins.
                Assert.All(GlobalState.ChestService.GetRewards("chest_gold"), reward => Assert.Equal("coins", reward.ItemID));
            }
        }

        [Fact]
        public void AnEmptyChestPaysTheDefaultCoins()
        {
            StartGame();
            Player.Run(30);
            // Below every reward's level (the coins' is 0), so each group of the table rolls nothing.
            GlobalState.User.maxLevel = -1;
            long before = Coins;
            // With nothing rolled, GetRewards still returns exactly one reward: coins, between 1
            // and chestConfig.maxDefaultCoins.
            ChestReward reward = Assert.Single(GlobalState.ChestService.GetRewards("chest_bronze"));
            // Collect pays the reward, so the balance rises by exactly its Quantity.
            reward.Collect();
            Assert.Equal("coins", reward.ItemID);
            Assert.InRange(reward.Quantity, 1, GlobalState.Instance.Config.chestConfig.maxDefaultCoins);
            Assert.Equal(before + reward.Quantity, Coins);
        }

        [Fact]
        public void HeartsRefillTakesCoinsAndGivesHearts()
        {
            StartGame();
            int cost = GlobalState.Instance.Config.purchasables.heartBuyCost;
            // Worked example: with heartBuyCost plus 10 coins, the refill leaves 10 coins and sets
            // hearts to maxHearts.
            Coins = cost + 10;
            OpenOutOfHearts().Affirmative();
            Assert.Equal(10, Coins);
            Assert.Equal(GlobalState.Instance.Config.purchasables.maxHearts, GlobalState.User.purchasables.hearts.quantity);
        }

        [Fact]
        public void UnlimitedLivesEnterALevelWithNoHearts()
        {
            StartGame();
            // The pre-level popup's art is not built here: a bare popup stands in for it.
            GivePrefab<Popup>(PopupType.PreLevel);
            // The OutOfHearts prefab is there too, so that popup could open if unlimited lives
            // were ignored. The current popup must be PreLevel instead.
            GivePrefab<OutOfHeartsPopup>(PopupType.OutOfHearts);
            State.Hearts hearts = GlobalState.User.purchasables.hearts;
            hearts.quantity = 0;
            // Zero hearts, but 3600 seconds of unlimited lives.
            hearts.ActivateUnlimitedLives(3600);
            EnterLevelHelper.GoToLevel(1, LevelType.Rescue);
            Player.Run(2);
            Assert.Equal(PopupType.PreLevel, GlobalState.PopupService.CurrentPopup.Config.Type);
        }

        [Fact]
        public void ALevelsFirstShotTakesAHeartThatAWinGivesBack()
        {
            // The level is played twice, once without and once with unlimited lives, and
            // TestEngine.EnterLevel starts each round afresh.
            foreach (bool unlimited in new[] { false, true })
            {
                TestEngine.EnterLevel();
                State.Hearts hearts = GlobalState.User.purchasables.hearts;
                if (unlimited)
                {
                    hearts.ActivateUnlimitedLives(3600);
                }
                long start = hearts.quantity;
                LevelCompleteEvent result = null;
                GlobalState.EventService.AddEventHandler<LevelCompleteEvent>(gameEvent => result = gameEvent);
                long afterFirstShot = -1;
                // Only the first ShotsRemainingEvent records a value. afterFirstShot stays -1
                // until then and keeps that first value afterwards, giving the heart count just
                // after the first shot.
                GlobalState.EventService.AddEventHandler<ShotsRemainingEvent>(() => afterFirstShot = afterFirstShot < 0 ? hearts.quantity : afterFirstShot);

                // AutoPlayer on the Level's object plays the level to its end. Up to 5000 frames
                // are allowed for LevelCompleteEvent.
                UnityEngine.Object.FindObjectOfType<Level>().gameObject.AddComponent<AutoPlayer>();
                Assert.True(Player.RunUntil(() => result != null, 5000));

                // Without unlimited lives the first shot takes one heart, and with them hearts
                // stay at start. In both cases the win leaves hearts at start.
                Assert.Equal(unlimited ? start : start - 1, afterFirstShot);
                Assert.True(result.Won);
                Assert.Equal(start, hearts.quantity);
            }
        }

        [Fact]
        public void GoldenHeartButtonUsesAnOwnedGoldenHeart()
        {
            StartGame();
            // The HUD's golden heart button with its animator; the info popup's prefab.
            var holder = new GameObject("GoldenHeartButton", typeof(Animator));
            // The holder stays inactive while the component is added and its attachedAnimator is
            // set, so the button first runs as an active component with its animator already in
            // place.
            holder.SetActive(false);
            var button = holder.AddComponent<GoldenHeart.UI.GoldenHeartButton>();
            TestEngine.SetField(button, "attachedAnimator", holder.GetComponent<Animator>());
            holder.SetActive(true);
            GivePrefab<Popup>(PopupType.GoldenHeartInfo);
            State.Hearts hearts = GlobalState.User.purchasables.hearts;

            // None owned: the press explains the golden heart.
            button.ActivateOrBuy();
            Player.Run(2);
            Assert.Equal(PopupType.GoldenHeartInfo, GlobalState.PopupService.CurrentPopup.Config.Type);
            Assert.False(hearts.GoldenHeartIsActive);

            // With one golden heart owned, the press activates it. The count drops to 0 and the
            // animator's isActivated bool is set.
            GlobalState.User.purchasables.boosters.golden_heart = 1;
            button.ActivateOrBuy();
            Assert.True(hearts.GoldenHeartIsActive);
            Assert.Equal(0, hearts.GoldenHeartQuantity);
            Assert.True(holder.GetComponent<Animator>().GetBool("isActivated"));
        }

        [Fact]
        public void TooFewCoinsForHeartsOpensTheStore()
        {
            StartGame();
            // A balance one below heartBuyCost is the edge case: the refusal leaves both coins and
            // hearts untouched.
            Coins = GlobalState.Instance.Config.purchasables.heartBuyCost - 1;
            OpenOutOfHearts().Affirmative();
            Assert.Equal(GlobalState.Instance.Config.purchasables.heartBuyCost - 1, Coins);
            Assert.Equal(0, GlobalState.User.purchasables.hearts.quantity);
            // The store is looked for in PopupService.Queue. This test registers no DefaultStore
            // prefab and runs no frames after Affirmative.
            Assert.Equal(PopupType.DefaultStore, GlobalState.PopupService.Queue.First().Type);
        }

        /// <summary>
        /// The booster purchase popup's prefab holds its texts and header image; the booster's
        /// definition asset holds its name. Returns the popup's config for the fireworks booster.
        /// </summary>
        private static BoosterPopupConfig GiveBoosterPrefab()
        {
            var prefab = new GameObject("PurchaseBoosterPopup");
            var popup = prefab.AddComponent<PurchaseBoosterPopup>();
            TestEngine.SetField(popup, "titleText", new GameObject("Title").AddComponent<Localization.LocalizedText>());
            TestEngine.SetField(popup, "descriptionText", new GameObject("Description").AddComponent<Localization.LocalizedText>());
            TestEngine.SetField(popup, "buyCostText", new GameObject("Cost").AddComponent<UnityEngine.UI.Text>());
            TestEngine.SetField(popup, "topImage", new GameObject("Top").AddComponent<UnityEngine.UI.Image>());
            TestEngine.GivePopupPrefab(PopupType.PurchaseBooster, prefab);
            // Only boosterName is set on the definition. The tests read and write the user's
            // boosters under the same key, fireworks.
            var booster = ScriptableObject.CreateInstance<Model.Boosters.BoosterDefinition>();
            TestEngine.SetField(booster, "boosterName", "fireworks");
            // The config carries the definition and the popup type, and is enqueued as it stands
            // by the tests below.
            return new BoosterPopupConfig { Type = PopupType.PurchaseBooster, booster = booster, levelID = -1 };
        }

        [Fact]
        public void BoosterPurchaseTakesCoinsAndGivesBoosters()
        {
            StartGame();
            BoosterPopupConfig config = GiveBoosterPrefab();
            GlobalState.User.purchasables.boosters["fireworks"] = 0;
            // Worked example: 300 coins buy one purchase. The balance drops to 0 and fireworks
            // goes from 0 to 3.
            Coins = 300;
            GlobalState.PopupService.Enqueue(config);
            Player.Run(2);
            GlobalState.PopupService.CurrentPopup.Affirmative();

            Assert.Equal(0, Coins);
            Assert.Equal(3, GlobalState.User.purchasables.boosters["fireworks"]);
        }

        [Fact]
        public void TooFewCoinsForABoosterOpensTheStoreAndTheOfferComesBack()
        {
            StartGame();
            BoosterPopupConfig config = GiveBoosterPrefab();
            GivePrefab<Popup>(PopupType.DefaultStore);
            GlobalState.User.purchasables.boosters["fireworks"] = 0;
            // 299 coins is one short, so Affirmative sends the player to the store. Coins and
            // boosters stay as they were.
            Coins = 299;
            GlobalState.PopupService.Enqueue(config);
            Player.Run(2);
            GlobalState.PopupService.CurrentPopup.Affirmative();
            Player.Run(2);
            Assert.Equal(299, Coins);
            Assert.Equal(0, GlobalState.User.purchasables.boosters["fireworks"]);
            Popup store = GlobalState.PopupService.CurrentPopup;
            Assert.Equal(PopupType.DefaultStore, store.Config.Type);

            // Coins bought in the store; the offer, shown again with the same config, now buys.
            Coins = 300;
            // Closing the store brings the same PurchaseBoosterPopup back, and with 300 coins it
            // now buys.
            store.Close();
            Player.Run(2);
            Assert.IsType<PurchaseBoosterPopup>(GlobalState.PopupService.CurrentPopup);
            GlobalState.PopupService.CurrentPopup.Affirmative();
            Assert.Equal(0, Coins);
            Assert.Equal(3, GlobalState.User.purchasables.boosters["fireworks"]);
        }

        /// <summary>
        /// The two shots that win level 1.
        /// </summary>
        private static void WinLevelOne(Level level)
        {
            // Each tuple is a bubble type and two numbers for BubbleData.GetWorldPosition. Each
            // shot is sent as fired, placed, checked for matches and settled, and then 10 frames
            // run.
            foreach (var shot in new[] { Tuple.Create(BubbleType.Yellow, 9, 3), Tuple.Create(BubbleType.Blue, 7, 4) })
            {
                GlobalState.EventService.Dispatch(new BubbleFiredEvent(null));
                level.Loader.PlaceShot(shot.Item1, BubbleData.GetWorldPosition(shot.Item2, shot.Item3)).CheckForMatches();
                GlobalState.EventService.Dispatch(new BubbleSettledEvent());
                Player.Run(10);
            }
        }

        /// <summary>
        /// Starts the game with a piggy-bank live event scheduled on the server, and goes to the
        /// map, where the tracker builds it.
        /// </summary>
        private static LiveEvents.LiveEvent StartWithPiggyBank()
        {
            TestEngine.Start();
            // Times are Unix seconds: the event opened a minute ago and ends in an hour, so it is
            // running when the map builds it.
            long now = Util.DateTimeUtil.GetUnixTime();
            // The server's live-event section, which takes the built-in one's place.
            var schedule = new
            {
                eventID = "piggy_bank",
                startDate = now - 60,
                endDate = now + 3600,
                minimumLevel = 0,
                maximumLevel = 10000,
                thresholds = new[] { new { amount = 5000, rewards = new object[0] } }
            };
            // The bank offer: piggybank_1 with minCoins 1000 and maxCoins 5000. The day fields are
            // passed as given.
            var threshold = new
            {
                offerName = "default",
                sku = "piggybank_1",
                minCoins = 1000,
                maxCoins = 5000,
                daysSinceLastLogin = -1,
                daysSinceLastOffer = -1
            };
            var definition = new
            {
                type = (int)QuestType.Bank,
                restrictions = new string[0],
                translations = new { },
                headers = new { }
            };
            // The anonymous objects serialize to the seed's JSON, and their property names are the
            // config keys the game reads.
            var seed = new
            {
                config = new
                {
                    liveEvent = new
                    {
                        enabled = true,
                        scheduledEvents = new[] { schedule },
                        piggyBankConfig = new
                        {
                            bankThreshold = new[] { threshold },
                            normalLevelsCoins = new[] { new { stars = 3, coins = 30 } }
                        }
                    },
                    liveEventData = new { events = new[] { new { id = "piggy_bank", definition } } }
                }
            };
            string path = System.IO.Path.Combine(Player.PersistentDataPath, "gs-server.json");
            // The seed is written after TestEngine.Start and before the wait for
            // GSInitializedEvent.
            System.IO.File.WriteAllText(path, Newtonsoft.Json.JsonConvert.SerializeObject(seed));
            bool initialised = false;
            GlobalState.EventService.Persistent.AddEventHandler<GSInitializedEvent>(() => initialised = true);
            Assert.True(Player.RunUntil(() => initialised, 600));
            // GetEventByType is asked only after the map has had five frames, since the tracker
            // builds the event there.
            GlobalState.SceneService.TransitionToScene(StringConstants.Scenes.MAP_NAME);
            Player.Run(5);
            return GlobalState.LiveEventService.GetEventByType(QuestType.Bank);
        }

        [Fact]
        public void WonLevelPutsCoinsInThePiggyBank()
        {
            LiveEvents.LiveEvent bank = StartWithPiggyBank();
            Assert.NotNull(bank);
            int before = bank.Progress;
            WinLevelOne(TestEngine.BuildLevelScene());
            // A won level pays the three-star rate of a normal level.
            Assert.Equal(before + 30, bank.Progress);
        }

        /// <summary>
        /// The piggy-bank popup's prefab (art) does not exist: the test builds what it holds at
        /// the least, its texts, buttons, timer, the piggy with its animator and the coins-bought
        /// panel with its texts.
        /// </summary>
        private static void GivePiggyBankPrefab()
        {
            // Each serialized field is filled by name with a bare object of the type it holds. The
            // piggy sits under the prefab with an Animator child, and so does the
            // CoinsPurchasedPopup.
            var prefab = new GameObject("PiggyBankEventPopup");
            var popup = prefab.AddComponent<PiggyBank.UI.PiggyBankEventPopup>();
            foreach (string text in new[] { "coinsText", "coinsTextRenderer" })
            {
                TestEngine.SetField(popup, text, new GameObject(text).AddComponent<UnityEngine.UI.Text>());
            }
            foreach (string text in new[] { "priceText", "mainText" })
            {
                TestEngine.SetField(popup, text, new GameObject(text).AddComponent<Localization.LocalizedText>());
            }
            foreach (string part in new[] { "buyButton", "disabledbuyButton", "progressBarAnchor" })
            {
                TestEngine.SetField(popup, part, new GameObject(part));
            }
            var timer = new GameObject("Timer").AddComponent<LiveEvents.UI.LiveEventUITimer>();
            timer.timerText = timer.gameObject.AddComponent<UnityEngine.UI.Text>();
            TestEngine.SetField(popup, "timer", timer);
            var piggy = new GameObject("Piggy");
            piggy.transform.SetParent(prefab.transform, false);
            new GameObject("Animator", typeof(Animator)).transform.SetParent(piggy.transform, false);
            TestEngine.SetField(popup, "piggyContainer", piggy);
            var bought = new GameObject("CoinsPurchased");
            bought.transform.SetParent(prefab.transform, false);
            var coinsPopup = bought.AddComponent<CoinsPurchasedPopup>();
            foreach (string text in new[] { "bodyLabelField", "bannerText" })
            {
                var label = new GameObject(text).AddComponent<Localization.LocalizedText>();
                // Each label's key is built from its field name, for example
                // popup_coins_purchased_bannerText.
                TestEngine.SetField(label, "localizationKey", "popup_coins_purchased_" + text);
                TestEngine.SetField(coinsPopup, text, label);
            }
            foreach (string part in new[] { "UnlimitedLivesCutout", "purchaseItemContent" })
            {
                TestEngine.SetField(coinsPopup, part, new GameObject(part));
            }
            TestEngine.SetField(popup, "coinsPopup", coinsPopup);
            TestEngine.GivePopupPrefab(PopupType.PiggyBankEventPopup, prefab);
        }

        /// <summary>
        /// Opens the bank event's popup with 1000 coins saved.
        /// </summary>
        private static PiggyBank.UI.PiggyBankEventPopup OpenFullPiggyBank(LiveEvents.LiveEvent bank)
        {
            // Progress is set straight to 1000, the seed threshold's minCoins.
            bank.Progress = 1000;
            // eventKey ties the popup to this bank through its TaskID.
            GlobalState.PopupService.Enqueue(new LiveEvents.UI.LiveEventPopupConfig { Type = PopupType.PiggyBankEventPopup, eventKey = bank.TaskID });
            Player.Run(2);
            return Assert.IsType<PiggyBank.UI.PiggyBankEventPopup>(GlobalState.PopupService.CurrentPopup);
        }

        [Fact]
        public void BreakingThePiggyBankEndsUnpaid()
        {
            LiveEvents.LiveEvent bank = StartWithPiggyBank();
            GivePiggyBankPrefab();
            GivePrefab<LoadingPopup>(PopupType.GenericLoading);
            GivePrefab<Popup>(PopupType.Generic);
            var popup = OpenFullPiggyBank(bank);
            long before = Coins;
            int failures = 0;
            GlobalState.EventService.Persistent.AddEventHandler<PurchaseFailureEvent>(() => failures++);

            popup.OnBuy();
            Assert.True(Player.RunUntil(() => failures > 0, 600));
            Player.Run(5);
            // Unpaid, nothing moves: the coins, the saved 1000 and the event's completion all stay
            // as they were.
            Assert.Equal(before, Coins);
            Assert.Equal(1000, bank.Progress);
            Assert.False(GlobalState.User.events.IsComplete(bank.ScheduleData));
        }

        [Fact]
        public void BreakingThePiggyBankPaidGivesItsCoinsOnce()
        {
            LiveEvents.LiveEvent bank = StartWithPiggyBank();
            GivePiggyBankPrefab();
            GivePrefab<LoadingPopup>(PopupType.GenericLoading);
            var popup = OpenFullPiggyBank(bank);
            long before = Coins;
            int successes = 0;
            GlobalState.EventService.Persistent.AddEventHandler<PurchaseSuccessEvent>(() => successes++);
            NativeStorekit.Paid = true;
            try
            {
                popup.OnBuy();
                Assert.True(Player.RunUntil(() => successes > 0, 600));
                // Thirty frames after the first success leave time for any repeat, and successes
                // must still be 1.
                Player.Run(30);
            }
            finally
            {
                NativeStorekit.Paid = false;
            }
            Assert.Equal(1, successes);
            // The paid break adds the saved 1000 coins once and marks the event complete for its
            // schedule.
            Assert.Equal(before + 1000, Coins);
            Assert.True(GlobalState.User.events.IsComplete(bank.ScheduleData));
        }

        [Fact]
        public void WonLevelMovesQuestProgressAndTheChestGivesItsLoot()
        {
            StartGame();
            // The quest tutorial's quests: the bronze one is winning a level.
            GlobalState.QuestService.ForceTutorialQuests();
            // Single fails unless exactly one tutorial quest has the Win type.
            Quest bronze = GlobalState.QuestService.Quests.Values.Single(quest => quest.Type == QuestType.Win);

            // What the Level scene holds; then the two shots that win level 1.
            var level = TestEngine.BuildLevelScene();
            TestEngine.GiveLoadingScreen();
            WinLevelOne(level);
            // The player leaves the win popup for the map.
            Assert.True(Player.RunUntil(() => GlobalState.PopupService.CurrentPopup is UI.Popup.Popup shown && shown.Config.Type == PopupType.WinLevel, 300));
            GlobalState.PopupService.CurrentPopup.Affirmative();

            // The win counts once the map has loaded.
            Assert.True(Player.RunUntil(() => bronze.Progress == 1, 600));
            Assert.True(bronze.Complete);
            long before = Coins;
            // Collect returns the loot and pays its coins into the balance. A second Collect
            // returns nothing, so the loot is given once.
            var loot = bronze.Collect();
            Assert.NotEmpty(loot);
            long coins = loot.Where(reward => reward.ItemID == "coins").Sum(reward => (long)reward.Quantity);
            Assert.Equal(before + coins, Coins);
            Assert.Empty(bronze.Collect());
        }

        [Fact]
        public void AResetTutorialQuestThatWasCompleteSendsNoQuestCompleteTutorialWhenTheAvatarArrivesAgain()
        {
            StartGame();
            GlobalState.QuestService.ForceTutorialQuests();
            Quest bronze = GlobalState.QuestService.Quests.Values.Single(quest => quest.Type == QuestType.Win);
            int completes = 0;
            // Only TutorialProgressEvents with the QuestComplete trigger and this quest's ID are
            // counted.
            GlobalState.EventService.Persistent.AddEventHandler<FTUE.TutorialProgressEvent>(e => completes += e.trigger == FTUE.TutorialTrigger.QuestComplete && e.identifier == bronze.ID ? 1 : 0);
            int arrivals = 0;
            GlobalState.EventService.Persistent.AddEventHandler<AvatarDoneMovingEvent>(() => arrivals++);

            // Level 1 won and its win popup left: on the map the avatar walks on and the quest is complete.
            TestEngine.BuildMapOnLoad();
            var level = TestEngine.BuildLevelScene();
            TestEngine.GiveLoadingScreen();
            WinLevelOne(level);
            Assert.True(Player.RunUntil(() => GlobalState.PopupService.CurrentPopup is UI.Popup.Popup shown && shown.Config.Type == PopupType.WinLevel, 300));
            GlobalState.PopupService.CurrentPopup.Affirmative();
            Assert.True(Player.RunUntil(() => arrivals == 1, 600));
            Assert.True(bronze.Complete);
            Assert.Equal(1, completes);

            // New quests; then a level left for the map again, where the avatar arrives again.
            GlobalState.QuestService.ForceReset();
            GlobalState.SceneService.TransitionToScene(StringConstants.Scenes.LEVEL);
            Assert.True(Player.RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == StringConstants.Scenes.LEVEL_NAME, 600));
            GlobalState.SceneService.TransitionToScene(StringConstants.Scenes.MAP);
            Assert.True(Player.RunUntil(() => arrivals == 2, 600));
            // completes stays at 1 after the second arrival: the reset quest that was complete
            // sends no second QuestComplete.
            Assert.Equal(1, completes);
        }

        [Fact]
        public void TutorialQuestsAreTheSameWhateverQuestsRanBefore()
        {
            StartGame();
            Service.QuestService quests = GlobalState.QuestService;
            // Over five rounds, each ForceReset gives new random quests. ForceTutorialQuests must
            // still set the same three IDs in bronze, silver and gold order.
            for (int i = 0; i < 5; i++)
            {
                // New random quests, as a quest reset gives them.
                quests.ForceReset();
                quests.ForceTutorialQuests();
                Assert.Equal(new[] { "win_levels", "pop_bubbles", "match_blue" },
                    new[] { QuestRatingType.Bronze, QuestRatingType.Silver, QuestRatingType.Gold }.Select(rating => quests.Quests[rating].ID));
            }
        }

        [Fact]
        public void OutOfMovesBuysMovesWithCoins()
        {
            TestEngine.EnterLevel();
            GiveOutOfMovesPrefab();
            GameConfig.PurchasableConfig config = GlobalState.Instance.Config.purchasables;
            Coins = config.movesBuyCost + 10;
            // Remaining bubbles at 0 followed by a ReactionsFinishedEvent brings up the
            // out-of-moves offer.
            Level.levelState.remainingBubbles = 0;
            GlobalState.EventService.Dispatch(new Event.ReactionsFinishedEvent());
            Player.Run(2);
            Popup popup = GlobalState.PopupService.CurrentPopup;
            Assert.IsType<OutOfMovesPopup>(popup);

            popup.Affirmative();
            Player.Run(2);
            // Worked example: with movesBuyCost plus 10 coins, the purchase leaves 10 coins.
            // Remaining bubbles become boughtMovesAwarded, and no loss is recorded.
            Assert.Equal(10, Coins);
            Assert.Equal(config.boughtMovesAwarded, Level.levelState.remainingBubbles);
            Assert.Equal(0, GlobalState.User.levels[1].timesLost);
        }

        [Fact]
        public void TooFewCoinsForMovesOpensTheStoreWithoutLosingTheLevel()
        {
            TestEngine.EnterLevel();
            GiveOutOfMovesPrefab();
            GivePrefab<Popup>(PopupType.DefaultStore);
            // One coin short of movesBuyCost: the store opens, and timesLost stays 0 until the
            // offer is turned down.
            Coins = GlobalState.Instance.Config.purchasables.movesBuyCost - 1;
            Level.levelState.remainingBubbles = 0;
            GlobalState.EventService.Dispatch(new Event.ReactionsFinishedEvent());
            Player.Run(2);
            GlobalState.PopupService.CurrentPopup.Affirmative();
            Player.Run(2);
            Assert.Equal(GlobalState.Instance.Config.purchasables.movesBuyCost - 1, Coins);
            Assert.Equal(0, Level.levelState.remainingBubbles);
            Popup store = GlobalState.PopupService.CurrentPopup;
            Assert.Equal(PopupType.DefaultStore, store.Config.Type);
            Assert.Equal(0, GlobalState.User.levels[1].timesLost);

            // Back from the store the offer stands again; turning it down loses the level.
            store.Close();
            Player.Run(2);
            Popup offer = GlobalState.PopupService.CurrentPopup;
            Assert.IsType<OutOfMovesPopup>(offer);
            offer.Close();
            Player.Run(2);
            Assert.Equal(1, GlobalState.User.levels[1].timesLost);
        }

        [Fact]
        public void StoreListsTheSkusOfTheConfig()
        {
            StartGame();
            // The store's prefab (art) does not exist: the test builds what it holds at the least,
            // the popup's component, its scrolling content and its entry prefab with the entry's
            // texts, labels and buttons.
            var prefab = new GameObject("StorePopup");
            var popup = prefab.AddComponent<StorePopup>();
            var content = new GameObject("Content");
            content.transform.SetParent(prefab.transform, false);
            var entryPrefab = new GameObject("StoreItem");
            var entry = entryPrefab.AddComponent<StoreItemEntry>();
            // child parents a part under the entry prefab, so the part belongs to the entry's
            // hierarchy.
            Func<GameObject, GameObject> child = part =>
            {
                part.transform.SetParent(entryPrefab.transform, false);
                return part;
            };
            foreach (string text in new[] { "coinText", "greenButtonText", "yellowButtonText" })
            {
                TestEngine.SetField(entry, text, child(new GameObject(text)).AddComponent<UnityEngine.UI.Text>());
            }
            foreach (string label in new[] { "popularLabel", "bestDealLabel", "goldenHeartDisplay" })
            {
                TestEngine.SetField(entry, label, child(new GameObject(label)));
            }
            foreach (string button in new[] { "greenButton", "yellowButton" })
            {
                TestEngine.SetField(entry, button, child(new GameObject(button, typeof(UnityEngine.UI.Button))));
            }
            var lives = child(new GameObject("Lives")).AddComponent<UnlimitedLivesStoreEntryDisplay>();
            var count = new GameObject("Count");
            count.transform.SetParent(lives.transform, false);
            TestEngine.SetField(lives, "countText", count.AddComponent<UnityEngine.UI.Text>());
            TestEngine.SetField(entry, "unlimitedLivesDisplay", lives.gameObject);
            TestEngine.SetField(popup, "scrollingContent", content.transform);
            TestEngine.SetField(popup, "storeEntryPrefab", entryPrefab);
            // The popup's scrolling content and entry prefab are set by name before the prefab is
            // registered for DefaultStore.
            TestEngine.GivePopupPrefab(PopupType.DefaultStore, prefab);

            GlobalState.PopupService.Enqueue(new PopupConfig { Type = PopupType.DefaultStore });
            Player.Run(2);
            var store = Assert.IsType<StorePopup>(GlobalState.PopupService.CurrentPopup);
            // coinText is private, so it is read by reflection from every entry, inactive ones
            // included, and trimmed before the comparison.
            var listed = store.GetComponentsInChildren<StoreItemEntry>(true)
                    .Select(item => item.GetType().GetField("coinText", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(item))
                    .Cast<UnityEngine.UI.Text>()
                    .Select(text => text.text.Trim())
                    .ToArray();
            var skus = GlobalState.Instance.Config.stores.entries[0].skus;
            Assert.Equal(new[] { "coins_1", "coins_2" }, skus.Select(item => item.sku).ToArray());
            // The listed coin texts must match the config's coin amounts, in the same order.
            Assert.Equal(skus.Select(item => item.coins.ToString()).ToArray(), listed);
        }

        [Fact]
        public void DailyLoginMovesToTheNextDayOnlyOnTheNextDay()
        {
            StartGame();
            var user = GlobalState.User;
            user.maxLevel = GlobalState.Instance.Config.dailyLoginConfig.unlockAtLevel;
            // The date is UTC minus eight hours, cut to the day, and lastLoginDate holds that
            // date's Ticks.
            DateTime pacific = DateTime.UtcNow.AddHours(-8.0).Date;
            user.dailyLoginDay = 2;
            user.lastLoginDate = pacific.Ticks;
            user.hasClaimedCurrentDailyLoginReward = true;

            int loaded = 0;
            // loaded counts finished scene loads, so each wait below waits for its own map load.
            GlobalState.SceneService.OnFinishedLoading += () => loaded++;
            GlobalState.SceneService.TransitionToScene(StringConstants.Scenes.MAP_NAME, true);
            Assert.True(Player.RunUntil(() => loaded == 1, 600));
            Player.Run(5);
            // A second login on the same day leaves day 2 and its claimed flag unchanged.
            Assert.Equal(2, user.dailyLoginDay);
            Assert.True(user.hasClaimedCurrentDailyLoginReward);

            // The last login was yesterday.
            user.lastLoginDate = pacific.AddDays(-1).Ticks;
            GlobalState.SceneService.TransitionToScene(StringConstants.Scenes.MAP_NAME, true);
            Assert.True(Player.RunUntil(() => loaded == 2, 600));
            Player.Run(5);
            // A login dated the day before moves the player to day 3 and clears the claimed flag.
            Assert.Equal(3, user.dailyLoginDay);
            Assert.False(user.hasClaimedCurrentDailyLoginReward);
        }
    }
}
