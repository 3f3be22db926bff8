using System.Collections.Generic;
using Social;


namespace Service
{
    /// <summary>
    /// The service for interfacing with Facebook, be sure to init FB with the appropriate appId when constructing
    /// </summary>
    public interface FBService : SharedService
    {
        string ID { get; }

        string UserName { get; }
        UnityEngine.Texture UserProfilePicture { get; }

        bool LoggedIn { get; }

        /// <summary>
        /// Callbacks are optional and default to null. The bool carries the outcome.
        /// </summary>
        void LoginWithReadPermissions(System.Action<bool> callback = null);
        void LoginWithPublishPermissions(System.Action<bool> callback = null);

        void LogOut(System.Action<bool> callback = null);

        // Get friends who play this game.
        void GetGameFriends(System.Action<List<FBFriendBaseInfo>> callback);
        void GetInvitableFriends(System.Action<List<FBFriendBaseInfo>> callback);

        /// <summary>
        /// The callback gets the friend id back with the texture, so one handler can serve many
        /// downloads.
        /// </summary>
        void DownloadPictureForFriend(string friendID, System.Action<string, UnityEngine.Texture> callback);

        void GetUserData(string[] fields, System.Action<Dictionary<string, object>> callback);

        void GetAllReceivedAppRequests(System.Action<List<Dictionary<string, object>>> callback);

        void FeedShare(FBFeedShareData data);

        /// <summary>
        /// requiresPermission defaults to true when omitted.
        /// </summary>
        void AppRequest(FBAppRequestData data, bool requiresPermission = true);

        /// <summary>
        /// Does the app have a specific permission?
        /// </summary>
        bool CheckPermission(FBPermission permission);
    }
}
