/*
 * Generates chest contents from JSON loot data. After global initialization it loads the loot
 * asset and then the table asset, filling the loot map, reward data, tables and the list of
 * collection reward ids; GetRewards needs both loads finished. For a table it rolls one item per
 * group through a two-stage weighted pick filtered by the player's max level. It drops empty or
 * unavailable rolls, and drops collection rewards when no sets are available. It falls back to a
 * coin reward if nothing remains, then wraps each item as a ChestReward.
 */
using System.Collections.Generic;
using UnityEngine;
using Service;
using Rewards;
using System.Linq;
using Newtonsoft.Json;
using Collectables.Model;
using gs.log;

namespace Chests
{
    public sealed class ChestDispenser : ChestService, SharedService
    {
        public const string LOOT_PATH = "LootData";
        private const string TABLES_PATH = "LootTables";
        private const string UNAVAILABLE_REWARD = "unavailable";
        /// <summary>
        /// Returned by RollLoot when no entry in a group is available, with quantity 1.
        /// </summary>
        private LootItemInfo unavailableReward = new LootItemInfo(UNAVAILABLE_REWARD, 1);

        private const string UNLIMITED_LIVES_GROUP_KEY = "UL";

        private const string NO_REWARD = "none";
        
        /// <summary>
        /// Static and seeded from Unix time, so all instances draw from one shared sequence.
        /// </summary>
        private static System.Random random = new System.Random((int)Util.DateTimeUtil.GetUnixTime());

        /// <summary>
        /// List of all the reward ids that are associated with collection items
        /// </summary>
        private static List<string> collectionLootKeys;

        /// <summary>
        /// Maps a loot group ID to all possible loot of that group.
        /// </summary>
        private Dictionary<string, List<LootItemInfo>> lootMap;

        /// <summary>
        /// Maps reward ids with the reward data.
        /// </summary>
        private Dictionary<string, RewardKeyData> rewardKeyMap;
        
        /// <summary>
        /// <para>A map of Table ID to groups of loot</para>
        /// <para>Use with groups to randomly generate the contents of a chest</para>
        /// </summary>
        private Dictionary<string, GroupData> tables;
        
        private gs.log.Logger logger;

        /// <summary>
        /// Built on the first fallback and reused, so later changes to maxDefaultCoins do not
        /// affect it.
        /// </summary>
        private LootItemInfo defaultReward;

        public ChestDispenser()
        {
            GlobalState.EventService.Persistent.AddEventHandler<GSInitializedEvent>(OnGSInitialized);
        }

        private gs.log.Logger Logger
        {
            get
            {
                logger = logger ?? GlobalState.GetLogger(GetType());
                return logger;
            }
        }

        public List<ChestReward> GetRewards(string key)
        {
            // Throws if the key is not in the loaded tables.
            GroupData data = this.tables[key];
            List<LootItemInfo> loot = new List<LootItemInfo>();

			bool setsAvailable = GlobalState.Collectables.SetsAvailable();

            foreach (KeyValuePair<string, List<GroupEntry>> pair in data.groups)
            {
                // The UL group is never rolled here.
                if (pair.Key.Equals(UNLIMITED_LIVES_GROUP_KEY))
                {
                    continue;
                }

                LootItemInfo randomLoot = RollLoot(pair.Value);
                // This lookup runs before the none and unavailable markers are filtered out, so
                // rewardKeyMap must hold entries for those keys too.
                bool isCollectionReward = collectionLootKeys.Contains(rewardKeyMap[randomLoot.Reward].id);

                bool hasLootSelected = randomLoot.Reward != NO_REWARD && randomLoot.Reward != UNAVAILABLE_REWARD;
				// Collection rewards are dropped unless sets are available; none rolls are dropped
				// silently, and unavailable rolls are dropped with a warning.
				bool canAddLoot = hasLootSelected && (!isCollectionReward || setsAvailable);
                if (canAddLoot) 
                {
                    loot.Add(randomLoot);
                }
                else if(randomLoot.Reward == UNAVAILABLE_REWARD)
                {
                    Logger.Warn("No valid loot was able to be rolled for group {0} of table {1}", pair.Key, key);
                }
            }

            if (loot.Count == 0)
            {
                Logger.Warn("No loot available for table {0} - reverting to default coin reward", key);

				defaultReward = defaultReward ?? new LootItemInfo("coins", Util.SingletonBehaviour<GlobalState>.Instance.Config.chestConfig.maxDefaultCoins);

                loot.Add (defaultReward);
            }

            return loot
                .Select((LootItemInfo item) => CreateReward(item))
                .ToList();
        }

        private ChestReward CreateReward(LootItemInfo item)
        {
            string id = rewardKeyMap[item.Reward].id;
            Reward rewarder = GlobalState.RewardService.Create(id);
            ChestReward result;
            // Uses an exact type comparison, so only a CollectionQualityReward itself gets the
            // collection wrapper.
            if (rewarder.GetType() == typeof(CollectionQualityReward))
            {
                result = new CollectionChestReward(rewarder, item.Quantity, id);
            }
            else
            {
                result = new ChestReward(rewarder, item.Quantity, id);
            }
            return result;
        }

        /// <summary>
        /// Takes a group of loot types and their weight and returns a single loot type weighted towards bigger loot.
        /// </summary>
        private LootItemInfo RollLoot(List<GroupEntry> entries)
        {
            LootItemInfo loot = unavailableReward;

            // Keeps only entries whose loot list has at least one item the player has unlocked, so
            // the second pick below always has a candidate.
            var availableEntries = entries.Where(e => lootMap[e.id].Any(IsRewardAvailable)).ToList();
            if (availableEntries.Count > 0)
            {
                // The first stage picks an entry by entry weight; the second picks an item within
                // that entry's loot list by item weight.
                GroupEntry entry = availableEntries[
                    GetWeightedIndex(availableEntries.Select(e => e.Weight).ToList())
                ];

                var group = lootMap[entry.id];
                var availableGroup = group.Where(IsRewardAvailable).ToList();
                loot = availableGroup[
                    GetWeightedIndex(availableGroup.Select(item => item.Weight).ToList())
                ];
            }

            return loot;
        }

        private bool IsRewardAvailable(LootItemInfo item)
        {
            // Example: an item with minimumLevel 20 becomes available once maxLevel reaches 20.
            return GlobalState.User.maxLevel >= rewardKeyMap[item.Reward].minimumLevel;
        }

        private int GetWeightedIndex(List<int> weights)
        {
            // Example: weights [3, 1, 6] sum to 10; r of 0 to 2 gives index 0, r of 3 gives 1, and
            // r of 4 to 9 gives 2. If the sum is zero, Next returns 0 and index 0 is returned.
            int sum = weights.Sum();
            int r = random.Next(0, sum);
            int processed = 0;
            int index = 0;
            for (int i = 0, len = weights.Count; i < len; i += 1)
            {
                processed += weights[i];
                if (r < processed)
                {
                    index = i;
                    break;
                }
            }

            return index;
        }

        private void OnGSInitialized()
        {
            
            GlobalState.EventService.RemoveEventHandler<GSInitializedEvent>(OnGSInitialized);

            // The table asset is loaded only after the loot asset is parsed, chaining the two
            // loads.
            GlobalState.AssetService.LoadAssetAsync<TextAsset>(LOOT_PATH, OnLootAssetLoaded);
        }

        private void OnLootAssetLoaded(TextAsset lootAsset)
        {
            LootData lootData = JsonConvert.DeserializeObject<LootData>(lootAsset.text);
            lootMap = lootData.loot;
            rewardKeyMap = lootData.rewardData;

            GlobalState.AssetService.LoadAssetAsync<TextAsset>(TABLES_PATH, OnTableAssetLoaded);
        }

        private void OnTableAssetLoaded(TextAsset tableAsset)
        {
            TableData tableData = JsonConvert.DeserializeObject<TableData>(tableAsset.text);
            tables = tableData.tables;
            // Collection reward ids are the lowercase names of every CollectableItemQuality value.
            collectionLootKeys = EnumExtensions
                .GetValues<CollectableItemQuality>()
                .Select(quality => quality.ToString().ToLower()).ToList();
        }
    }
}
