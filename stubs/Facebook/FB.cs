// Stand-in for the Facebook SDK (Facebook.Unity): a sign-in that always succeeds and a share that always posts; prints each call.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public interface IResult
    {
        string RawResult { get; }
    }

    public interface ILoginResult : IResult
    {
    }

    public interface IShareResult : IResult
    {
    }

    public interface IAccessTokenRefreshResult : IResult
    {
        AccessToken AccessToken { get; }
    }

    public class AccessToken
    {
        public DateTime ExpirationTime { get; private set; }
    }

    class Result : ILoginResult, IShareResult
    {
        readonly string kind;

        public Result(string kind, string raw)
        {
            this.kind = kind;
            RawResult = raw;
        }

        public string RawResult { get; private set; }

        // FBHandler looks for "posted" / "cancelled" in it before reading RawResult.
        public override string ToString() => kind + " " + RawResult;
    }

    public static class FB
    {
        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn { get; private set; }

        /// <summary>
        /// Unlike the Facebook SDK, which initialises asynchronously, this sets IsInitialized and
        /// calls onInitComplete at once, and never calls onHideUnity.
        /// </summary>
        public static void Init(Action onInitComplete, Action<bool> onHideUnity)
        {
            IsInitialized = true;
            Debug.Log("[Facebook] initialised");
            onInitComplete();
        }

        public static void ActivateApp()
        {
            Debug.Log("[Facebook] app activated");
        }

        /// <summary>
        /// The permissions are ignored and no login dialog appears, so the callback never gets a
        /// cancelled or failed login.
        /// </summary>
        public static void LogInWithPublishPermissions(IEnumerable<string> permissions, Action<ILoginResult> callback)
        {
            IsLoggedIn = true;
            Debug.Log("[Facebook] logged in");
            callback(new Result("LoginResult", "{\"logged_in\": true}"));
        }

        public static void LogOut()
        {
            IsLoggedIn = false;
            Debug.Log("[Facebook] logged out");
        }

        public static void ShareLink(Uri contentURL, string contentTitle, string contentDescription, Uri photoURL, Action<IShareResult> callback)
        {
            Debug.Log("[Facebook] share " + contentURL + " \"" + contentTitle + "\" picture " + photoURL);
            callback(new Result("ShareResult", "{\"posted\": true}"));
        }

        // Called by EngineHost.Reset: nobody is signed in.
        static void ResetState()
        {
            IsInitialized = false;
            IsLoggedIn = false;
        }
    }
}
