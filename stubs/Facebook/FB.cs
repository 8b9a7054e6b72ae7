// Stand-in for the Facebook SDK for Unity (namespace Facebook.Unity): init succeeds so FB.IsInitialized turns true;
// login (kept in the save folder until logout), invites and feed posts answer from the stand-in's own account and friends, one frame later as the SDK does;
// app events are recorded and do nothing else.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.StandIn;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
        string RawResult { get; }
        IDictionary<string, object> ResultDictionary { get; }
    }
    public interface ILoginResult : IResult { }
    public interface IShareResult : IResult { }
    public interface IAppRequestResult : IResult { }

    class Result : ILoginResult, IShareResult, IAppRequestResult
    {
        public string Error { get; set; }
        public bool Cancelled { get; set; }
        public string RawResult { get; set; }
        public IDictionary<string, object> ResultDictionary { get; set; } = new Dictionary<string, object>();
    }

    public class AccessToken
    {
        // The SDK keeps its token on the device: a file in the app's save folder, until LogOut.
        static string Saved => Path.Combine(UnityEngine.Application.persistentDataPath, "FacebookAccessToken.txt");
        public static AccessToken CurrentAccessToken
        {
            get { var l = File.Exists(Saved) ? File.ReadAllLines(Saved) : null; return l == null ? null : new AccessToken { TokenString = l[0], UserId = l[1] }; }
            internal set { if (value == null) File.Delete(Saved); else File.WriteAllLines(Saved, new[] { value.TokenString, value.UserId }); }
        }
        public string TokenString { get; internal set; }
        public string UserId { get; internal set; }
    }

    public static class FB
    {
        // The stand-in's own Facebook account and friends.
        public static string UserId = "100000000000001", Token = "STANDIN-FB-TOKEN-0001";
        public static List<string> FriendIds = new List<string> { "100000000001001", "100000000001002" };
        public static readonly List<string> LoggedEvents = new List<string>();
        public static readonly List<string> AppRequests = new List<string>();   // invites sent: title, a new line, message

        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn => AccessToken.CurrentAccessToken != null;

        static void Later<T>(FacebookDelegate<T> cb, T r) where T : IResult { if (cb != null) EngineLoop.Post(() => cb(r)); }

        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            IsInitialized = true;
            if (onInitComplete != null) EngineLoop.Post(() => onInitComplete());
        }

        public static void ActivateApp() => LoggedEvents.Add("activate_app");

        /// <summary>
        /// Permissions are ignored and login always succeeds without a dialog, unlike the SDK,
        /// where the user can cancel.
        /// </summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            AccessToken.CurrentAccessToken = new AccessToken { TokenString = Token, UserId = UserId };
            var r = new Result { RawResult = "{\"access_token\":\"" + Token + "\",\"user_id\":\"" + UserId + "\"}" };
            r.ResultDictionary["access_token"] = Token; r.ResultDictionary["user_id"] = UserId;
            Later<ILoginResult>(callback, r);
        }

        public static void LogOut() => AccessToken.CurrentAccessToken = null;

        /// <summary>
        /// Reports a post id with no dialog or post, unlike the SDK's share dialog.
        /// </summary>
        public static void FeedShare(string toId = "", Uri link = null, string linkName = "", string linkCaption = "", string linkDescription = "", Uri picture = null, string mediaSource = "", FacebookDelegate<IShareResult> callback = null)
        {
            var r = new Result { RawResult = "{\"id\":\"" + UserId + "_1\"}" };
            r.ResultDictionary["id"] = UserId + "_1";
            Later<IShareResult>(callback, r);
        }

        /// <summary>
        /// No dialog is shown: the invite always reaches the given ids, else all FriendIds;
        /// filters, excludeIds, maxRecipients and data are ignored.
        /// </summary>
        public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
        {
            AppRequests.Add(title + "\n" + message);
            var ids = (to ?? FriendIds).ToList();
            var r = new Result { RawResult = "{\"request\":\"1\",\"to\":[" + string.Join(",", ids.Select(i => "\"" + i + "\"")) + "]}" };
            r.ResultDictionary["request"] = "1"; r.ResultDictionary["to"] = ids;
            Later<IAppRequestResult>(callback, r);
        }

        /// <summary>
        /// Only the name is kept; valueToSum and parameters are dropped, whereas the SDK sends them
        /// to Facebook.
        /// </summary>
        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null) => LoggedEvents.Add(logEvent);
        public static void LogPurchase(float logPurchase, string currency = null, Dictionary<string, object> parameters = null) => LoggedEvents.Add("purchase " + logPurchase + " " + currency);
    }
}
