/*
 * Static bridge between game code and a native platform layer: several public methods log or
 * forward to private native-facing methods, and two MonoPInvokeCallback methods receive messages
 * and resume notices back. Incoming messages are decoded from JSON into TPSDKResult and routed by
 * type. Entrust requests are answered through SendMessage, and types not listed go to
 * SDKResultHandler. The terms alert keeps the caller's handler in a static field and reports the
 * chosen button through it later. GetIDFA keeps the first non-empty value from idfa().
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class NorrorixApple
{
    /// <summary>
    /// Null or empty means GetIDFA must ask idfa() again.
    /// </summary>
    private static string _idfa;

    private static string shouldAddProductId { get; set; }

    /// <summary>
    /// Only the latest ShowTermAlert caller is kept, so an earlier caller is not told the result.
    /// </summary>
    private static Action<bool> _termAlertHandler;

    /// <summary>
    /// Built once; the static field keeps this delegate reachable while native code may still call
    /// it.
    /// </summary>
    private static IntCallback _termAlertCallback;
    
    public delegate void StringCallback(string s);
    public delegate void VoidCallback();

    private static void initNorrorixApple(StringCallback callback, VoidCallback resumeCallback)
    {
    }

    private static void listenPaymentTransaction()
    {
    }

    private static void sendNorrorixAppleMessage(string action, string message)
    {
    }

    private static string checkAndClearResumeData()
    {
        return string.Empty;
    }

    private static void exitApplication()
    {
    }

    private static string idfa()
    {
        return string.Empty;
    }

    private static bool checkUrlSchemaIsAvailable(string urlSchema)
    {
        return false;
    }

    private static bool checkCameraPermission()
    {
        return false;
    }

    public delegate void IntCallback(int n);

    private static void showAlert(string title, string message, string buttonA, string buttonB, IntCallback handler)
    {
    }

    private static void requestReview()
    {
    }

    public static void Init()
    {
    }

    public static void ListenPaymentTransaction()
    {
        Log.Debug("ListenPaymentTransaction...");
        NorrorixApple.listenPaymentTransaction();
    }

    public static void SendMessage(string action, string message = "")
    {
        sendNorrorixAppleMessage(action, message);
    }

    public static string CheckAndClearResumeData()
    {
        return checkAndClearResumeData();
    }

    public static void ExitApplication() 
    {
        exitApplication();
    }

    public static string GetIDFA()
    {
        // An empty value is stored but is not treated as cached, so the next call asks again.
        if (!string.IsNullOrEmpty(_idfa)) return _idfa;
        var val = idfa();
        _idfa = val;
        return val;
    }
    
    public static bool CheckUrlSchemaIsAvailable(string urlSchema)
    {
        return checkUrlSchemaIsAvailable(urlSchema);
    }

    public static void ShowTermAlert(Action<bool> handler)
    {
        // Set before the alert is shown because OnTermAlertHandler calls it once a button is
        // chosen.
        _termAlertHandler = handler;
        
        APIGame.ddnaManager.SendGameFlow(
            "GAMEFLOW_TERM",
            "show",
            string.Empty, string.Empty);
        
        var title = APIGame.LOC_TEXT("TERM_ALERT_TITLE");
        var text = APIGame.LOC_TEXT_N("TERM_ALERT_CONTENT");
        var buttonA = APIGame.LOC_TEXT("ALERT_BUTTON_OK");
        var buttonB = APIGame.LOC_TEXT("TERM_ALERT_BUTTON_TERM");
        if (_termAlertCallback == null)
        {
            _termAlertCallback = new IntCallback(OnTermAlertHandler);
        }
        showAlert(title, text, buttonA, buttonB, _termAlertCallback);
    }
    
    public static void ShowAlert(string title, string content, string button)
    {
        showAlert(title, content, button, null, null);
    }
    
    /// <summary>
    /// Entry point for native messages; a message that decodes to null is dropped in
    /// MessageHandler.
    /// </summary>
    [MonoPInvokeCallback(typeof(StringCallback))]
    private static void NorrorixAppleCallback(string message)
    {
        Log.Debug("Received NorrorixApple message:", message);
        MessageHandler(JSON.Decode<TPSDKResult>(message));
    }

    [MonoPInvokeCallback(typeof(VoidCallback))]
    private static void NorrorixAppleResumeCallback()
    {
        Log.Debug("Received NorrorixApple resume message!");
        SDKResultHandler.Resume(string.Empty);
    }

    /// <summary>
    /// Index 0 sends the ok flow event, records prefs_key_term_passed as 1, saves PlayerPrefs at
    /// once and reports true. Index 1 sends detail, calls UIUtils.ShowHelpShift(13) and reports
    /// false. Any other index does nothing, and the handler is not called.
    /// </summary>
    private static void OnTermAlertHandler(int btnIndex)
    {
        switch (btnIndex)
        {
            case 0:
                APIGame.ddnaManager.SendGameFlow(
                    "GAMEFLOW_TERM",
                    "ok",
                    string.Empty, string.Empty);
                
                PlayerPrefs.SetInt("prefs_key_term_passed", 1);
                PlayerPrefs.Save();
                _termAlertHandler(true);
                break;
            case 1:
                APIGame.ddnaManager.SendGameFlow(
                    "GAMEFLOW_TERM",
                    "detail",
                    string.Empty, string.Empty);
                
                UIUtils.ShowHelpShift(13);
                _termAlertHandler(false);
                break;
        }
    }

    private static void MessageHandler(TPSDKResult sdkResult)
    {
        if (sdkResult == null)
        {
            return;
        }

        // Each of the three entrust types hands the GameUtil result back with action
        // EntrustDashBoard, whatever the request type. Dismiss and reward also need at least one
        // message entry, and index 0 is the one passed on.
        if (sdkResult.type == "EntrustDashBoard")
        {
            GameUtil.IWatchEntrusts(data => {
                SendMessage("EntrustDashBoard", data);
            });
        }
        else if (sdkResult.type == "DismissEntrustTask")
        {
            GameUtil.IWatchDismissEntrustTask(sdkResult.message[0], data => {
                SendMessage("EntrustDashBoard", data);
            });
        }
        else if (sdkResult.type == "RewardEntrustTask") {
            GameUtil.IWatchRewardEntrustTask(sdkResult.message[0], data => {
                SendMessage("EntrustDashBoard", data);
            });
        }
        else if (sdkResult.type == "shouldAddPayment")
        {
            // Only the first message entry is kept before CheckShouldAddPaymentProduct runs.
            shouldAddProductId = Utils.First(sdkResult.message);
            Log.Debug("shouldAddProductId:", shouldAddProductId);
            CheckShouldAddPaymentProduct();
        }
        else
        {
            SDKResultHandler.HandlerReal(sdkResult);
        }
    }

    public static bool CheckCameraPermission()
    {
        return checkCameraPermission();
    }

    public static void RequestReview()
    {
        requestReview();
    }
    
    public static void CheckShouldAddPaymentProduct()
    {
    }
}
