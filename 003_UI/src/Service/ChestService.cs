/*
 * Looks up the list of chest rewards stored under a key.
 */
using System.Collections.Generic;

using Chests;

namespace Service
{
    public interface ChestService : SharedService
    {
        List<ChestReward> GetRewards(string key);
    }
}
