using System;
using System.Collections.Generic;
using cn.sharesdk.unity3d;
using UnityEngine;

/// <summary>
/// 分享工具: what the screens share (an image, a link, a web page) and where (WeChat, Facebook, the player's
/// choice by language), through ShareUtils on the ShareSDK component it starts on first use.
/// </summary>
public static class ShareTool
{
    public enum WECHAT_SHARE_TYPE
    {
        // 微信好友
        Wechat_Friend,
        // 微信朋友圈
        Wechat_Moments
    }

    private const string SHARE_TITLE = "Tactical Monsters";
    private const string SHARE_WEB_URL = "https://share.example/ShareInter";
    private const string FACEBOOK_SHARER_URL = "https://www.facebook.com/sharer/sharer.php?u=";

    private static ShareSDK _shareSdk;
    private static cn.sharesdk.unity3d.ResponseHandler _utilsShareHandler;
    private static readonly Dictionary<int, Action<bool>> _shareCallbacks = new Dictionary<int, Action<bool>>();

    /// <summary>
    /// True when the channel shares through the ShareSDK.
    /// </summary>
    public static bool IsEnabled
    {
        get { return GameConfig.Channel.enabledShareSDK && ShareUtils.IsEnabled; }
    }

    /// <summary>
    /// Shares the image where the player's language shares (WeChat Moments, VKontakte or Facebook).
    /// </summary>
    public static void Share(string imageUrl, Action<bool> callback)
    {
        if (Prepare(callback))
        {
            ShareUtils.Share(imageUrl, callback);
        }
    }

    /// <summary>
    /// Shares the game's link on Facebook.
    /// </summary>
    public static void ShareLinkToFacebook(string imageUrl, Action<bool> callback)
    {
        if (Prepare(callback))
        {
            ShareUtils.ShareToFacebook(imageUrl, callback);
        }
    }

    /// <summary>
    /// Shares the image file with a WeChat friend or on WeChat Moments.
    /// </summary>
    public static void ShareImageToWechat(string imagePath, WECHAT_SHARE_TYPE type, Action<bool> callback)
    {
        if (!Prepare(callback))
        {
            return;
        }
        if (type == WECHAT_SHARE_TYPE.Wechat_Moments)
        {
            ShareUtils.ShareToWeChatMoment(imagePath, callback);
            return;
        }
        if (!_shareSdk.IsClientValid(PlatformType.WeChat))
        {
            Log.Debug("WeChat not installed.");
            UIUtils.ShowAlertTipWindow(APIGame.LOC_TEXT("SHARE_REQUIRED_WECHAT"));
            Utils.SafeInvoke(callback, false);
            return;
        }
        ShareContent content = new ShareContent();
        content.SetTitle(SHARE_TITLE);
        content.SetText(SHARE_TITLE);
        content.SetImageUrl(imagePath);
        content.SetShareType((int)ContentType.Image);
        content.SetEnableClientShare(true);
        int requestId = _shareSdk.ShareContent(PlatformType.WeChat, content);
        _shareCallbacks[requestId] = callback;
    }

    /// <summary>
    /// Where no sharing app is installed: the game's link opens in the browser's Facebook share page.
    /// </summary>
    public static void ShareWithWebUrl(Action<bool> callback)
    {
        Application.OpenURL(FACEBOOK_SHARER_URL + WWW.EscapeURL(SHARE_WEB_URL));
        Utils.SafeInvoke(callback, true);
    }

    /// <summary>
    /// True when the platform's app (WeChat, Facebook) is installed for sharing.
    /// </summary>
    internal static bool IsClientValid(PlatformType platform)
    {
        return Prepare(null) && _shareSdk.IsClientValid(platform);
    }

    // Starts the ShareSDK on the game's object the first time; false (and the callback told) when sharing is off.
    private static bool Prepare(Action<bool> callback)
    {
        if (!IsEnabled)
        {
            Utils.SafeInvoke(callback, false);
            return false;
        }
        if (_shareSdk == null)
        {
            _shareSdk = APIGame.Instance().gameObject.AddComponent<ShareSDK>();
            ShareUtils.Init(_shareSdk);
            _utilsShareHandler = _shareSdk.shareHandler;
            _shareSdk.shareHandler = OnShareResultHandler;
        }
        return true;
    }

    // The answers of this tool's own requests; the others are ShareUtils'.
    private static void OnShareResultHandler(int requestId, ResponseState state, PlatformType type, System.Collections.Hashtable result)
    {
        Action<bool> callback;
        if (_shareCallbacks.TryGetValue(requestId, out callback))
        {
            _shareCallbacks.Remove(requestId);
            Log.Debug("ShareTool result:", requestId, type, state);
            Utils.SafeInvoke(callback, state == ResponseState.Success);
            return;
        }
        if (_utilsShareHandler != null)
        {
            _utilsShareHandler(requestId, state, type, result);
        }
    }
}
