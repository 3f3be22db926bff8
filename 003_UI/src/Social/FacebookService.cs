/*
 * Wraps the static FB calls of the Facebook SDK behind FBService. A login dispatches
 * FBLoginBeginEvent, then on success reads the player's id and name before dispatching
 * FBLoginEvent, so its handlers already see ID and UserName set. LogOut clears that identity
 * before FBLogoutEvent goes out. Graph reads go through FB.API and hand their callbacks data built
 * from the reply's data list, which is empty on error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;
using Service;
using UnityEngine;

namespace Social
{
    /// <summary>
    /// FBService over the Facebook SDK: logs the player in and out, announcing FBLoginBeginEvent, FBLoginEvent and
    /// FBLogoutEvent, and reads the player's data, friends, pictures and app requests through the graph API.
    /// </summary>
    public sealed class FacebookService : FBService, SharedService
    {
        /// <summary>
        /// user_friends is also the permission CheckPermission looks for.
        /// </summary>
        private static readonly string[] READ_PERMISSIONS = { "public_profile", "user_friends" };
        private static readonly string[] PUBLISH_PERMISSIONS = { "publish_actions" };

        public FacebookService()
        {
            FB.Init(null);
        }

        public string ID { get; private set; }

        public string UserName { get; private set; }

        public Texture UserProfilePicture { get; private set; }

        /// <summary>
        /// Between a successful SDK login and the /me reply, ID is still null, so this stays false.
        /// </summary>
        public bool LoggedIn => FB.IsLoggedIn && this.ID != null;

        public void LoginWithReadPermissions(Action<bool> callback = null)
        {
            GlobalState.EventService.Dispatch(new FBLoginBeginEvent());
            FB.LogInWithReadPermissions(READ_PERMISSIONS, result => this.OnLogin(result, callback));
        }

        public void LoginWithPublishPermissions(Action<bool> callback = null)
        {
            GlobalState.EventService.Dispatch(new FBLoginBeginEvent());
            FB.LogInWithPublishPermissions(PUBLISH_PERMISSIONS, result => this.OnLogin(result, callback));
        }

        public void LogOut(Action<bool> callback = null)
        {
            // Clearing the fields before FBLogoutEvent means its handlers already see LoggedIn as
            // false; the callback always gets true.
            FB.LogOut();
            this.ID = null;
            this.UserName = null;
            this.UserProfilePicture = null;
            GlobalState.EventService.Dispatch(new FBLogoutEvent());
            callback?.Invoke(true);
        }

        public void GetGameFriends(Action<List<FBFriendBaseInfo>> callback)
        {
            this.GetFriends("/me/friends", callback);
        }

        public void GetInvitableFriends(Action<List<FBFriendBaseInfo>> callback)
        {
            this.GetFriends("/me/invitable_friends", callback);
        }

        public void DownloadPictureForFriend(string friendID, Action<string, Texture> callback)
        {
            // On error the callback still runs, with a null texture.
            FB.API("/" + friendID + "/picture?type=small", HttpMethod.GET, result => callback(friendID, string.IsNullOrEmpty(result.Error) ? result.Texture : null));
        }

        public void GetUserData(string[] fields, Action<Dictionary<string, object>> callback)
        {
            // A null fields array requests an empty field list and keeps every returned key;
            // otherwise only the named keys are copied. Example: fields id and name give a map
            // with at most those two keys. An error gives an empty map rather than none.
            FB.API("/me?fields=" + string.Join(",", fields ?? new string[0]), HttpMethod.GET, result =>
            {
                var data = new Dictionary<string, object>();
                if (string.IsNullOrEmpty(result.Error) && result.ResultDictionary != null)
                {
                    foreach (var pair in result.ResultDictionary)
                    {
                        if (fields == null || fields.Contains(pair.Key))
                        {
                            data[pair.Key] = pair.Value;
                        }
                    }
                }
                callback(data);
            });
        }

        public void GetAllReceivedAppRequests(Action<List<Dictionary<string, object>>> callback)
        {
            // An error or a reply without data gives an empty list.
            FB.API("/me/apprequests", HttpMethod.GET, result => callback(DataList(result)));
        }

        public void FeedShare(FBFeedShareData data)
        {
            FB.FeedShare(data.toId, data.link, data.linkName, data.linkCaption, data.linkDescription, data.picture, data.mediaSource, data.callback);
        }

        /// <summary>
        /// A request that requires permission first asks for the publish permission when the player lacks it.
        /// </summary>
        public void AppRequest(FBAppRequestData data, bool requiresPermission = true)
        {
            // When permission is required and the player is not logged in, a publish-permission
            // login runs first, and the request is sent only if that login succeeds. A logged-in
            // player sends at once, and requiresPermission false skips the login check.
            if (requiresPermission && !this.LoggedIn)
            {
                this.LoginWithPublishPermissions(success =>
                {
                    if (success)
                    {
                        this.SendAppRequest(data);
                    }
                });
                return;
            }
            this.SendAppRequest(data);
        }

        public bool CheckPermission(FBPermission permission)
        {
            var token = AccessToken.CurrentAccessToken;
            // Only FriendList can return true, and only when the token holds user_friends; every
            // other permission gives false.
            return token != null && permission == FBPermission.FriendList && token.Permissions.Contains("user_friends");
        }

        private void SendAppRequest(FBAppRequestData data)
        {
            FB.AppRequest(data.message, data.actionType, data.objectId, data.friendList, data.data, data.title, data.callback);
        }

        private void OnLogin(ILoginResult result, Action<bool> callback)
        {
            if (!string.IsNullOrEmpty(result.Error) || result.Cancelled)
            {
                // Cancellation gets its own event type; any other failure is reported as
                // UnknownError.
                GlobalState.EventService.Dispatch(new FBLoginEvent(result.Cancelled ? FBEventType.Cancelled : FBEventType.UnknownError));
                callback?.Invoke(false);
                return;
            }
            // Success is reported only after this reply sets ID and UserName. The picture is
            // requested without waiting, so UserProfilePicture can still be null when FBLoginEvent
            // goes out.
            FB.API("/me?fields=id,name", HttpMethod.GET, me =>
            {
                this.ID = me.ResultDictionary["id"] as string;
                this.UserName = me.ResultDictionary["name"] as string;
                this.DownloadPictureForFriend(this.ID, (id, texture) => this.UserProfilePicture = texture);
                GlobalState.EventService.Dispatch(new FBLoginEvent(FBEventType.Success));
                callback?.Invoke(true);
            });
        }

        private void GetFriends(string path, Action<List<FBFriendBaseInfo>> callback)
        {
            FB.API(path, HttpMethod.GET, result =>
            {
                // Each entry becomes base info with its id, its name and a picture address built
                // from the id.
                callback(DataList(result).Select(f => new FBFriendBaseInfo(f["id"] as string, f["name"] as string,
                    "https://graph.facebook.com/" + f["id"] + "/picture")).ToList());
            });
        }

        private static List<Dictionary<string, object>> DataList(IGraphResult result)
        {
            object data = null;
            if (string.IsNullOrEmpty(result.Error) && result.ResultDictionary != null)
            {
                result.ResultDictionary.TryGetValue("data", out data);
            }
            var list = data as IEnumerable<object>;
            // Keeps only concrete Dictionary items, copied into a new list.
            return list == null ? new List<Dictionary<string, object>>() : list.OfType<Dictionary<string, object>>().ToList();
        }
    }
}
