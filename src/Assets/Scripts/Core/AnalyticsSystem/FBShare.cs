/*
 * Shares a link on Facebook after making sure the SDK is initialized and the user is logged in.
 * Three steps are chained through callbacks: initialize if needed, log in with read permissions if
 * needed, then call ShareLink. The share result is reported through the optional bool callback.
 */
using System;

using Facebook.Unity;

public static class FBShare
{
    public static void ShareLink(string contentUrl, string contentTitle, string contentDesc, string photoUrl, Action<bool> callback)
    {
        Action action = () =>
        {
            FB.ShareLink(
                new Uri(contentUrl),
                contentTitle,
                contentDesc,
                new Uri(photoUrl), result =>
                {
                    // Cancellation or any error reports false; any other result reports true,
                    // whether or not a post id came back.
                    if (result.Cancelled || !string.IsNullOrEmpty(result.Error))
                    {
                        if (callback != null) callback(false);
                        Log.Debug("ShareLink Error: " + result);
                    }
                    else if (!string.IsNullOrEmpty(result.PostId))
                    {
                        if (callback != null) callback(true);
                        Log.Debug(result.PostId);
                    }
                    else {
                        if (callback != null) callback(true);
                        Log.Debug("ShareLink success!");
                    }
                }
            );
        };
        Action del = () =>
        {
            // The share step runs only after a successful login; a cancelled or failed login is
            // just logged.
            if (!FB.IsLoggedIn)
            {
                var permissions = new System.Collections.Generic.List<string>();
                permissions.Add("public_profile");
                permissions.Add("email");
                permissions.Add("user_friends");
                FB.LogInWithReadPermissions(permissions, loginResult =>
                {
                    if (loginResult.Cancelled || !string.IsNullOrEmpty(loginResult.Error))
                    {
                        Log.Debug("LogInWithReadPermissions Error: " + loginResult.Error);
                    }
                    else
                    {
                        Log.Debug("LogInWithReadPermissions Sucess:");
                        action();
                    }
                });
            }
            else {
                action();
            }
        };

        if (!FB.IsInitialized)
        {
            // Once initialization completes, the same login-then-share step runs as when the SDK
            // was already ready.
            FB.Init(() =>
            {
                Log.Debug("FB.Init success!");
                del();
            });
        }
        else {
            del();
        }
    }
}
