using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;

/// <summary>
/// Game-wide helpers: checking server answers, device facts, and the session state the start of the game sets up.
/// </summary>
public static partial class GameUtil
{
    // Server error codes that end the session: re-enter through the master server, or log out.
    private const int ERROR_RE_ENTER = 9988;
    private static readonly int[] ERROR_LOGOUT = { 1000, 1008, 9014 };

    private const string RESUME_DATA_SEPARATOR = "|";
    private const string PREFS_KEY_BIND_GUEST_ASKED = "PREFS_KEY_BIND_GUEST_ASKED_";

    // Iap options whose purchase is under way, by option id.
    public static readonly Dictionary<int, bool> InPurchasingIap = new Dictionary<int, bool>();

    private static readonly List<ActorChest> _promotionResultBoxes = new List<ActorChest>();

    #region Server answers

    /// <summary>
    /// True when the server answered with success; the result's side effects are then applied to the session.
    /// Otherwise the error is shown (a toast, or an alert with isShowErrorView), a network failure offers to send
    /// the request again (or is only a toast with netErrorToast / without the default alert strategy), and the
    /// session-ending codes re-enter the game or log out.
    /// checkAvailable also needs a message in the answer; throwError and isShowError show the error like isShowError.
    /// </summary>
    public static bool CheckResponse(ServiceResponse response, bool isShowError = true, bool netErrorToast = false,
        bool isShowErrorView = false, bool checkAvailable = false, bool throwError = false,
        bool useDefaultAlertStrategy = true, bool checkBadNameResult = false)
    {
        if (response == null)
        {
            return false;
        }

        if (response.ok)
        {
            IResult result = response.message as IResult;
            if (result != null)
            {
                result.Apply();
            }
            return !checkAvailable || response.message != null;
        }

        ServiceError error = response.error ?? new ServiceError(ServiceResponse.NETWORK_ERROR);
        Log.Error("CheckResponse got error:", Utils.ToSafeString(error));
        bool showError = isShowError || throwError || isShowErrorView || checkBadNameResult;

        if (response.IsNetWorkError())
        {
            if (netErrorToast || !useDefaultAlertStrategy)
            {
                Toast.Show(APIGame.LOC_TEXT("RETRY_NETWORK_ERROR"));
            }
            else
            {
                UIUtils.ShowRetryAlert(delegate(bool retry)
                {
                    if (retry && GameService.Retry(response))
                    {
                        HUDView.Show();
                    }
                });
            }
            return false;
        }

        if (error.errorCode == ERROR_RE_ENTER)
        {
            LoginAsync.ReEnterFromMaster();
            return false;
        }

        if (ERROR_LOGOUT.Contains(error.errorCode))
        {
            if (showError)
            {
                UIUtils.ShowErrorToast(error);
            }
            LoginAsync.Logout();
            return false;
        }

        if (showError)
        {
            if (isShowErrorView)
            {
                UIUtils.ShowErrorAlert(error);
            }
            else
            {
                UIUtils.ShowErrorToast(error);
            }
        }
        return false;
    }

    // Chests a purchase brought (the "chest" message of a result), kept until they are shown.
    public static void AddPromotionResultBox(List<ActorChest> chests)
    {
        if (chests != null)
        {
            _promotionResultBoxes.AddRange(chests);
        }
    }

    // The server asked for a restart ("restart" message): check the version and resources again;
    // a forced update is alerted, new resource packages take the game back through the loading screen.
    public static void CheckVersion()
    {
        Hotfix.Check(delegate(Tuple<Version, List<ResourcePackage>> tuple)
        {
            if (tuple == null)
            {
                return;
            }
            if (tuple.First != null)
            {
                Hotfix.AlertHotfix(tuple.First);
            }
            else if (!tuple.Second.IsEmpty())
            {
                APIGame.Instance().hotfixTuple = tuple;
                BackToMainLoading(true);
            }
        });
    }

    #endregion

    #region Device

    public static string GetUDID()
    {
        return SystemInfo.deviceUniqueIdentifier;
    }

    // The device id the Braleza channel reports.
    public static string GetBralezaUDID()
    {
        return GetUDID();
    }

    public static string GetDeviceModel()
    {
        return SystemInfo.deviceModel;
    }

    // Finds the device's IPv4 address and keeps it in GameData.UserIP.
    public static void GetUserIp()
    {
        try
        {
            IPAddress address = Dns.GetHostAddresses(Dns.GetHostName())
                .FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork && !IPAddress.IsLoopback(a));
            GameData.UserIP = address != null ? address.ToString() : IPAddress.Loopback.ToString();
        }
        catch (Exception e)
        {
            Log.Error("GetUserIp got exception:", e.Message);
        }
    }

    #endregion

    #region Start of the game

    // Back to the loading screen (closing what is open): with showUpdate the full start (resource check,
    // announcement, data load, login); without it the screen only waits for the login under way.
    public static void BackToMainLoading(bool showUpdate = false)
    {
        if (!(APIGame.viewManager.GetStackTopView() is MainLoadingView))
        {
            APIGame.viewManager.PopAllView();
        }
        APIGame.moduleManager.DispaterEventToModule("LoginModule", "MainLoading_show", Tuple.Create(showUpdate, false));
    }

    // The server urls of one service are a list; the one for the player's language is taken
    // (an url naming the language or its region), else the first.
    public static string SelectServerUrlByLanguage(string[] urls)
    {
        if (urls == null || urls.Length == 0)
        {
            return string.Empty;
        }
        string language = APIGame.languageManager.language;
        if (!string.IsNullOrEmpty(language))
        {
            string lower = language.ToLowerInvariant();
            string region = lower.Contains("-") ? lower.Substring(lower.IndexOf('-') + 1) : lower;
            foreach (string url in urls)
            {
                string u = url.ToLowerInvariant();
                if (u.Contains(lower) || u.Contains("." + region + ".") || u.Contains("/" + region + "/"))
                {
                    return url;
                }
            }
        }
        return urls[0];
    }

    // The shop's dashboard of the entry; the store's offers are loaded with it, so that the screens that sell them
    // (the membership, the shop's cells) know them before the shop opens.
    public static void SetShopDashboard(ActorShopDashboard dashboard)
    {
        GameData.initialBean.shopDashboard = dashboard;
        if (dashboard != null)
        {
            dashboard.Notify(ActorShopDashboard.SHOP_DASHBOARD_CHANGED);
            LoadShopOptions(-1, null);
        }
    }

    public static void SetEntrustTaskDashboard(ActorEntrustTaskDashboard dashboard)
    {
        GameData.actorEntrustTaskDashboard = dashboard;
    }

    // The membership dashboard of the entry comes after the main city opened: its member button is refreshed.
    public static void SetMemberShipDashboard(MembershipDashboard dashboard)
    {
        GameData.membershipDashboard = dashboard;
        if (dashboard != null && GameData.actor != null)
        {
            GameData.actor.membershipTime = dashboard.membershipTime;
            Game.DispatchEvent("MEMBERSHIP_SYNC");
        }
    }

    // Milliseconds until each accepted entrust task is done (for the local notifications).
    public static List<long> EntrustTimeList()
    {
        List<long> times = new List<long>();
        ActorEntrustTaskDashboard dashboard = GameData.actorEntrustTaskDashboard;
        if (dashboard == null || dashboard.tasks == null)
        {
            return times;
        }
        foreach (ActorEntrustTaskVO taskVo in dashboard.tasks.Values)
        {
            if (taskVo == null || taskVo.task == null || taskVo.acceptTime <= 0 || taskVo.failure)
            {
                continue;
            }
            long left = taskVo.acceptTime + taskVo.task.duration - TimeUtil.ServerMilliseconds;
            if (left > 0)
            {
                times.Add(left);
            }
        }
        return times;
    }

    // Which game functions are open for the actor, by code.
    public static void RefreshFunctionActiveStatus()
    {
        Dictionary<string, bool> status = new Dictionary<string, bool>();
        Dictionary<string, GameFunction> functions = DataHelper.GetGameFunctions();
        if (functions != null)
        {
            foreach (KeyValuePair<string, GameFunction> pair in functions)
            {
                status[pair.Key] = pair.Value != null && pair.Value.CheckActive();
            }
        }
        GameData.functionActiveStatus = status;
    }

    public static bool GetFunctionActiveStatus(string code)
    {
        if (GameData.functionActiveStatus == null)
        {
            RefreshFunctionActiveStatus();
        }
        bool active;
        return GameData.functionActiveStatus.TryGetValue(code, out active) && active;
    }

    // A channel that is not a full package has resource packages left to fetch after the start.
    public static bool CheckExtensionPackagesDownload()
    {
        return !GameConfig.Channel.fullPackage && GetExtensionPackages().Count > 0;
    }

    public static void CheckExtensionPackagesDownloadReal()
    {
        APIGame.viewManager.ShowView<ExtensionDownloadView>(GetExtensionPackages());
    }

    // The packages of the resource check that are fetched by hand (not at start).
    private static List<ResourcePackage> GetExtensionPackages()
    {
        List<ResourcePackage> packages = new List<ResourcePackage>();
        var hotfixTuple = APIGame.Instance().hotfixTuple;
        if (hotfixTuple == null || hotfixTuple.Second.IsEmpty())
        {
            return packages;
        }
        bool sizeExceedLimit;
        bool storageLackSpace;
        List<string> manualResPkgs;
        Hotfix.FixedStatus(hotfixTuple.Second, out sizeExceedLimit, out storageLackSpace, out manualResPkgs);
        foreach (ResourcePackage package in hotfixTuple.Second)
        {
            if (manualResPkgs != null && manualResPkgs.Contains(package.pack))
            {
                packages.Add(package);
            }
        }
        return packages;
    }

    // The player's profile, once per entry into the game.
    public static void SendProfileTODDNA()
    {
        Actor actor = GameData.actor;
        if (actor == null)
        {
            return;
        }
        APIGame.ddnaManager.SendUserAction("profile", "entergame", actor.id.ToString(), actor.level.ToString(), APIGame.languageManager.language);
    }

    // A guest of a channel with account binding is asked once (per actor) to bind the account.
    public static void CheckBindGuest()
    {
        MSGameUserInitData initData = GameData.msInitData;
        if (!GameConfig.Channel.showBind || initData == null || initData.gameUser == null || !initData.gameUser.guest)
        {
            return;
        }
        string key = PREFS_KEY_BIND_GUEST_ASKED + LoginAsync.game_actorId;
        if (PlayerPrefs.HasKey(key))
        {
            return;
        }
        PlayerPrefs.SetInt(key, 1);
        PlayerPrefs.Save();

        TipContent content = TipContent.CreateTodoTip(APIGame.LOC_TEXT("BIND_GUEST_TIP"),
            APIGame.LOC_TEXT("CHOOSE_LANGUAGE_003"), APIGame.LOC_TEXT("CHOOSE_LANGUAGE_004"));
        SmallWindowView.Show(content, delegate(AlertDialog type)
        {
            if (type == AlertDialog.OK)
            {
                LoginAsync.Bind();
            }
        });
    }

    // The payload of a local notification: whose it is and what it opens.
    public static string EncodeResumeData(string openId, string activity)
    {
        return openId + RESUME_DATA_SEPARATOR + activity;
    }

    public static void DecodeResumeData(string data, out string openId, out string activity)
    {
        openId = string.Empty;
        activity = string.Empty;
        if (string.IsNullOrEmpty(data))
        {
            return;
        }
        int index = data.IndexOf(RESUME_DATA_SEPARATOR, StringComparison.Ordinal);
        if (index < 0)
        {
            activity = data;
            return;
        }
        openId = data.Substring(0, index);
        activity = data.Substring(index + RESUME_DATA_SEPARATOR.Length);
    }

    // A loading tip for the condition, drawn by the tips' weights.
    public static string GetTipsMessage(string condition)
    {
        List<LoadingTip> tips = DataHelper.GetTips(condition);
        if (Utils.IsEmpty(tips))
        {
            return string.Empty;
        }
        int total = 0;
        foreach (LoadingTip tip in tips)
        {
            total += Math.Max(tip.weight, 0);
        }
        if (total <= 0)
        {
            return tips[UnityEngine.Random.Range(0, tips.Count)].tip;
        }
        int value = UnityEngine.Random.Range(0, total);
        foreach (LoadingTip tip in tips)
        {
            value -= Math.Max(tip.weight, 0);
            if (value < 0)
            {
                return tip.tip;
            }
        }
        return tips[tips.Count - 1].tip;
    }

    #endregion
}
