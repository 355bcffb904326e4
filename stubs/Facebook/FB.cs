// Stand-in for Facebook.Unity.FB (the Facebook SDK's entry point): a local session for the user the setting FB_USER names.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Facebook.Unity
{
    /// <summary>
    /// Init always succeeds. Logged out until a LogIn call, which logs in the user named by the
    /// environment setting FB_USER, written "ID:NAME" (e.g. "1001:Alice"); a value without ':' is
    /// both id and name. With FB_USER unset or empty the login reports cancelled. Graph calls answer
    /// from that user ("me": id, name, picture with an empty url) and an empty friend list. App
    /// requests and posts report success and are logged. Callbacks run at once. As the SDK keeps
    /// its token, a login is kept in the save folder until LogOut, and Init brings it back while
    /// FB_USER still names that user.
    /// </summary>
    public sealed class FB
    {
        private static bool initialized;
        private static string userId;
        private static string userName;
        private static int requestCount;

        // The FB_USER value of the kept login, then its granted permissions, a line each.
        private static string SessionFile
        {
            get { return Path.Combine(Application.persistentDataPath, "facebook_session.txt"); }
        }

        public static bool IsInitialized
        {
            get { return initialized; }
        }

        public static bool IsLoggedIn
        {
            get { return AccessToken.CurrentAccessToken != null; }
        }

        public static string AppId
        {
            // Always empty, unlike the SDK, which gives the app id from the Facebook settings.
            get { return string.Empty; }
        }

        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            initialized = true;
            Debug.Log("[FB] Init");
            string[] kept = File.Exists(SessionFile) ? File.ReadAllLines(SessionFile) : new string[0];
            // The kept login comes back only while FB_USER equals the kept line exactly: with
            // "1001:Alice" kept and FB_USER set to "1001", Init stays logged out and leaves the
            // file in place.
            if (kept.Length > 0 && kept[0] == Environment.GetEnvironmentVariable("FB_USER"))
            {
                SetUser(kept[0]);
                AccessToken.CurrentAccessToken = new AccessToken("local-token-" + userId, userId, kept.Skip(1));
            }
            if (onInitComplete != null)
            {
                onInitComplete();
            }
        }

        public static void ActivateApp()
        {
            Debug.Log("[FB] ActivateApp");
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            LogIn(permissions, callback);
        }

        public static void LogInWithPublishPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            LogIn(permissions, callback);
        }

        private static void LogIn(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            FBResult result;
            string setting = Environment.GetEnvironmentVariable("FB_USER");
            if (string.IsNullOrEmpty(setting))
            {
                Debug.Log("[FB] Login cancelled (FB_USER not set)");
                result = FBResult.Cancel();
            }
            else
            {
                SetUser(setting);

                // Permissions granted before stay granted, as in a real session.
                List<string> granted = new List<string>();
                if (AccessToken.CurrentAccessToken != null && AccessToken.CurrentAccessToken.UserId == userId)
                {
                    granted.AddRange(AccessToken.CurrentAccessToken.Permissions);
                }
                if (permissions != null)
                {
                    foreach (string p in permissions)
                    {
                        if (!granted.Contains(p))
                        {
                            granted.Add(p);
                        }
                    }
                }
                AccessToken.CurrentAccessToken = new AccessToken("local-token-" + userId, userId, granted);
                File.WriteAllLines(SessionFile, new[] { setting }.Concat(granted));
                Debug.Log("[FB] Logged in " + userId + " (" + userName + ")");

                Dictionary<string, object> data = new Dictionary<string, object>();
                data.Add("user_id", userId);
                data.Add("access_token", AccessToken.CurrentAccessToken.TokenString);
                data.Add("granted_permissions", new List<string>(granted));
                result = FBResult.Success(data);
            }
            if (callback != null)
            {
                callback(result);
            }
        }

        public static void LogOut()
        {
            Debug.Log("[FB] LogOut");
            AccessToken.CurrentAccessToken = null;
            userId = null;
            userName = null;
            File.Delete(SessionFile);
        }

        // An FB_USER value is "ID:NAME"; one without ':' is both.
        private static void SetUser(string setting)
        {
            int colon = setting.IndexOf(':');
            userId = colon < 0 ? setting : setting.Substring(0, colon);
            userName = colon < 0 ? setting : setting.Substring(colon + 1);
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
        {
            Debug.Log("[FB] API " + method + " " + query);
            FBResult result;
            // The query string is dropped, so requested fields are ignored:
            // "/me?fields=first_name" gives the same id, name and picture as "me".
            string path = query.TrimStart('/');
            int q = path.IndexOf('?');
            if (q >= 0)
            {
                path = path.Substring(0, q);
            }

            // Only a login is needed; granted permissions are never checked, so a post or a friend
            // list works without the permission the SDK would ask for.
            if (!IsLoggedIn)
            {
                result = FBResult.Fail("An active access token must be used to query information about the current user.");
            }
            else if (method == HttpMethod.POST)
            {
                // Every POST succeeds with a new id "userId_n", whatever the path; n is shared
                // with AppRequest, so after one app request the first post by user 1001 gives
                // "1001_2".
                requestCount++;
                if (formData != null)
                {
                    foreach (KeyValuePair<string, string> pair in formData)
                    {
                        Debug.Log("[FB] post " + pair.Key + " = " + pair.Value);
                    }
                }
                result = FBResult.Success(new Dictionary<string, object> { { "id", userId + "_" + requestCount } });
            }
            else if (path == "me")
            {
                Dictionary<string, object> me = new Dictionary<string, object>();
                me.Add("id", userId);
                me.Add("name", userName);
                me.Add("picture", Picture());
                result = FBResult.Success(me);
            }
            else if (path.EndsWith("/picture"))
            {
                result = FBResult.Success(Picture());
            }
            else
            {
                // me/friends, me/invitable_friends and any other list: no friends.
                result = FBResult.Success(new Dictionary<string, object> { { "data", new List<object>() } });
            }
            if (callback != null)
            {
                callback(result);
            }
        }

        private static Dictionary<string, object> Picture()
        {
            Dictionary<string, object> data = new Dictionary<string, object>();
            data.Add("url", string.Empty);
            return new Dictionary<string, object> { { "data", data } };
        }

        public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
        {
            List<string> recipients = to == null ? new List<string>() : new List<string>(to);
            requestCount++;
            Debug.Log("[FB] AppRequest \"" + title + "\" \"" + message + "\" to [" + string.Join(",", recipients) + "] data=" + data);
            Dictionary<string, object> raw = new Dictionary<string, object>();
            raw.Add("request", requestCount.ToString());
            raw.Add("to", new List<string>(recipients));
            if (callback != null)
            {
                callback(FBResult.Success(raw, recipients));
            }
        }

        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
        {
            Debug.Log("[FB] LogAppEvent " + logEvent + " " + valueToSum + " " + (parameters == null ? string.Empty : MiniJSON.Json.Serialize(parameters)));
        }

        public sealed class Canvas
        {
            /// <summary>Billing answers unpaid: every payment reports an error.</summary>
            public static void PayWithProductId(string productId, string action = "purchaseiap", int quantity = 1, int? quantityMin = null, int? quantityMax = null, string requestId = null, string pricepointId = null, string testCurrency = null, FacebookDelegate<IPayResult> callback = null)
            {
                Debug.Log("[FB] PayWithProductId " + productId + " x" + quantity + ": not paid");
                if (callback != null)
                {
                    callback(FBResult.Fail("Payment unavailable"));
                }
            }
        }
    }
}
