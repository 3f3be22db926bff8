/*
 * Holds every tunable setting of the game in one ScriptableObject asset. Each public field is one
 * nested serializable section class per feature area, with the development flag and
 * dlcPromptPlatform kept at the top level. Unity stores the sections, their arrays and their lists
 * in the asset, but it does not store the two dictionary fields. Most sections are plain data.
 * Only StoreConfig, LiveEventDataConfig, CheatConfig and AssetConfig have methods, and these only
 * read their own fields or build new collections from them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LiveEvents.Model;
using Rewards.Model;
using UnityEngine;

/// <summary>
/// Every tunable setting of the game. The base values ship as the GameConfig data file; the
/// ConfigService lays the remote config, level overlays and A/B groups over a copy of them.
/// Each section is a nested class, as the code names them (GameConfig.StoreConfig, ...).
/// </summary>
public class GameConfig : ScriptableObject
{
    public LevelConfig level;
    public PurchasableConfig purchasables;
    public BoosterConfig boosters;
    public BoosterHintsConfig boosterHintsConfig;
    public StoreConfig stores;
    public StoresV2Config storesV2;
    public LiveEventConfig liveEvent;
    public LiveEventDataConfig liveEventData;
    public QuestsConfig quests;
    public ActivityIndexConfig activityIndex;
    public AppRaterConfig appRater;
    public ABTestConfig abtest;
    public AdvertisementConfig advertisements;
    public SocialConfig social;
    public AdjustConfig adjust;
    public AdminGiftConfig adminGift;
    public CRMOffsetConfig crmOffsetConfig;
    public ScoringConfig scoring;
    public BubblesConfig bubbles;
    public BossConfig boss;
    public RopeConfig rope;
    public PowerUpConfig powerUp;
    public AimlineConfig aimline;
    public WoodstockConfig woodstock;
    public ChestConfig chestConfig;
    public LootTableConfig lootTableConfig;
    public DailyLoginConfig dailyLoginConfig;
    public DailyChallengeOfferConfig dailyChallengeOfferConfig;
    public GooglePlayAchievementsConfig googlePlayAchievements;
    public DebugOptionConfig debugOption;
    public CheatConfig cheatConfig;
    public PerformanceConfig performance;
    public AssetConfig asset;
    public bool development;
    public long dlcPromptPlatform;

    /// <summary>
    /// Filled from the remote config only (dictionaries are not serialized fields).
    /// </summary>
    public Dictionary<string, Dictionary<string, object>> levelOverlays;

    /// <summary>
    /// This is a Dictionary field like levelOverlays, so Unity does not save it in the asset. It
    /// stays null on a freshly loaded asset until code fills it.
    /// </summary>
    public Dictionary<string, string> abGroups;

    /// <summary>
    /// Each section class is marked Serializable so that Unity can store it inline inside the
    /// GameConfig asset. Without the attribute, the section field would not be saved or loaded.
    /// </summary>
    [Serializable]
    public class LevelConfig
    {
        public int maxLevel;
    }

    [Serializable]
    public class PurchasableConfig
    {
        public int newUserCoins;
        public int maxHearts;
        public int secondsPerHeart;
        public int heartBuyCost;
        public int goldenHeartDuration;
        public int movesBuyCost;
        public int boughtMovesAwarded;
        public int powerUpCost;
    }

    [Serializable]
    public class BoosterConfig
    {
        public int maxBoosters;
        public Color[] rainbowColors;
        public BoosterPurchaseInfo[] purchaseInfo;

        [Serializable]
        public class BoosterPurchaseInfo
        {
            public string boosterName;
            public int purchasePrice;
            public int purchaseAmount;
            /// <summary>
            /// The name starts with "is", but the field holds a Model.Boosters.BoosterUsage value,
            /// not a bool.
            /// </summary>
            public Model.Boosters.BoosterUsage isPreLevel;
        }
    }

    [Serializable]
    public class BoosterHintsConfig
    {
        public int lossThreshold;
        public int cooldown;
        public int minPopupActiveTime;
        public int maxPopupActiveTime;
        public List<string> disabledBoosters;
    }

    [Serializable]
    public class StoreConfig
    {
        /// <summary>
        /// Neither GetSkusDictionary nor GetStoreArray reads this flag. They always walk entries.
        /// </summary>
        public bool EnableV2;
        /// <summary>
        /// The order of the entries matters. It sets the order of GetStoreArray's result, and it
        /// decides which item GetSkusDictionary keeps when an SKU repeats.
        /// </summary>
        public StoreEntry[] entries;

        /// <summary>
        /// Every store item by SKU; the first entry naming an SKU wins.
        /// </summary>
        public Dictionary<string, StoreItem> GetSkusDictionary()
        {
            // A new dictionary is built on each call from GetStoreArray's flattened order. For
            // example, with entries A [x, y] and B [y, z], the result maps x, y and z, and y maps
            // to A's item. Each sku must be non-null, because a null key makes ContainsKey throw.
            var skus = new Dictionary<string, StoreItem>();
            foreach (StoreItem item in GetStoreArray())
            {
                if (!skus.ContainsKey(item.sku))
                {
                    skus.Add(item.sku, item);
                }
            }
            return skus;
        }

        public StoreItem[] GetStoreArray()
        {
            // Flattens the entries in array order and keeps each entry's own skus order,
            // duplicates included. The entries array and every entry's skus must be non-null,
            // because SelectMany throws ArgumentNullException otherwise. Each call returns a new
            // array, so changing the array leaves the config alone, but its StoreItem objects are
            // the config's own.
            return entries.SelectMany(entry => entry.skus).ToArray();
        }

        [Serializable]
        public class StoreEntry
        {
            public string storeName;
            public StoreItem[] skus;
            /// <summary>
            /// Added to the prefab names of this list's entries (empty for the plain ones).
            /// </summary>
            public string entryPostfix;
        }

        [Serializable]
        public class StoreItem
        {
            public string sku;
            public string bundleID;
            public string prefab;
            public string imageName;
            public string titleKey;
            public string costText;
            public int coins;
            public int multiplierCountBadge;
            public bool isMostPopular;
            public bool isBestDeal;
            public bool showYellowButton;
            public int discountPercentage;
            public bool notBundle;
            public BundledItem[] bundledItems;
            public BundleData[] data;
        }

        [Serializable]
        public class BundledItem
        {
            public string itemID;
            public int quantity;
        }

        [Serializable]
        public class BundleData
        {
            public long startDate;
            public long endDate;
            public int limit;
            public float lastSpendValue;
            public int minPurchaseDays;
            public int maxPurchaseDays;
        }
    }

    [Serializable]
    public class StoresV2Config
    {
        public string[] normalPayer;
        public string[] normalNonPayer;
        public string[] expandedPayer;
        public string[] expandedNonPayer;
    }

    [Serializable]
    public class PiggyBankThreshold
    {
        public string offerName;
        public string sku;
        public int startCoins;
        public int minCoins;
        public int maxCoins;
        public int minCoinBalance;
        public int maxCoinBalance;
        public int minUserLevel;
        public int maxUserLevel;
        public int minOffersShown;
        public int maxOffersShown;
        public int minOffersPurchases;
        public int maxOffersPurchases;
        public float minGrossRevenue;
        public float maxGrossRevenue;
        public int minDaysSinceLastPurchase;
        public int maxDaysSinceLastPurchase;
        /// <summary>
        /// These two fields start at -1 when a threshold object is constructed. Every other field
        /// in the class starts at the type's default of 0.
        /// </summary>
        public int daysSinceLastLogin = -1;
        public int daysSinceLastOffer = -1;
    }

    [Serializable]
    public class LiveEventConfig
    {
        public bool enabled;
        public List<ScheduleData> scheduledEvents;
        public PiggyBankConfig piggyBankConfig;
        public SideContentEventConfig sideContentEventConfig;

        [Serializable]
        public class PiggyBankConfig
        {
            public PiggyBankThreshold[] bankThreshold;
            public PiggyBankCoins[] normalLevelsCoins;
            public PiggyBankCoins[] hardLevelsCoins;

            [Serializable]
            public class PiggyBankCoins
            {
                public int stars;
                public int coins;
            }
        }

        [Serializable]
        public class SideContentEventConfig
        {
            public string[] levels;
        }
    }

    /// <summary>
    /// Live event definitions listed with their IDs.
    /// </summary>
    [Serializable]
    public class LiveEventDataConfig
    {
        /// <summary>
        /// Kept as a list of id/definition pairs because Unity cannot store a Dictionary.
        /// ToDictionary builds the lookup from this list on demand.
        /// </summary>
        public List<LiveEventEntry> events;

        public Dictionary<string, LiveEventDefinition> ToDictionary()
        {
            // Builds a new dictionary on each call and keys each definition by its entry's id.
            // Repeated ids are not skipped, unlike in GetSkusDictionary: LINQ's ToDictionary
            // throws ArgumentException on a repeated id and ArgumentNullException on a null id. A
            // null events list also throws.
            return events.ToDictionary(entry => entry.id, entry => entry.definition);
        }

        [Serializable]
        public class LiveEventEntry
        {
            public string id;
            public LiveEventDefinition definition;
        }
    }

    [Serializable]
    public class QuestsConfig
    {
        public int upgradeCost;
        public int lowHoursThreshold;
    }

    [Serializable]
    public class ActivityIndexConfig
    {
        public int daysForActivityIndex;
    }

    [Serializable]
    public class AppRaterConfig
    {
        public bool checkVersion;
        public int startLevel;
        public int deltaLevel;
        public int maxRetries;
        public float popupDelay;
        public float nextButtonDelay;
    }

    [Serializable]
    public class ABTestConfig
    {
        public bool pvpBindRewards;
    }

    [Serializable]
    public class AdvertisementConfig
    {
        /// <summary>
        /// The six placements share one definition shape, and each is configured on its own. The
        /// side-content variants are separate from the regular ones, so changing preLevel does not
        /// affect preLevelSideContent.
        /// </summary>
        public AdvertisementConfigDefinition preLevel;
        public AdvertisementConfigDefinition outOfMoves;
        public AdvertisementConfigDefinition outOfHearts;
        public AdvertisementConfigDefinition preLevelSideContent;
        public AdvertisementConfigDefinition outOfMovesSideContent;
        public AdvertisementConfigDefinition outOfHeartsSideContent;

        [Serializable]
        public class AdvertisementConfigDefinition
        {
            public bool active;
            public string PlacementName;
            public int minLevelUnlocked;
            public int maxLevelUnlocked;
            public float completionPercent;
            public float completionPercentMax;
            public float completionPercentRedBaron;
            public float completionPercentMaxRedBaron;
            public int minBirdsAmount;
            public float payerProbability;
            public float nonPayerProbability;
            public int timesMustLost;
            public int timesToShow;
            public int timesPerLevel;
            public List<Rewards.RewardData> rewards;
        }
    }

    [Serializable]
    public class SocialConfig
    {
        public int connectRewardCoins;
        public string[] userAnalyticsData;
    }

    [Serializable]
    public class AdjustConfig
    {
        public int signupLevel;
        public int singup2Level;
    }

    [Serializable]
    public class AdminGiftConfig
    {
        public string name;
        public Sprite profilePicture;
    }

    [Serializable]
    public class CRMOffsetConfig
    {
        public Vector2 mapBadgeOffset;
        public Vector2 popupOffset;
    }

    [Serializable]
    public class ScoringConfig
    {
        public int minClusterSize;
        public int numCheers;
        public float multiplierCalloutDelay;
        public float rollupDuration;
        public AnimationCurve rollup;
    }

    [Serializable]
    public class BubblesConfig
    {
        public float size;
        public int numPerRow;
    }

    [Serializable]
    public class BossConfig
    {
        public float flightSpeed;
    }

    [Serializable]
    public class RopeConfig
    {
        public float LinearDrag;
        public float SlackMultiplier;
        public float maxActiveTime;
        public float SettlingVelocityThreshold;
        public int SettlingGuaranteedFrames;
    }

    [Serializable]
    public class PowerUpConfig
    {
        public int minimumFillParticles;
        public int maximumFillParticles;
        public float fillBubbleRatio;
        public float timeBetweenParticles;
    }

    [Serializable]
    public class AimlineConfig
    {
        public float extended;
    }

    [Serializable]
    public class WoodstockConfig
    {
        public float majorLandingRadius;
        public float minorLandingRadius;
        public float landingSpread;
    }

    [Serializable]
    public class ChestConfig
    {
        public int maxDefaultCoins;
    }

    [Serializable]
    public class LootTableConfig
    {
        public List<LootTable> lootTables;
    }

    [Serializable]
    public class DailyLoginConfig
    {
        public bool enabled;
        public int unlockAtLevel;
        public string lootTableId;
        public bool notUseTimeValidation;
    }

    [Serializable]
    public class DailyChallengeOfferConfig
    {
        public int cooldownSpeedupPrice;
        public int extraMovesPrice;
    }

    [Serializable]
    public class GooglePlayAchievementsConfig
    {
        public AchievementEntry[] achievementEntries;

        [Serializable]
        public class AchievementEntry
        {
            public string id;
            public int unlockLevel;
        }
    }

    [Serializable]
    public class DebugOptionConfig
    {
        public bool traceDebugLogs;
        public bool vipDebugOn;
    }

    [Serializable]
    public class CheatConfig
    {
        public bool enabled;

        /// <summary>
        /// Returns the enabled field unchanged. No other condition is checked here, so whoever sets
        /// enabled alone decides the result.
        /// </summary>
        public bool Enable()
        {
            return enabled;
        }
    }

    [Serializable]
    public class PerformanceConfig
    {
        public bool dynamicFPS;
    }

    [Serializable]
    public class AssetConfig
    {
        public string contentDownloadURL;

        /// <summary>
        /// Returns the stored field as it is. The URL is not checked or assembled here.
        /// </summary>
        public string ContentDownloadURL()
        {
            return contentDownloadURL;
        }
    }
}
