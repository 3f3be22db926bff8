/*
 * Checks that the player's saved state survives a restart, that hearts refill over time, that
 * unlimited lives and the golden heart expire, and how the piggy bank picks its threshold. Each
 * test calls Start to build a fresh engine and user over the same data folder, so a second Start
 * reads back what the first one wrote. The tests move timestamps into the past by writing into
 * GS.Api.State through SavedHearts, so they never wait.
 */
using System;
using System.Collections.Generic;
using System.IO;
using gs;
using Service;
using UnityEngine;
using UnityEngine.StandIn;
using Util;
using Xunit;
using static GameConfig;

namespace Game.Tests
{
    /// <summary>
    /// The player's saved state (State.User) over the gs stand-in. The test registers the config
    /// and the user with GlobalState itself, as GlobalState does at start.
    /// </summary>
    public class StateTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own folder, and every
        /// restart within one test shares it.
        /// </summary>
        private string dataPath = Path.Combine(Path.GetTempPath(), "state-tests-" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// A (re)start: a fresh engine, the saved state read again, a new user built on it.
        /// </summary>
        private State.User Start()
        {
            Player.Reset();
            Player.PersistentDataPath = dataPath;
            Directory.CreateDirectory(dataPath);
            var global = new GameObject("GlobalState").AddComponent<GlobalState>();
            var config = new Config.ConfigRetriever();
            config.RegisterBaseConfig(Resources.Load<GameConfig>("GameConfig"));
            global.Services.SetInstance<ConfigService>(config);
            // Runs after the data path, folder and config are in place, and before the user that
            // reads the saved state is built.
            GS.Api.Initialize(null);
            var user = new State.User();
            global.Services.SetInstance<UserStateService>(user);
            return user;
        }

        private static IDictionary<string, object> SavedHearts()
        {
            // The casts expect GS.Api.State to hold nested dictionaries under "purchasables" and
            // then "hearts". Writing into them changes what hearts reports.
            return (IDictionary<string, object>)((IDictionary<string, object>)GS.Api.State["purchasables"])["hearts"];
        }

        [Fact]
        public void SavedStateSurvivesARestart()
        {
            var user = Start();
            user.maxLevel = 7;
            user.purchasables.coins.quantity = 1234;
            user.levels[3].stars = 2;
            user.settings.musicOn = false;

            var again = Start();
            Assert.Equal(7, again.maxLevel);
            Assert.Equal(1234, again.purchasables.coins.quantity);
            Assert.Equal(2, again.levels[3].stars);
            Assert.False(again.settings.musicOn);
        }

        [Fact]
        public void HeartsComeBackOverTimeAndStopAtTheMaximum()
        {
            var hearts = Start().purchasables.hearts;
            // A new user starts with 5 hearts, which the tests below treat as the maximum.
            Assert.Equal(5, hearts.quantity);
            hearts.quantity = 1;
            long now = DateTimeUtil.GetUnixTime();

            // The test assumes a heart every 1800 seconds: a refill started 2700 s ago gives one
            // heart back (1 to 2), 900 s into the next one, so that heart is due within 900 s.
            SavedHearts()["refillStartedAt"] = now - 1800 - 900;
            Assert.Equal(2, hearts.quantity);
            Assert.InRange(hearts.SecondsUntilNextHeart, 1, 900);

            // Ten intervals would give 11 hearts, but the quantity stops at 5 and no heart is
            // pending.
            SavedHearts()["refillStartedAt"] = now - 10 * 1800;
            Assert.Equal(5, hearts.quantity);
            Assert.Equal(0, hearts.SecondsUntilNextHeart);
        }

        [Fact]
        public void UnlimitedLivesAndGoldenHeartExpire()
        {
            var user = Start();
            var hearts = user.purchasables.hearts;
            long now = DateTimeUtil.GetUnixTime();

            hearts.ActivateUnlimitedLives(3600);
            Assert.True(hearts.UnlimitedLives);
            // While unlimited lives are on, losing a heart leaves the quantity at 5.
            hearts.quantity -= 1;
            Assert.Equal(5, hearts.quantity);
            SavedHearts()["unlimitedLivesEndsAt"] = now - 1;
            Assert.False(hearts.UnlimitedLives);

            bool ended = false;
            // ended becomes true only on an event with IsActive false, so the expiry check below
            // is expected to dispatch one.
            GlobalState.EventService.AddEventHandler<GoldenHeart.GoldenHeartActivateEvent>(e => ended = !e.IsActive);
            // One booster is given so that activation has one to spend, which leaves 0.
            user.purchasables.boosters.golden_heart = 1;
            hearts.ActivateGoldenHeart();
            Assert.True(hearts.GoldenHeartIsActive);
            Assert.Equal(0, hearts.GoldenHeartQuantity);
            SavedHearts()["goldenHeartEndsAt"] = now - 1;
            Assert.False(hearts.GoldenHeartIsActive);
            Assert.True(ended);
            // Once the golden heart has expired, a lost heart counts again: 5 to 4.
            hearts.quantity -= 1;
            Assert.Equal(4, hearts.quantity);
        }

        [Fact]
        public void BankPicksTheLastMatchingThresholdAndKeepsItForTheEvent()
        {
            var user = Start();
            GlobalState.Instance.Config.liveEvent.piggyBankConfig.bankThreshold = new[]
            {
                new PiggyBankThreshold { offerName = "low", minUserLevel = 1, maxUserLevel = 10 },
                new PiggyBankThreshold { offerName = "high", minUserLevel = 10, maxUserLevel = 100 },
            };
            // Level 20 falls only in the "high" range (10 to 100).
            user.maxLevel = 20;
            var piggy = new LiveEvents.Model.ScheduleData { eventID = "piggy", endDate = 100 };
            Assert.Equal("high", user.bank.GetBankThreshold(piggy).offerName);

            user.maxLevel = 5;
            // Level 5 would match "low", but the same event (same ID and endDate) keeps the
            // threshold it already picked.
            Assert.Equal("high", user.bank.GetBankThreshold(piggy).offerName);
            // A different endDate counts as a new event, so the threshold is picked again for
            // level 5.
            var next = new LiveEvents.Model.ScheduleData { eventID = "piggy", endDate = 200 };
            Assert.Equal("low", user.bank.GetBankThreshold(next).offerName);
            Assert.Equal(30, user.bank.GetCoins(3, false));
        }

        [Fact]
        public void BankWithNoMatchingThresholdForANewEventGivesNoneNotTheOldOne()
        {
            var user = Start();
            GlobalState.Instance.Config.liveEvent.piggyBankConfig.bankThreshold = new[]
            {
                new PiggyBankThreshold { offerName = "low", minUserLevel = 1, maxUserLevel = 10 },
            };
            user.maxLevel = 5;
            var piggy = new LiveEvents.Model.ScheduleData { eventID = "piggy", endDate = 100 };
            Assert.Equal("low", user.bank.GetBankThreshold(piggy).offerName);

            // Level 500 is in no range. For the new event the result is null and offerName is
            // emptied, rather than "low" being kept.
            user.maxLevel = 500;
            var next = new LiveEvents.Model.ScheduleData { eventID = "piggy", endDate = 200 };
            Assert.Null(user.bank.GetBankThreshold(next));
            Assert.Equal(string.Empty, user.bank.offerName);
        }
    }
}
