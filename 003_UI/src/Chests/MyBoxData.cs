/*
 * Json.NET data shapes for loot definitions: named lists of weighted reward entries with quantity
 * ranges, reward key records with a minimum level, named group tables, and weighted group entries.
 * Reward quantities are rolled at random each time they are read.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Chests
{
    [Serializable]
    public sealed class LootData
    {
        [JsonProperty]
        public Dictionary<string, List<LootItemInfo>> loot;

        [JsonProperty]
        public Dictionary<string, RewardKeyData> rewardData;
    }

    [Serializable]
    public sealed class RewardKeyData
    {
        [JsonProperty]
        public string id;

        [JsonProperty]
        public int minimumLevel;
    }

    [Serializable]
    public sealed class LootItemInfo
    {
        /// <summary>
        /// The fields are private, but JsonProperty still lets Json.NET read and write them.
        /// </summary>
        [JsonProperty]
        private string reward;
        [JsonProperty]
        private int min;
        [JsonProperty]
        private int max;
        [JsonProperty]
        private int weight;

        /// <summary>
        /// One generator is shared by every instance and is seeded from the current Unix time.
        /// </summary>
        static System.Random random = new System.Random( (int)Util.DateTimeUtil.GetUnixTime() );

        /// <summary>
        /// Min and weight default to 1, so max 3 gives quantities from 1 to 3 with weight 1.
        /// </summary>
        public LootItemInfo(string reward, int max)
        {
            this.reward = reward;
            this.max = max;

            this.min = 1;
            this.weight = 1;
        }

        public string Reward
        {
            get
            {
                return reward;
            }
        }

        public int Quantity
        {
            get
            {
                // Next excludes its upper bound, hence max + 1. Each read rolls again, so store
                // the value if it must stay the same. Next throws if max is below min.
                return random.Next( min, max + 1 );
            }
        }

        public int Weight
        {
            get
            {
                return weight;
            }
        }
    }

    [Serializable]
    public sealed class TableData
    {
        [JsonProperty]
        public Dictionary<string, GroupData> tables;
    }

    [Serializable]
    public sealed class GroupEntry
    {
        [JsonProperty]
        public string id;
        [JsonProperty]
        public int weight;

        public int Weight
        {
            get
            {
                return weight;
            }
        }
    }
}
