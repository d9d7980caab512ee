// Stand-in for the TGSDK ad mediation SDK (Together): no ad is ever ready, so preloading and showing answer through the failure callbacks.
using System;

namespace Together
{
    public static class TGSDK
    {
        private static bool _initialized;

        public static Action<string> PreloadAdSuccessCallback { get; set; }

        public static Action<string> PreloadAdFailedCallback { get; set; }

        public static Action<string> CPAdLoadedCallback { get; set; }

        public static Action<string> VideoAdLoadedCallback { get; set; }

        public static Action<string> AdShowSuccessCallback { get; set; }

        public static Action<string> AdShowFailedCallback { get; set; }

        public static Action<string> AdCompleteCallback { get; set; }

        public static Action<string> AdCloseCallback { get; set; }

        public static Action<string> AdClickCallback { get; set; }

        public static Action<string> AdRewardSuccessCallback { get; set; }

        public static Action<string> AdRewardFailedCallback { get; set; }

        public static void Initialize()
        {
            _initialized = true;
        }

        public static void PreloadAd()
        {
            if (PreloadAdFailedCallback != null)
            {
                PreloadAdFailedCallback(_initialized ? "no ad network is reachable" : "TGSDK is not initialized");
            }
        }

        public static bool CouldShowAd(string sceneId)
        {
            return false;
        }

        public static void ShowAd(string sceneId)
        {
            if (AdShowFailedCallback != null)
            {
                AdShowFailedCallback(sceneId);
            }
        }

        // No scene was loaded, so no scene parameter is known: each answers its default.
        public static int GetIntParameterFromAdScene(string sceneId, string key, int defaultValue)
        {
            return defaultValue;
        }

        public static float GetFloatParameterFromAdScene(string sceneId, string key, float defaultValue)
        {
            return defaultValue;
        }

        public static string GetStringParameterFromAdScene(string sceneId, string key, string defaultValue)
        {
            return defaultValue;
        }

        // No cross-promotion ad is loaded: no image, nothing to show or report.
        public static string GetCPImagePath(string sceneId)
        {
            return null;
        }

        public static void ShowCPView(string sceneId)
        {
        }

        public static void ReportCPClose(string sceneId)
        {
        }

        // The mediation test view has nothing to show without ad networks.
        public static void ShowTestView(string sceneId)
        {
        }
    }
}
