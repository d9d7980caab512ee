// Stand-in for the Facebook SDK for Unity (Facebook.Unity): FB initialises at once, no one is ever logged in, log-in and sharing answer as cancelled, app events are not sent.
using System;
using System.Collections.Generic;

namespace Facebook.Unity
{
    public static class FB
    {
        public static bool IsInitialized { get; private set; }

        // No Facebook account is reachable: the player stays a guest.
        public static bool IsLoggedIn
        {
            get { return false; }
        }

        public static void Init(Action onInitComplete)
        {
            IsInitialized = true;
            if (onInitComplete != null)
            {
                onInitComplete();
            }
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, Action<LoginResult> callback)
        {
            if (callback != null)
            {
                callback(new LoginResult(true, null));
            }
        }

        public static void ShareLink(Uri contentURL, string contentTitle, string contentDescription, Uri photoURL, Action<ShareResult> callback)
        {
            if (callback != null)
            {
                callback(new ShareResult(true, null, null));
            }
        }

        // Analytics go nowhere: there is no Facebook service to receive them.
        public static void LogAppEvent(string logEvent, float? valueToSum, Dictionary<string, object> parameters)
        {
        }

        public static void LogPurchase(float logPurchase, string currency, Dictionary<string, object> parameters)
        {
        }
    }

    // The answer to a log-in request: cancelled or an error, never a token here.
    public class LoginResult
    {
        public LoginResult(bool cancelled, string error)
        {
            Cancelled = cancelled;
            Error = error;
        }

        public bool Cancelled { get; private set; }

        public string Error { get; private set; }

        public override string ToString()
        {
            return Cancelled ? "LoginResult: cancelled" : "LoginResult: error " + Error;
        }
    }

    // The answer to a share request.
    public class ShareResult
    {
        public ShareResult(bool cancelled, string error, string postId)
        {
            Cancelled = cancelled;
            Error = error;
            PostId = postId;
        }

        public bool Cancelled { get; private set; }

        public string Error { get; private set; }

        public string PostId { get; private set; }

        public override string ToString()
        {
            if (Cancelled)
            {
                return "ShareResult: cancelled";
            }
            if (!string.IsNullOrEmpty(Error))
            {
                return "ShareResult: error " + Error;
            }
            return "ShareResult: post " + PostId;
        }
    }
}
