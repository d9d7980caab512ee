using System;
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;

/// <summary>
/// Facebook 连接: whether the player has connected the game to a Facebook account (kept on the device),
/// and connecting it through the Facebook SDK's log-in.
/// </summary>
public static class FacebookSdk
{
    public enum ConnectStatus
    {
        // Never set on this device (the two screens name it differently).
        Unknown = 0,
        NotSetted = Unknown,
        Connected = 1,
        Disconnected = 2
    }

    private const string PREFS_KEY_CONNECT_STATUS = "FACEBOOK_CONNECT_STATUS";

    /// <summary>
    /// True when the Facebook SDK is up (it is started on the first ask).
    /// </summary>
    public static bool IsEnabled
    {
        get
        {
            if (!FB.IsInitialized)
            {
                FB.Init(null);
            }
            return FB.IsInitialized;
        }
    }

    /// <summary>
    /// The connection the player chose on this device.
    /// </summary>
    public static ConnectStatus LocalConnectStatus
    {
        get { return (ConnectStatus)PlayerPrefs.GetInt(PREFS_KEY_CONNECT_STATUS, (int)ConnectStatus.Unknown); }
        set
        {
            PlayerPrefs.SetInt(PREFS_KEY_CONNECT_STATUS, (int)value);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Logs in to Facebook (when not logged in yet); the callback is told whether the account is now connected.
    /// </summary>
    public static void Connect(Action<bool> callback)
    {
        Action login = () =>
        {
            if (FB.IsLoggedIn)
            {
                Connected(true, callback);
                return;
            }
            List<string> permissions = new List<string> { "public_profile" };
            FB.LogInWithReadPermissions(permissions, result =>
            {
                bool success = !result.Cancelled && string.IsNullOrEmpty(result.Error);
                Log.Debug("FacebookSdk.Connect:", result);
                Connected(success, callback);
            });
        };

        if (!FB.IsInitialized)
        {
            FB.Init(() => login());
        }
        else
        {
            login();
        }
    }

    // A failed or cancelled log-in leaves the status unset, so the next tap logs in again.
    private static void Connected(bool success, Action<bool> callback)
    {
        if (success)
        {
            LocalConnectStatus = ConnectStatus.Connected;
        }
        if (callback != null)
        {
            callback(success);
        }
    }
}
