/*
 * Wraps the ShareSDK Unity plugin for social sharing and Facebook authorization. Init stores the
 * SDK instance and attaches three static result handlers. The public Share and AuthFacebook
 * methods start a request and file the caller's callback under the request id the SDK returns. The
 * matching handler later calls that callback with true only on Success, then removes it. Share
 * picks a platform from the current language, and the WeChat and Facebook paths first check that
 * the client app is installed. Init must run before any request, because requests go through the
 * stored instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShareUtils {
    private static cn.sharesdk.unity3d.ShareSDK _shareSdk;

    /// <summary>
    /// Returns before storing the instance when the channel has ShareSDK disabled, which leaves
    /// _shareSdk null; the null checks in later methods depend on that.
    /// </summary>
    public static void Init(cn.sharesdk.unity3d.ShareSDK sdk) {
        if (!GameConfig.Channel.enabledShareSDK)
            return;

        _shareSdk = sdk;

        // 授权回调事件
        _shareSdk.authHandler = OnAuthResultHandler;

        // 个人信息回调事件
        _shareSdk.showUserHandler = OnGetUserInfoHandler;

        // 分享回调事件
        _shareSdk.shareHandler = OnShareResultHandler;
    }

    public static bool IsEnabled {
        get { return true; }
    }

    /// <summary>
    /// Passes the current language to StringUtils.fmt under the key "language" and uses the result
    /// as the image URL. It then builds an image-type share and records the callback under the
    /// returned request id, so that OnShareResultHandler can find it.
    /// </summary>
    static void ShareImage(cn.sharesdk.unity3d.PlatformType platform, string imageUrl, Action<bool> callback) {
        if (!GameConfig.Channel.enabledShareSDK)
            return;

        // 根据参数，构造一个分享内容对象
        imageUrl = StringUtils.fmt(imageUrl, new Dictionary<string, string> {
            {"language", APIGame.languageManager.language}
        });

        Log.Debug("ShareImage:", platform, imageUrl);

        var content = new cn.sharesdk.unity3d.ShareContent();
        content.SetTitle("Tactical Monsters");
        content.SetText("Tactical Monsters");
        content.SetUrl("https://share.example/ShareInter");
        content.SetImageUrl(imageUrl);
        content.SetShareType((int) cn.sharesdk.unity3d.ContentType.Image);
        content.SetEnableClientShare(true);
        // 进行分享
        int rid = _shareSdk.ShareContent(platform, content);

        // Indexer assignment, so a repeated request id replaces any earlier callback instead of
        // throwing.
        _shareCallbacks[rid] = callback;
    }

    /// <summary>
    /// Builds a link-type share with a fixed title, text, image and target URL, then registers the
    /// callback the same way ShareImage does.
    /// </summary>
    static void ShareLink(cn.sharesdk.unity3d.PlatformType platform, Action<bool> callback) {
        if (!GameConfig.Channel.enabledShareSDK)
            return;

        Log.Debug("ShareLink:", platform);

        var content = new cn.sharesdk.unity3d.ShareContent();
        content.SetTitle("Tactical Monsters");
        content.SetText("Tactical Monsters");
        content.SetImageUrl("http://www.game.example/images/share_image.jpg");
        content.SetUrl("https://share.example/ShareInter");
        content.SetShareType((int) cn.sharesdk.unity3d.ContentType.Link);
        content.SetEnableClientShare(true);
        // 进行分享
        int rid = _shareSdk.ShareContent(platform, content);

        _shareCallbacks[rid] = callback;
    }
    
    /// <summary>
    /// Checks for the WeChat client only when the SDK is set. If the client is missing, the user
    /// sees a localized alert and the callback gets false at once, with no SDK request made.
    /// Otherwise the image goes to WeChatMoments.
    /// </summary>
    public static void ShareToWeChatMoment(string imageUrl, Action<bool> callback) {
        Log.Debug("ShareToWeChatMoment...");

        if (_shareSdk != null && !_shareSdk.IsClientValid(cn.sharesdk.unity3d.PlatformType.WeChat)) {
            Log.Debug("WeChat not installed.");
            UIUtils.ShowAlertTipWindow(APIGame.LOC_TEXT("SHARE_REQUIRED_WECHAT"));
            Utils.SafeInvoke(callback, false);
            return;
        }
        ShareImage(cn.sharesdk.unity3d.PlatformType.WeChatMoments, imageUrl, callback); // 微信朋友圈
    }

    /// <summary>
    /// Unlike the WeChat and Facebook paths, this does no installed-client check before sharing.
    /// </summary>
    public static void ShareToQQZone(string imageUrl, Action<bool> callback) {
        Log.Debug("ShareToQQZone...");

        ShareImage(cn.sharesdk.unity3d.PlatformType.QZone, imageUrl, callback); // QQ空间
    }

    /// <summary>
    /// Uses the same installed-client gate as ShareToWeChatMoment, but for Facebook, and is
    /// followed by a link share rather than an image share.
    /// </summary>
    public static void ShareToFacebook(string imageUrl, Action<bool> callback) {
        Log.Debug("ShareToFacebook...");

        if (_shareSdk != null && !_shareSdk.IsClientValid(cn.sharesdk.unity3d.PlatformType.Facebook)) {
            Log.Debug("Facebook not installed.");
            UIUtils.ShowAlertTipWindow(APIGame.LOC_TEXT("SHARE_REQUIRED_FACEBOOK"));
            Utils.SafeInvoke(callback, false);
            return;
        }
        ShareLink(cn.sharesdk.unity3d.PlatformType.Facebook, callback); // Facebook
    }

    public static void ShareToVKontakte(string imageUrl, Action<bool> callback) {
        Log.Debug("ShareToVKontakte...");

        ShareLink(cn.sharesdk.unity3d.PlatformType.VKontakte, callback); // VKontakte
    }

    /// <summary>
    /// Matches the language code exactly. For example, "zh-CN" goes to WeChat Moments and "ru-RU"
    /// goes to VKontakte. Any other value, including "zh-TW", falls through to Facebook.
    /// </summary>
    public static void Share(string imageUrl, Action<bool> callback) {
        var lang = APIGame.languageManager.language;
        if (lang == "zh-CN") {
            ShareToWeChatMoment(imageUrl, callback);
        } else if (lang == "ru-RU") {
            ShareToVKontakte(imageUrl, callback);
        } else {
            ShareToFacebook(imageUrl, callback);
        }
    }

    /// <summary>
    /// Reports true immediately when Facebook is already authorized. Otherwise it requests user
    /// info and parks the callback in _authCallbacks under that request id, to be settled by one of
    /// the two auth handlers.
    /// </summary>
    public static void AuthFacebook(Action<bool> callback) {
        if (_shareSdk == null) {
            Utils.SafeInvoke(callback, false);
            return;
        }
        if (_shareSdk.IsAuthorized(cn.sharesdk.unity3d.PlatformType.Facebook)) {
            Debug.Log("AuthFacebook - IsAuthorized.");
            callback(true);
        } else {
            Debug.Log("start auth...");
            int rid = _shareSdk.GetUserInfo(cn.sharesdk.unity3d.PlatformType.Facebook);
            _authCallbacks[rid] = callback;
        }
    }

    /// <summary>
    /// Logs the current Facebook auth info as JSON before revoking it, so the log shows what was
    /// cleared.
    /// </summary>
    public static void CancelFacebookAuth() {
        if (_shareSdk == null)
            return;
        var authInfo = _shareSdk.GetAuthInfo(cn.sharesdk.unity3d.PlatformType.Facebook);
        Debug.Log("CancelFacebookAuth:" + JsonUtility.ToJson(authInfo));
        _shareSdk.CancelAuthorize(cn.sharesdk.unity3d.PlatformType.Facebook);
    }

    /// <summary>
    /// Pending callbacks keyed by SDK request id. Each entry is removed once a result handler has
    /// invoked it, so a callback fires at most once per id.
    /// </summary>
    private static readonly Dictionary<int, Action<bool>> _authCallbacks = new Dictionary<int, Action<bool>>();
    private static readonly Dictionary<int, Action<bool>> _shareCallbacks = new Dictionary<int, Action<bool>>();

    private static void OnAuthResultHandler(int requestId, cn.sharesdk.unity3d.ResponseState state, cn.sharesdk.unity3d.PlatformType type, Hashtable result) {
        Debug.Log("OnAuthResultHandler:" + requestId + ", " + type + ", " + state);
        Action<bool> callback;
        if (_authCallbacks.TryGetValue(requestId, out callback) && callback != null) {
            callback(state == cn.sharesdk.unity3d.ResponseState.Success);
            _authCallbacks.Remove(requestId);
        }
    }

    /// <summary>
    /// Reads the same _authCallbacks map as OnAuthResultHandler, because AuthFacebook registers its
    /// GetUserInfo request there. Whichever handler reports that id first consumes the callback.
    /// </summary>
    private static void OnGetUserInfoHandler(int requestId, cn.sharesdk.unity3d.ResponseState state, cn.sharesdk.unity3d.PlatformType type, Hashtable result) {
        Debug.Log("OnGetUserInfoHandler:" + requestId + ", " + type + ", " + state);
        Action<bool> callback;
        if (_authCallbacks.TryGetValue(requestId, out callback) && callback != null) {
            callback(state == cn.sharesdk.unity3d.ResponseState.Success);
            _authCallbacks.Remove(requestId);
        }
    }

    /// <summary>
    /// Fail and Cancel both give false to the caller; the state only changes what is logged. On
    /// failure, the stack and msg entries of the result table are written to the error log.
    /// </summary>
    private static void OnShareResultHandler(int requestId, cn.sharesdk.unity3d.ResponseState state, cn.sharesdk.unity3d.PlatformType type, Hashtable result) {
        Debug.Log("OnShareResultHandler:" + requestId + ", " + state);
        if (state == cn.sharesdk.unity3d.ResponseState.Success) {
            Debug.Log("share successfully - share result :" + MiniJSON.jsonEncode(result));
        } else if (state == cn.sharesdk.unity3d.ResponseState.Fail) {
            Debug.LogError("fail! throwable stack = " + result["stack"] + "; error msg = " + result["msg"]);
        } else if (state == cn.sharesdk.unity3d.ResponseState.Cancel) {
            Debug.Log("cancel !");
        }
        Action<bool> callback;
        if (_shareCallbacks.TryGetValue(requestId, out callback) && callback != null) {
            callback(state == cn.sharesdk.unity3d.ResponseState.Success);
            _shareCallbacks.Remove(requestId);
        }
    }
}
