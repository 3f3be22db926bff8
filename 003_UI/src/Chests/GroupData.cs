using Collectables.Model;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Chests
{
    /// <summary>
    /// Contains information about Loot Tables
    /// </summary>
    [System.Serializable]
    public sealed class GroupData
    {
        /// <summary>
        /// Maps a group ID (letter) to a list of Group Entries (entries that contain possible loot)
        /// </summary>
        [JsonProperty]
        public Dictionary<string, List<GroupEntry>> groups;
    }
}
