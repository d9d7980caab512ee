/*
 * Wraps the Together TGSDK ad SDK behind IAd. Init starts the SDK, sets a logging handler for each
 * SDK callback and then asks it to preload ads. A successful preload stores the comma-separated
 * scene list and copies one scene into sceneId, which IsReady, Show and ShowTestView all use, so
 * none of them can work before that callback has run. Reward results go to the single delegate set
 * through SetRewardCallBack.
 */
using System.Text.RegularExpressions;
using System;
using UnityEngine;

public class AdYomob : IAd
{
    /// <summary>
    /// Scene ids from the last successful preload; null until then.
    /// </summary>
    private string[] scenes;
    /// <summary>
    /// Index copied into sceneId by RefreshSceneId; it keeps its default of 0 here, so the first
    /// scene is picked.
    /// </summary>
    private int sceneIndex;
    private string sceneId;
    /// <summary>
    /// Only one listener is held: a later SetRewardCallBack replaces it, and while it is null
    /// reward results are only logged.
    /// </summary>
    private Action<bool> rewardCallBack;

    public AdYomob()
    {

    }

    public void Init()
    {
        Together.TGSDK.Initialize();

        Log("Yomob Init!");

        // The handlers are set before the PreloadAd call at the end of Init, so a handler is in
        // place when the preload result comes back.
        Together.TGSDK.PreloadAdSuccessCallback = msg =>
        {
            Log("PreloadAdSuccessCallback : " + msg);
            // For example "s1,s2" gives {"s1","s2"}, and with sceneIndex 0 the refresh below picks
            // "s1".
            scenes = Regex.Split(msg, ",", RegexOptions.IgnoreCase);
            foreach (string scene in scenes)
            {
                Log(string.Format("TGSDK Scene [{0}] Parameter [intParam] = {1}", scene, Together.TGSDK.GetIntParameterFromAdScene(scene, "intParam", -44)));
                Log(string.Format("TGSDK Scene [{0}] Parameter [floatParam] = {1}", scene, Together.TGSDK.GetFloatParameterFromAdScene(scene, "floatParam", -44.44f)));
                Log(string.Format("TGSDK Scene [{0}] Parameter [stringParam] = {1}", scene, Together.TGSDK.GetStringParameterFromAdScene(scene, "stringParam", "NONE")));
                Log(string.Format("TGSDK Scene [{0}] Parameter [imageParam] = {1}", scene, Together.TGSDK.GetStringParameterFromAdScene(scene, "imageParam", string.Empty)));
            }
            RefreshSceneId();
        };

        Together.TGSDK.PreloadAdFailedCallback = msg =>
        {
            Log("PreloadAdFailedCallback : " + msg);
        };

        Together.TGSDK.CPAdLoadedCallback = msg =>
        {
            Log("CPAdLoadedCallback : " + msg);
        };

        Together.TGSDK.VideoAdLoadedCallback = msg =>
        {
            Log("VideoAdLoadedCallback : " + msg);
        };

        Together.TGSDK.AdShowSuccessCallback = msg =>
        {
            Log("AdShowSuccessCallback : " + msg);
        };


        Together.TGSDK.AdShowFailedCallback = msg =>
        {
            Log("AdShowFailedCallback : " + msg);
        };

        Together.TGSDK.AdCompleteCallback = msg =>
        {
            Log("AdCompleteCallback : " + msg);
        };

        Together.TGSDK.AdCloseCallback = msg =>
        {
            Log("AdCloseCallback : " + msg);
        };

        Together.TGSDK.AdClickCallback = msg =>
        {
            Log("AdClickCallback : " + msg);
        };

        Together.TGSDK.AdRewardSuccessCallback = msg =>
        {
            Log("AdRewardSuccessCallback : " + msg);
            // Reward success and failure are the only callbacks that reach game code; all the
            // others just log.
            if (rewardCallBack != null) rewardCallBack(true);
        };

        Together.TGSDK.AdRewardFailedCallback = msg =>
        {
            Log("AdRewardFailedCallback : " + msg);
            if (rewardCallBack != null) rewardCallBack(false);
        };

        Together.TGSDK.PreloadAd();
    }

    public void Log(string message)
    {
        Debug.Log("[TGSDK-Unity]  " + message);
    }

    public bool IsReady()
    {
        // All three checks must pass: a scene is loaded, the SDK can show it, and the activity
        // reports read-storage permission as 0 (granted); any other value returns false.
        if (String.IsNullOrEmpty(sceneId))
        {
            return false;
        }

        bool canShow = Together.TGSDK.CouldShowAd(sceneId);

        if (!canShow)
        {
            return false;
        }

        int hasPermission = APIGame.currentActivity.Call<int>("hasGrantedPermission",
                                                   new object[] { "android.permission.READ_EXTERNAL_STORAGE" });

        if (hasPermission != 0)
            return false;

        return true;
    }

    public void SetRewardCallBack(Action<bool> _rewardCallBack)
    {
        rewardCallBack = _rewardCallBack;
    }

    private void RefreshSceneId()
    {
        if (scenes != null && scenes.Length > 0)
        {
            // When scenes is still null, sceneId keeps its earlier value.
            sceneId = scenes[sceneIndex];
        }
    }

    public void Show()
    {
        // When the scene has a CP image, that view is shown and its close reported before the main
        // ad; otherwise only a log line is written.
        if (Together.TGSDK.CouldShowAd(sceneId))
        {
            string cpImagePath = Together.TGSDK.GetCPImagePath(sceneId);
            if (cpImagePath != null)
            {
                Log("cpImagePath : " + cpImagePath);
                Together.TGSDK.ShowCPView(sceneId);
                Together.TGSDK.ReportCPClose(sceneId);
            }
            Together.TGSDK.ShowAd(sceneId);
        }
        else
        {
            Log("Scene " + sceneId + " could not to show");
        }
    }

    public void ShowTestView()
    {
        string sceneId = this.sceneId;
        Together.TGSDK.ShowTestView(sceneId);
    }
}
