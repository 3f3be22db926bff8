// Stand-in for the Facebook SDK (Facebook.Unity.FB): a local sign-in. The user and friends come from fb-user.json under
// persistentDataPath ({ "id", "name", "friends": [{ "id", "name", "maxLevel", "scores": { level: score } }], "invitable": [...], "apprequests": [{ "id", "from", "data" }] });
// without it the user is "fb-local" with no friends. App requests and shares are answered with an id and recorded.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Facebook.Unity
{
    public static class FB
    {
        private static JObject seed;
        private static int requestCount;

        /// <summary>Every app request sent: request id and recipients.</summary>
        public static readonly List<KeyValuePair<string, string[]>> SentRequests = new List<KeyValuePair<string, string[]>>();

        /// <summary>When true, the next logins are cancelled by the "user".</summary>
        public static bool CancelLogin { get; set; }

        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn
        {
            get { return AccessToken.CurrentAccessToken != null; }
        }

        /// <summary>
        /// Reads the seed file and calls onInitComplete before returning, whereas the SDK answers
        /// later, once it is ready.
        /// </summary>
        public static void Init(Action onInitComplete)
        {
            string path = Path.Combine(Application.persistentDataPath, "fb-user.json");
            seed = File.Exists(path) ? JObject.Parse(File.ReadAllText(path)) : new JObject();
            IsInitialized = true;
            if (onInitComplete != null)
            {
                onInitComplete();
            }
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            LogIn(permissions, callback);
        }

        public static void LogInWithPublishPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            LogIn(permissions, callback);
        }

        public static void LogOut()
        {
            AccessToken.CurrentAccessToken = null;
        }

        /// <summary>Answers "me", "me/friends", "me/invitable_friends", "me/apprequests" and "{id}/picture" (a blank texture).</summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
        {
            // Answers from the seed before returning and ignores the method argument. Nothing
            // reaches the Graph API, which the SDK queries over the network.
            var result = new Result();
            string path = query.Split('?')[0].Trim('/');
            if (!IsLoggedIn)
            {
                result.Error = "not logged in";
            }
            else if (path.EndsWith("/picture"))
            {
                result.Texture = new Texture2D(50, 50);
            }
            else if (path == "me")
            {
                result.ResultDictionary = new Dictionary<string, object> { { "id", UserId() }, { "name", (string)Seed()["name"] ?? "Local Player" } };
            }
            else
            {
                string key = path == "me/friends" ? "friends" : path == "me/invitable_friends" ? "invitable" : path == "me/apprequests" ? "apprequests" : null;
                if (key == null)
                {
                    result.Error = "unknown graph path " + path;
                }
                else
                {
                    var data = Seed()[key] as JArray ?? new JArray();
                    result.ResultDictionary = new Dictionary<string, object> { { "data", data.Select(ToPlain).ToList() } };
                }
            }
            if (callback != null)
            {
                callback(result);
            }
        }

        /// <summary>
        /// The actionType, objectId, message, data and title arguments are ignored. Recipients go
        /// into SentRequests with a counter id such as req-1, with no dialog as the SDK shows.
        /// </summary>
        public static void AppRequest(string message, OGActionType actionType, string objectId, IEnumerable<string> to, string data, string title, FacebookDelegate<IAppRequestResult> callback)
        {
            var result = new Result();
            string[] recipients = to == null ? new string[0] : to.ToArray();
            if (!IsLoggedIn)
            {
                result.Error = "not logged in";
            }
            else
            {
                result.RequestID = "req-" + (++requestCount);
                result.To = recipients;
                result.ResultDictionary = new Dictionary<string, object> { { "request", result.RequestID }, { "to", string.Join(",", recipients) } };
                SentRequests.Add(new KeyValuePair<string, string[]>(result.RequestID, recipients));
            }
            if (callback != null)
            {
                callback(result);
            }
        }

        /// <summary>The request dialog without an action: the recipients are the ones given (the filters, exclusions and limit of the dialog are not modelled).</summary>
        public static void AppRequest(string message, IEnumerable<string> to, IEnumerable<object> filters, IEnumerable<string> excludeIds, int? maxRecipients, string data, string title, FacebookDelegate<IAppRequestResult> callback)
        {
            AppRequest(message, OGActionType.SEND, null, to, data, title, callback);
        }

        /// <summary>
        /// Every link argument is ignored. The post id shares the request counter, so after req-1
        /// it is post-2.
        /// </summary>
        public static void FeedShare(string toId, Uri link, string linkName, string linkCaption, string linkDescription, Uri picture, string mediaSource, FacebookDelegate<IShareResult> callback)
        {
            var result = new Result();
            if (IsLoggedIn)
            {
                result.PostId = "post-" + (++requestCount);
            }
            else
            {
                result.Error = "not logged in";
            }
            if (callback != null)
            {
                callback(result);
            }
        }

        /// <summary>
        /// Grants every requested permission at once, added to the current token's, with no dialog,
        /// whereas the SDK lets the user decline.
        /// </summary>
        private static void LogIn(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            var result = new Result();
            if (CancelLogin)
            {
                result.Cancelled = true;
            }
            else
            {
                var granted = new HashSet<string>(permissions ?? new string[0]);
                if (AccessToken.CurrentAccessToken != null)
                {
                    granted.UnionWith(AccessToken.CurrentAccessToken.Permissions);
                }
                AccessToken.CurrentAccessToken = new AccessToken { UserId = UserId(), Permissions = granted.ToList() };
                result.AccessToken = AccessToken.CurrentAccessToken;
            }
            if (callback != null)
            {
                callback(result);
            }
        }

        private static JObject Seed()
        {
            return seed ?? new JObject();
        }

        private static string UserId()
        {
            return (string)Seed()["id"] ?? "fb-local";
        }

        private static object ToPlain(JToken token)
        {
            var obj = token as JObject;
            if (obj != null)
            {
                return obj.Properties().ToDictionary(p => p.Name, p => ToPlain(p.Value));
            }
            var array = token as JArray;
            return array != null ? (object)array.Select(ToPlain).ToList() : ((JValue)token).Value;
        }
    }
}
