using System.Collections.Generic;
using Social;

namespace Service
{
    /// <summary>
    /// The Facebook Friend service goes through the Facebook Service to get the real friends that the player has that also play this game.
    /// There are a few ways to ask for friends, and they are broken up into a priority system because there are rate limits in how often we can get data about
    /// the user from Facebook. Each of these will afford the ability to be queued in a FIFO queue per priority, and given the respective interaction time for
    /// the user (for instance, the list of friends, who are sorted by level, takes first priority.
    /// </summary>
    public interface FBFriendService : SharedService
    {
        Dictionary<string, FriendData> Friends { get; }

        Dictionary<string, FriendData> InvitableFriends { get; }

        /// <summary>
        /// Keyed by an int level, and each entry holds a list of FriendData.
        /// </summary>
        Dictionary<int, List<FriendData>> FriendsMaxLevels { get; }

        /// <summary>
        /// High-priority shortcut. The overload below takes an explicit int priority instead.
        /// </summary>
        void GetFriendDataForLevelHighPriority(int level, System.Action<FriendData[]> callback);

        /// <summary>
        /// callback receives a FriendData array, and priority chooses which FIFO queue the request
        /// joins.
        /// </summary>
        void GetFriendDataForLevel(int level, System.Action<FriendData[]> callback, int priority);
    }
}
