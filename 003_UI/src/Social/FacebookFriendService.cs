/*
 * Keeps an in-memory copy of the player's friends. Two graph requests rebuild it after each
 * successful FBLoginEvent, and FBLogoutEvent empties it. The game-friends reply fills Friends and
 * groups the same FriendData objects by highest level in FriendsMaxLevels; the invitable reply
 * fills InvitableFriends. Each friend added gets a picture download through the registered
 * FBService, which fills Image later.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;
using Service;
using Util;

namespace Social
{
    /// <summary>
    /// FBFriendService: after each successful login it loads the player's game friends (with their highest level and
    /// their score per level) and invitable friends, downloads their pictures and announces GameFriendsLoadedEvent and
    /// InvitableFriendsLoadedEvent; a logout forgets them. The friend data is local, so every request is answered at
    /// once whatever its priority.
    /// </summary>
    public sealed class FacebookFriendService : FBFriendService, SharedService
    {
        /// <summary>
        /// Handlers go on the Persistent channel so they survive scene unloads.
        /// </summary>
        public FacebookFriendService()
        {
            this.Friends = new Dictionary<string, FriendData>();
            this.InvitableFriends = new Dictionary<string, FriendData>();
            this.FriendsMaxLevels = new Dictionary<int, List<FriendData>>();
            GlobalState.EventService.Persistent.AddEventHandler<FBLoginEvent>(this.OnLogin);
            GlobalState.EventService.Persistent.AddEventHandler<FBLogoutEvent>(this.OnLogout);
        }

        public Dictionary<string, FriendData> Friends { get; private set; }

        public Dictionary<string, FriendData> InvitableFriends { get; private set; }

        public Dictionary<int, List<FriendData>> FriendsMaxLevels { get; private set; }

        public void GetFriendDataForLevelHighPriority(int level, Action<FriendData[]> callback)
        {
            this.GetFriendDataForLevel(level, callback, 0);
        }

        /// <summary>
        /// The friends with a score on the level, lowest score first.
        /// </summary>
        public void GetFriendDataForLevel(int level, Action<FriendData[]> callback, int priority)
        {
            // Friends without a score on the level are filtered out before sorting, so
            // LevelScores[level] is only read where it exists. Example: scores of 500 and 120 on
            // level 3 put the 120 friend first. The callback runs before this method returns.
            callback(this.Friends.Values.Where(f => f.LevelScores.ContainsKey(level)).OrderBy(f => f.LevelScores[level]).ToArray());
        }

        private void OnLogin(FBLoginEvent gameEvent)
        {
            if (!gameEvent.Success)
            {
                return;
            }
            // The two requests run independently; each reply clears and refills only its own maps
            // and dispatches its own event.
            FB.API("/me/friends", HttpMethod.GET, result =>
            {
                // Old data stays readable until a reply arrives. A reply with an error still
                // clears the maps and dispatches an empty list, since Entries then yields nothing.
                this.Friends.Clear();
                this.FriendsMaxLevels.Clear();
                foreach (var entry in Entries(result))
                {
                    var friend = this.Add(this.Friends, entry);
                    // A missing maxLevel falls back to 0, so such friends are grouped under level
                    // 0.
                    friend.MaxLevel = Convert.ToInt32(Value(entry, "maxLevel") ?? 0);
                    var scores = Value(entry, "scores") as IDictionary<string, object>;
                    if (scores != null)
                    {
                        foreach (var score in scores)
                        {
                            friend.LevelScores[int.Parse(score.Key)] = Convert.ToInt64(score.Value);
                        }
                    }
                    // FriendsMaxLevels shares the FriendData objects of Friends, so later picture
                    // changes show in both.
                    if (!this.FriendsMaxLevels.ContainsKey(friend.MaxLevel))
                    {
                        this.FriendsMaxLevels[friend.MaxLevel] = new List<FriendData>();
                    }
                    this.FriendsMaxLevels[friend.MaxLevel].Add(friend);
                }
                GlobalState.EventService.Dispatch(new GameFriendsLoadedEvent(BaseInfos(this.Friends)));
            });
            FB.API("/me/invitable_friends", HttpMethod.GET, result =>
            {
                this.InvitableFriends.Clear();
                foreach (var entry in Entries(result))
                {
                    this.Add(this.InvitableFriends, entry);
                }
                GlobalState.EventService.Dispatch(new InvitableFriendsLoadedEvent(BaseInfos(this.InvitableFriends)));
            });
        }

        private void OnLogout()
        {
            this.Friends.Clear();
            this.InvitableFriends.Clear();
            this.FriendsMaxLevels.Clear();
        }

        /// <summary>
        /// A repeated id replaces the earlier entry. The picture callback captures the friend
        /// object, so the texture lands on it even if the maps were cleared meanwhile.
        /// </summary>
        private FriendData Add(Dictionary<string, FriendData> into, IDictionary<string, object> entry)
        {
            var friend = new FriendData(Value(entry, "id") as string, Value(entry, "name") as string);
            into[friend.ID] = friend;
            SingletonBehaviour<GlobalState>.Instance.Services.Get<FBService>().DownloadPictureForFriend(friend.ID, (id, texture) =>
            {
                // A texture that is not a Texture2D leaves Image null.
                friend.Image = texture as UnityEngine.Texture2D;
            });
            return friend;
        }

        /// <summary>
        /// Any error, missing dictionary, missing data key or non-list data gives an empty
        /// sequence, and list items that are not string-keyed dictionaries are skipped.
        /// </summary>
        private static IEnumerable<IDictionary<string, object>> Entries(IGraphResult result)
        {
            object data = null;
            if (string.IsNullOrEmpty(result.Error) && result.ResultDictionary != null)
            {
                result.ResultDictionary.TryGetValue("data", out data);
            }
            return data is IEnumerable<object> ? ((IEnumerable<object>)data).OfType<IDictionary<string, object>>() : new IDictionary<string, object>[0];
        }

        private static object Value(IDictionary<string, object> entry, string key)
        {
            object value;
            return entry.TryGetValue(key, out value) ? value : null;
        }

        private static List<FBFriendBaseInfo> BaseInfos(Dictionary<string, FriendData> friends)
        {
            return friends.Values.Select(f => new FBFriendBaseInfo(f.ID, f.Name, "https://graph.facebook.com/" + f.ID + "/picture")).ToList();
        }
    }
}
