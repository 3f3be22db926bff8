/*
 * Checks loot table ids and returns the rewards at an index within one.
 */
using System.Collections.Generic;
using Rewards.Model;

namespace Service
{
    public interface LootTableService : SharedService
    {
        bool IsValid(string lootTableId);
        List<RewardInfo> GetRewards(string lootTableId, int index);
    }
}
