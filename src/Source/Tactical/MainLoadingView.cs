/*
 * Drives the loading screen from start-up to entering the game: it waits for the asset load and
 * the hotfix check, downloads resource packages when needed, shows announcements, loads data, logs
 * in and preloads UI panels while moving a progress slider. Login results reach it through static
 * LoginAsync callbacks set in Init, and EnterGame runs only after the login data, the asset
 * preload and any pending CG are all done, so whichever finishes last goes on. Entering the game
 * applies the server dashboards, switches modules and queues follow-up popups through QueueAction,
 * where each popup reports back through a one-shot "_over" event. On the first entry it also
 * registers handlers that build local notification schedules.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using gameObjectFactory;
using assetManager;
using superFunction;
using assetBundleManager;

public class MainLoadingView : BaseView
{
    /// <summary>
    /// Resource name of the panel prefab this view is built from.
    /// </summary>
    public const string UI_RES_NAME = "MainLoadingPanel";

    private Slider _slider;
    private Text _sliderText;
    private Image _background;

    private Text _versionText;

    private UIText _tipText;

    private UIButton _help;
    private UIButton _bgButton;

    /// <summary>
    /// Counts taps on the version label; it resets to 0 on every third tap and each time the view
    /// is entered.
    /// </summary>
    private int _versionClickCount;
    /// <summary>
    /// One of the three gates in EnterGame; set only when PreloadAssets finishes and cleared again
    /// when StartRealLoading begins.
    /// </summary>
    private bool _loadAssetsCompleted;
    /// <summary>
    /// While true, EnterGame returns early; PlayCGEnd clears it and retries entry.
    /// </summary>
    private bool _needPlayGameCG;
    /// <summary>
    /// Handle of the SlowRunSlider coroutine; null means it is not running, which keeps
    /// PreloadAssets from starting a second one.
    /// </summary>
    private Coroutine _slowRunSlider;

    public override void Init()
    {
        base.Init();
        viewParams.viewType = ViewType.MODAL_WINDOW_SCENE;

        InitCompnent();

        // These are single-slot static assignments, so the most recent view to run Init receives
        // every LoginAsync callback.
        LoginAsync.loginStartCallBack = LoginStart;
        LoginAsync.loginOverCallBack = LoginOver;
        LoginAsync.loginChangeAccountCallBack = LoginChangeAccount;
        LoginAsync.authOverCallBack = AuthOver;
        LoginAsync.bindOverCallBack = BindOver;
        LoginAsync.bindChangeAccountCallBack = BindChangeAccount;
        // For this one channel source the logout-change-account and loading-HUD callbacks are left
        // unassigned.
        if (GameConfig.Channel.source != GameConfig.Source.BRALEZA)
        {
            LoginAsync.logoutChangeAccountCallBack = LogoutChangeAccount;
            LoginAsync.showAndHideLoadingCallBack = ShowAndHideLoading;
        }
        LoginAsync.bindConfirmCallBack = BindConfirm;

        // Closing the message socket on logout pairs with the Connect call in EnterGameReal.
        APIGame.eventManager.Register(EventNotifyType.ACTOR_LOGOUT, OnLogout);
    }

    private void ShowAndHideLoading(bool _b)
    {
        if (_b) {
            HUDView.Show ();
        }
        else {
            HUDView.Remove ();
        }
    }

    private void LoginStart()
    {
        GameUtil.BackToMainLoading();
    }

    /// <summary>
    /// Stores the login result, then waits for SelectUrls to finish before trying to enter, so
    /// server URLs are in place before EnterGameReal connects the message socket.
    /// </summary>
    private void LoginOver(InitialBean _result)
    {
        GameData.initialBean = _result;
        AppsFlyer.setCustomerUserID(GameData.actorId.ToString());
        GameData.initialBean.SelectUrls(() =>
        {
            if (APIGame.getDeviceToken)
            {
                APIGame.SendDeviceToken();
            }
            if (GameConfig.Channel.source == GameConfig.Source.GOOGLE)
            {
                var status = GameData.actor.actorStatus;
                if (status.guideIndex != -1)
                {
                    try
                    {
                        // The cookie is read and then cleared right away, so a non-empty value is
                        // acted on only once.
                        var cookie = GooglePlayInstant.CookieApi.GetInstantAppCookie();
                        GooglePlayInstant.CookieApi.SetInstantAppCookie(string.Empty);

                        Log.Debug("GooglePlayInstant cookie:", cookie);
                        if (!string.IsNullOrEmpty(cookie))
                        {
                            // Raises guideIndex to at least 32 and never lowers it: 10 becomes 32,
                            // while 40 stays 40.
                            status.guideIndex = Math.Max(status.guideIndex, 32);
                            status.Refresh();
                        }
                    }
                    catch (GooglePlayInstant.CookieApi.CookieApiException x)
                    {
                        // A cookie failure is only logged; EnterGame below still runs.
                        Log.Error("GooglePlayInstant.CookieApi.CookieApiException:", x.Message);
                    }
                }
            }
            EnterGame();
        });
    }

    public static bool hasEnterGame { get; private set; }

    /// <summary>
    /// tempCount starts at 1 so the bundle is not unloaded while the loop is still adding preloads,
    /// even if a preload calls back at once. With 3 assets it reaches 4; the three preload
    /// callbacks plus the final call below bring it to 0 and unload "panel2". With no assets, the
    /// final call alone unloads it.
    /// </summary>
    private void GetPanel2(AssetBundle _ab)
    {
        var names = _ab.GetAllAssetNames();
        var tempCount = 1;
        Action callBack = () =>
        {
            tempCount--;
            if (tempCount == 0)
            {
                AssetBundleManager.Instance.Unload("panel2");
            }
        };
        for (var i = 0; i < names.Length; i++)
        {
            var assetName = AssetManagerDataFactory.GetAssetNameByPath(names[i]);
            tempCount++;
            GameObjectFactory.Instance.PreloadGameObject(assetName, callBack);
            // Hold keeps each preloaded object after the bundle itself is unloaded.
            GameObjectFactory.Instance.Hold(assetName);
        }
        callBack();
    }
    
    private void LoadOtherResource()
    {
        AssetBundleManager.Instance.Load("panel2", GetPanel2);
    }
    /// <summary>
    /// Called from LoginOver, from the PreloadAssets completion and from PlayCGEnd; only the call
    /// that finds all three conditions met goes on, and the earlier ones return quietly.
    /// </summary>
    private void EnterGame()
    {
        Log.Debug("EnterGame:", GameData.initialBean, !_loadAssetsCompleted, _needPlayGameCG);
        if (GameData.initialBean == null || !_loadAssetsCompleted || _needPlayGameCG)
        {
            return;
        }

        // Checks three things: the Google channel, a zh-CN language setting, and an actor created
        // less than 900000 ms (15 minutes) before the current server time.
        if (GameConfig.Channel.source == GameConfig.Source.GOOGLE && 
            TimeUtil.ServerMilliseconds - GameData.actor.createTime < 900000 &&
            APIGame.languageManager.language == "zh-CN")
        {
            var content = TipContent.CreateTodoWithHelpTip(APIGame.LOC_TEXT("GOOGLE_TIP_000"), 
                APIGame.LOC_TEXT("TASK_UNCOMPLETED_002"), 
                APIGame.LOC_TEXT("BUTTON_007"), 
				APIGame.LOC_TEXT("MAIN_CITY_004"));
            // OK opens an external page and Cancel enters directly. The third choice only opens
            // help, and EnterGameReal is not called from it.
            SmallWindowView.Show(content, type =>
                {
                    switch (type)
                    {
                        case AlertDialog.OK:
                            Application.OpenURL("https://www.apps-mirror.example/cnapk.html");
                            EnterGameReal();
                            break;
                        case AlertDialog.Cancel:
                            EnterGameReal();
                            break;
                        default:
                            UIUtils.ShowHelpShift(Shift.SDKReributions);
                            break;
                    }
                });
        }
        else
        {
            EnterGameReal();
        }
    }

    /// <summary>
    /// Needs GameData.initialBean to be set. Dashboards from the login result go into the view
    /// models before the loading view is hidden and the main city is shown. The remaining data
    /// arrives later through GetInitData.
    /// </summary>
    private void EnterGameReal()
    {
        APIGame.messageSocket.Connect(GameData.initialBean.messageSocketUrl);
        APIGame.sdk.SetExtData("1");
        APIGame.sdk.SetExtData("3");
        APIGame.ddnaManager.SendGameFlow("GAMEFLOW_ENTER_GAME", GameData.actor.id.ToString(), GameData.actor.name, string.Empty);
        FBAnalytics.LogAchievedLevelEvent();
        GameData.actor.Notify("ACTOR_CHANGED");
        GameUtil.InPurchasingIap.Clear();
        GameUtil.GetUserIp();
        Game.DispatchEvent("EVENT_AMAZON_START");
        if (!APIGame.isManualTurnOnLog)
        {
            APIGame.TurnOffRecordLog();
        }

        GameUtil.SetShopDashboard(GameData.initialBean.shopDashboard);
        APIGame.viewModelManager.endlessWarModel.SetDashboard(GameData.initialBean.endlessDashboard);
        APIGame.viewModelManager.guildViewModel.SetDashboard(GameData.initialBean.guildDashboard);
        GameUtil.SetEntrustTaskDashboard(GameData.initialBean.entrustTaskDashboard);
        APIGame.viewModelManager.trialViewModel.InitOverReal(GameData.initialBean.trialDashboard);
        APIGame.viewModelManager.headerViewModel.SetActivity(GameData.initialBean.events);

        // Asynchronous; GetInitData fills the mine, membership and arena data when the response
        // arrives.
        GameService.GetPostInitialData(GetInitData);
        if (GameData.initialBean.pvpDashboard != null)
        {
            APIGame.viewModelManager.rankListViewModel.GetGroupRankList(GameData.initialBean.pvpDashboard.actorSeason.id, false, false);
        }
        Trigger.Init();
        CommandFactory.Init();
        GameUtil.RefreshFunctionActiveStatus();
        APIGame.moduleManager.DispaterEventToModule("LoginModule", "MainLoading_hide");
        APIGame.moduleManager.DispaterEventToModule("HeaderModule", "HeaderModule_show");
        APIGame.moduleManager.DispaterEventToModule("LoginModule", "MainCity_show");
        APIGame.moduleManager.DispaterEventToModule("LoginModule", "GameProduceView_show");
        // When extension packages must be downloaded, that step is queued ahead of
        // ContinueLadderCombat. The queue moves on only when the download view raises
        // "ExtensionDownloadView_over" and QueueOver calls Over.
        if (GameUtil.CheckExtensionPackagesDownload())
        {
            SuperFunction.Instance.AddOnceEventListener(APIGame.Instance().gameObject,
                "ExtensionDownloadView_over",
                QueueOver);
            QueueAction.Instance.Add(GameUtil.CheckExtensionPackagesDownloadReal);
        }
        QueueAction.Instance.Add(ContinueLadderCombat);

        GameUtil.SendProfileTODDNA();
        GuideWeakManager.Clear();
        GuideManager.CheckGameGuide();
        GuideWeakManager.eventGo.AddComponent<GuideWeakManager>();
        MessageSystem.Start();

        // hasEnterGame is static and set only here, so the notification component and its handlers
        // are added once per process even if the player logs in again.
        if(!hasEnterGame)
        {
            hasEnterGame = true;
            Debug.Log("entergame!!!!!!!!!!!!");
            LocalNotificationManager.eventGo.AddComponent<LocalNotificationManager>();
            SuperFunction.Instance.AddEventListener<bool, long>(LocalNotificationManager.eventGo, "localNotificationManagerCheckTimeEventName", LocalNotificationCheckTime);
            SuperFunction.Instance.AddEventListener<List<LocalNotificationManager.LocalNotificationData>>(LocalNotificationManager.eventGo, "localNotificationManagerEventName", CheckEntrustNotification);
            SuperFunction.Instance.AddEventListener<List<LocalNotificationManager.LocalNotificationData>>(LocalNotificationManager.eventGo, "localNotificationManagerEventName", CheckPrizeNotification);
            SuperFunction.Instance.AddEventListener<List<LocalNotificationManager.LocalNotificationData>>(LocalNotificationManager.eventGo, "localNotificationManagerEventName", CheckArenaNotification);
            SuperFunction.Instance.AddEventListener<List<LocalNotificationManager.LocalNotificationData>>(LocalNotificationManager.eventGo, "localNotificationManagerEventName", CheckGuildDonationNotification);
        }
    }

    /// <summary>
    /// Both fields of mineArenaViewModel are filled through SetDashboard overloads. A failed check
    /// or a message of another type leaves these view models unchanged.
    /// </summary>
    private void GetInitData(ServiceResponse _response)
    {
        if (GameUtil.CheckResponse(_response, true, true))
        {
            var result = _response.message as Result<PostInitialDataVO>;
            if (result != null)
            {
                var initialDataVO = result.result;
                APIGame.viewModelManager.mineArenaViewModel.SetDashboard(initialDataVO.mineDashboard);
                APIGame.viewModelManager.mineArenaViewModel.SetDashboard(initialDataVO.mineCombatHistories);
                GameUtil.SetMemberShipDashboard(initialDataVO.membership);
                APIGame.viewModelManager.arenaViewModel.InitializeArenaData(initialDataVO.arenaDashboard);
            }
        }
    }

    public void OnLogout(object obj)
    {
        Log.Debug("Logout...");
        APIGame.messageSocket.Close();
    }

    /// <summary>
    /// Reads the resume data stored by the SDK, which the notification builders below write through
    /// EncodeResumeData. It acts only when the encoded id matches the current actor. "entrust" and
    /// "arena" open a path and return true, and any other activity returns false.
    /// </summary>
    public static bool ResumeAndRedirect()
    {
        var data = SDKResultHandler.GetResumeData();
        if (!string.IsNullOrEmpty(data))
        {
            string openId, activity;
            GameUtil.DecodeResumeData(data, out openId, out activity);
            if (openId == LoginAsync.game_actorId)
            {
                switch (activity)
                {
                    case "entrust":
                        GameUtil.GoToPath("openEntrust");
                        return true;
                    case "arena":
                        GameUtil.GoToPath("openLadder");
                        return true;
                }
            }
        }
        return false;
    }
    /// <summary>
    /// Shared one-shot listener target: when a queued view raises its "_over" event, this advances
    /// QueueAction to the next entry.
    /// </summary>
    void QueueOver(int _index)
    {
        QueueAction.Instance.Over();
    }
    /// <summary>
    /// Clears the ref flag when the target local time falls at hour 23 or later, or at hour 9 or
    /// earlier. A delay that lands at 09:30 gives hour 9 and is blocked; 10:05 is allowed.
    /// </summary>
    void LocalNotificationCheckTime(int _index, ref bool _b, long _time)
    {
        var date = DateTime.Now.AddMilliseconds(_time);
        if(date.Hour >= 23 || date.Hour <= 9)
        {
            _b = false;
        }
    }
    /// <summary>
    /// Only runs while the arena function is active. Delays are milliseconds from now to 17:00. At
    /// 15:00 this adds two entries of type 3, one at 2 hours and one at 26 hours. At 18:00 only the
    /// next day's 17:00 entry, 23 hours away, is added.
    /// </summary>
    void CheckArenaNotification(int _index, List<LocalNotificationManager.LocalNotificationData> _list)
    {
        var gameFunction = DataHelper.GetGameFunction("arena");
        if(gameFunction.CheckActive())
        {
            LocalNotificationManager.LocalNotificationData data;
            DateTime date, now = DateTime.Now;
            // The month and day are read from a second DateTime.Now call, not from now.
            date = new DateTime(now.Year, DateTime.Now.Month, DateTime.Now.Day, 17, 0, 0);
            if (DateTime.Now.Hour < 17)
            {
                data = new LocalNotificationManager.LocalNotificationData(3, (long)(date - DateTime.Now).TotalMilliseconds, APIGame.LOC_TEXT("NOTIFICATION_TEXT_000"), APIGame.LOC_TEXT("NOTIFICATION_TEXT_003"), GameUtil.EncodeResumeData(LoginAsync.game_actorId, "arena"));
                _list.Add(data);
            }
            var tomorrow = date.AddDays(1);
            data = new LocalNotificationManager.LocalNotificationData(3, (long)(tomorrow - DateTime.Now).TotalMilliseconds, APIGame.LOC_TEXT("NOTIFICATION_TEXT_000"), APIGame.LOC_TEXT("NOTIFICATION_TEXT_003"), GameUtil.EncodeResumeData(LoginAsync.game_actorId, "arena"));
            _list.Add(data);
        }
    }
    /// <summary>
    /// Adds one type-1 entry for each value from EntrustTimeList, passed through as given. An empty
    /// list adds nothing.
    /// </summary>
    void CheckEntrustNotification(int _index, List<LocalNotificationManager.LocalNotificationData> _list)
    {
        var timelist = GameUtil.EntrustTimeList();
        for (int i = 0; i < timelist.Count; i++)
        {
            var time = timelist[i];
            _list.Add(new LocalNotificationManager.LocalNotificationData(1, time, APIGame.LOC_TEXT("NOTIFICATION_TEXT_000"), APIGame.LOC_TEXT("NOTIFICATION_TEXT_001"), GameUtil.EncodeResumeData(LoginAsync.game_actorId, "entrust")));
        }
    }
    /// <summary>
    /// When status is 1, today's 12:00 and 20:00 slots are added if they are still ahead. After
    /// that, the 12:00 and 20:00 slots on days +1, +2, +3 and +6 are always added, for up to 10
    /// type-2 entries. At 14:00 with status 1 this gives 20:00 today (6 hours) plus eight more, 9
    /// in all.
    /// </summary>
    void CheckPrizeNotification(int _index, List<LocalNotificationManager.LocalNotificationData> _list)
    {
        LocalNotificationManager.LocalNotificationData data;
        var status = APIGame.viewModelManager.prizeCheckInMainPageViewModel.GetStatus();
        DateTime date, now = DateTime.Now;
        date = new DateTime(now.Year, now.Month, now.Day, 12, 0, 0);
        var date1 = new DateTime(now.Year, DateTime.Now.Month, DateTime.Now.Day, 20, 0, 0);
        if (status == 1)
        {
            if (DateTime.Now.Hour < 12)
            {
                data = new LocalNotificationManager.LocalNotificationData(2, (long)(date - DateTime.Now).TotalMilliseconds, APIGame.LOC_TEXT("NOTIFICATION_TEXT_000"), APIGame.LOC_TEXT("NOTIFICATION_TEXT_002"), string.Empty);
                _list.Add(data);
            }
            if (DateTime.Now.Hour < 20)
            {
                data = new LocalNotificationManager.LocalNotificationData(2, (long)(date1 - DateTime.Now).TotalMilliseconds, APIGame.LOC_TEXT("NOTIFICATION_TEXT_000"), APIGame.LOC_TEXT("NOTIFICATION_TEXT_002"), string.Empty);
                _list.Add(data);
            }
        }
        DateTime tomorrow = date.AddDays(1);
        data = new LocalNotificationManager.LocalNotificationData(2, (long)(tomorrow-DateTime.Now).TotalMilliseconds, APIGame.LOC_TEXT("NOTIFICATION_TEXT_000"), APIGame.LOC_TEXT("NOTIFICATION_TEXT_002"), string.Empty);
        _list.Add(data);
        DateTime tomorrow1 = date1.AddDays(1);
        data = new LocalNotificationManager.LocalNotificationData(2, (long)(tomorrow1 - DateTime.Now).TotalMilliseconds, APIGame.LOC_TEXT("NOTIFICATION_TEXT_000"), APIGame.LOC_TEXT("NOTIFICATION_TEXT_002"), string.Empty);
        _list.Add(data);

        DateTime tomorrow00 = date.AddDays(2);
        data = new LocalNotificationManager.LocalNotificationData(2, (long)(tomorrow00 - DateTime.Now).TotalMilliseconds, APIGame.LOC_TEXT("NOTIFICATION_TEXT_000"), APIGame.LOC_TEXT("NOTIFICATION_TEXT_002"), string.Empty);
        _list.Add(data);
        DateTime tomorrow01 = date1.AddDays(2);
        data = new LocalNotificationManager.LocalNotificationData(2, (long)(tomorrow01 - DateTime.Now).TotalMilliseconds, APIGame.LOC_TEXT("NOTIFICATION_TEXT_000"), APIGame.LOC_TEXT("NOTIFICATION_TEXT_002"), string.Empty);
        _list.Add(data);

        DateTime tomorrow10 = date.AddDays(3);
        data = new LocalNotificationManager.LocalNotificationData(2, (long)(tomorrow10 - DateTime.Now).TotalMilliseconds, APIGame.LOC_TEXT("NOTIFICATION_TEXT_000"), APIGame.LOC_TEXT("NOTIFICATION_TEXT_002"), string.Empty);
        _list.Add(data);
        DateTime tomorrow11 = date1.AddDays(3);
        data = new LocalNotificationManager.LocalNotificationData(2, (long)(tomorrow11 - DateTime.Now).TotalMilliseconds, APIGame.LOC_TEXT("NOTIFICATION_TEXT_000"), APIGame.LOC_TEXT("NOTIFICATION_TEXT_002"), string.Empty);
        _list.Add(data);

        DateTime tomorrow30 = date.AddDays(6);
        data = new LocalNotificationManager.LocalNotificationData(2, (long)(tomorrow30 - DateTime.Now).TotalMilliseconds, APIGame.LOC_TEXT("NOTIFICATION_TEXT_000"), APIGame.LOC_TEXT("NOTIFICATION_TEXT_002"), string.Empty);
        _list.Add(data);
        DateTime tomorrow31 = date1.AddDays(6);
        data = new LocalNotificationManager.LocalNotificationData(2, (long)(tomorrow31 - DateTime.Now).TotalMilliseconds, APIGame.LOC_TEXT("NOTIFICATION_TEXT_000"), APIGame.LOC_TEXT("NOTIFICATION_TEXT_002"), string.Empty);
        _list.Add(data);
    }
    /// <summary>
    /// Schedules a type-4 reminder only when the actor's guild record is present and a donation
    /// request cannot be made now; the delay comes from GetNextDonationRequestTime.
    /// </summary>
    void CheckGuildDonationNotification(int _index, List<LocalNotificationManager.LocalNotificationData> _list)
    {
        if (APIGame.viewModelManager.guildViewModel.guildDashboard != null &&
            APIGame.viewModelManager.guildViewModel.guildDashboard.record.guild != null &&
            !APIGame.viewModelManager.guildViewModel.IsCanDonationRequest())
        {
            var time = APIGame.viewModelManager.guildViewModel.GetNextDonationRequestTime();
            var data = new LocalNotificationManager.LocalNotificationData(4, time, APIGame.LOC_TEXT("NOTIFICATION_TEXT_000"), APIGame.LOC_TEXT("NOTIFICATION_TEXT_004"), GameUtil.EncodeResumeData(LoginAsync.game_actorId, "openGuild"));
            _list.Add(data);
        }
    }

    /// <summary>
    /// Calls Over first, so the queue moves on at once and does not wait for any screen opened
    /// here. The branches are checked in order, and only the first match runs: a pending stateful
    /// chest, then ladder combat, then pvp-event combat, then guild friendly battle, then auto
    /// chess. When none of them match, the daily popups are queued instead.
    /// </summary>
    private void ContinueLadderCombat()
    {
        QueueAction.Instance.Over();
        ActorPvpLadderDashboard pvpDashboard = GameData.initialBean.pvpDashboard;
        ActorPvpEventDashboard pvpEventDashboard = GameData.initialBean.pvpEventDashboard;
        ActorGuildDashboard guildDashboard = GameData.initialBean.guildDashboard;
        AutoChestState autoChestStateVO = GameData.initialBean.autoChestState;
        // Only the replaceable-card and one-of-two chest types open a view; any other chest type
        // does nothing here.
        if (GameData.actor.statefulChest != null)
        {
            var chestVO = ChestVO.Initialize(GameData.actor.mercenaries);
            var autoChestVO = GameData.actor.statefulChest;
            if (autoChestVO.chest.type == GameConstant.CHEST_TYPE_CARD_REPLACABLE)
            {
                chestVO.Update(autoChestVO.chest.resource.animation, autoChestVO);
                APIGame.moduleManager.DispaterEventToModule("OpenChestModule", "OpenReelectChestModule_show", chestVO);
            }
            else if (autoChestVO.chest.type == GameConstant.CHEST_TYPE_ONE_OF_TWO)
            {
                chestVO.UpdateOneOfTwo(autoChestVO);
                APIGame.moduleManager.DispaterEventToModule("OpenChestModule", "OpenOneOfTwoChestModule_show", chestVO);
            }
        }
        else if (pvpDashboard != null && pvpDashboard.combatGame != null)
        {
            pvpDashboard.Notify("ladder_combat_continue");
			APIGame.ddnaManager.SendUserAction ("ladder", "rejoindeduce", GameData.actor.id.ToString (), LadderUtils.AI.ToString (), pvpDashboard.combatGame.game.id);
        }
        else if (pvpEventDashboard != null && pvpEventDashboard.combatGame != null)
        {
            pvpEventDashboard.Notify("ladder_pvp_event_combat_continue");
        }
        else if (guildDashboard!= null && guildDashboard.combatGame != null)
        {
            guildDashboard.Notify("friendly_battle_combat_continue");
        }
        else if (autoChestStateVO != null && !String.IsNullOrEmpty(autoChestStateVO.state)
            && autoChestStateVO.autoChessStatusVO.status != AutoChessStatus.JOIN && autoChestStateVO.autoChessStatusVO.status != AutoChessStatus.NONE )
        {
            autoChestStateVO.autoChessStatusVO.Notify("AUTOCHESS_CONTINUE", autoChestStateVO);
        }
        else
        {
            // A successful resume redirect replaces all the queued popups below.
            if(ResumeAndRedirect())
            {

            }
            else
            {
                var status = APIGame.viewModelManager.prizeCheckInMainPageViewModel.GetStatus();
                // Each queued popup first adds a one-shot "_over" listener, so QueueAction moves
                // to the next entry only after that view closes.
                if(status == 1 && GameData.actor.checkInRecord != null && GameData.actor.checkInRecord.value != 0)
                {
                    SuperFunction.Instance.AddOnceEventListener(APIGame.Instance().gameObject,
                        "PrizeCheckInMainPageView_over",
                        QueueOver);
                    Action openPrizeView = () =>
                    {
                        APIGame.moduleManager.DispaterEventToModule("CheckInModule", "CheckInModule_show ");
                    };
                    QueueAction.Instance.Add(openPrizeView);
                }
                if(GuideManager.guideIndexIsOver && APIGame.viewModelManager.headerViewModel.IsShowActivityToday())
                {
                    SuperFunction.Instance.AddOnceEventListener(APIGame.Instance().gameObject,
                        "ActivityView_over",
                        QueueOver);
                    Action openActivity = () =>
                    {
                        APIGame.viewModelManager.headerViewModel.OpenActivity(true);
                    };
                    QueueAction.Instance.Add(openActivity);
                }

                Action bindGuest = () =>
                {
                    // This entry calls Over itself before CheckBindGuest, so the queue does not
                    // wait on the guest-bind check.
                    QueueAction.Instance.Over();
                    GameUtil.CheckBindGuest();
                };
                QueueAction.Instance.Add(bindGuest);
            }
        }
    }

    /// <summary>
    /// The true first value goes to ChangeAccountModule together with the result delegate;
    /// BindChangeAccount sends false along the same path.
    /// </summary>
    private void LoginChangeAccount(Action<bool> _dele)
    {
        Tuple<bool, Action<bool>> tuple = Tuple.Create(true, _dele);
        APIGame.moduleManager.DispaterEventToModule("ChangeAccountModule", "ChangeAccountModule_show", tuple);
    }

    private void AuthOver()
    {

    }

    private void BindOver()
    {
        APIGame.moduleManager.DispaterEventToModule("PlayerInfoModule", "PlayerInfoModule_bind_guest");
    }

    private void BindChangeAccount(Action<bool> _dele)
    {
        Tuple<bool, Action<bool>> tuple = Tuple.Create(false, _dele);
        APIGame.moduleManager.DispaterEventToModule("ChangeAccountModule", "ChangeAccountModule_show", tuple);
    }

    /// <summary>
    /// Sends only the result delegate to the sign-in chooser of LoginModule.
    /// </summary>
    private void LogoutChangeAccount(Action<bool> _dele)
    {
        Tuple<Action<bool>> tuple = Tuple.Create(_dele);
        APIGame.moduleManager.DispaterEventToModule("LoginModule", "ChooseSignIn_show", tuple);
    }

    /// <summary>
    /// Runs a two-step dialog and ends by invoking _dele once. OK on the first dialog gives
    /// Confirm; any other choice opens a second dialog, where OK gives ChooseAnotherAccount and
    /// anything else gives Cancel.
    /// </summary>
    private void BindConfirm(string _username, Action<LoginAsync.BindConfirmResult> _dele)
    {
        var content = TipContent.CreateTodoTip(APIGame.LOC_TEXT("BIND_CONFIRM_TEXT_001", _username),
            APIGame.LOC_TEXT("CHOOSE_LANGUAGE_003"), 
            APIGame.LOC_TEXT("CHOOSE_LANGUAGE_004"));
        Action<AlertDialog> firstAction = diag =>
        {
            if (diag == AlertDialog.OK)
            {
                _dele.Invoke(LoginAsync.BindConfirmResult.Confirm);
            }
            else
            {
                // The two button labels here are read straight from DataHelper's local text table,
                // not through LOC_TEXT.
                var content2 = TipContent.CreateTodoTip(APIGame.LOC_TEXT("BIND_CONFIRM_TEXT_002"),
                    DataHelper.GetLocalTexts()["CHOOSE_LANGUAGE_003"].text, DataHelper.GetLocalTexts()["CHOOSE_LANGUAGE_004"].text);
                Action<AlertDialog> secondAction = diag2 =>
                {
                    if (diag2 == AlertDialog.OK)
                    {
                        _dele.Invoke(LoginAsync.BindConfirmResult.ChooseAnotherAccount);
                    }
                    else
                    {
                        _dele.Invoke(LoginAsync.BindConfirmResult.Cancel);
                    }
                };
                SmallWindowView.Show(content2, secondAction);
            }
        };
        SmallWindowView.Show(content, firstAction);
    }

    /// <summary>
    /// Uses fixed indices into uiComponents, so the prefab's component lists must keep this order.
    /// The two buttons are cast with as and used without a null check.
    /// </summary>
    private void InitCompnent()
    {
        _slider = uiComponents.sliders[0];
        _sliderText = uiComponents.texts[0];
        _background = uiComponents.images[0];
        _tipText = uiComponents.texts[1] as UIText;
        _versionText = uiComponents.texts[2];
        _help = uiComponents.buttons[0] as UIButton;
        _bgButton = uiComponents.buttons[1] as UIButton;

        // A touchedScale of 1f, the identity scale, is set on the full-screen background button.
        _bgButton.touchedScale = 1f;

        if (GameConfig.Channel.disabledHelpShift)
        {
            _help.gameObject.SetActive(false);
        }
    }

    public override void RefreshData(object data)
    {
        base.RefreshData(data);

        // Broadcasting the reset value lets LOADING_EVENT_NAME listeners start from 0 as well.
        _slider.value = 0;
        SuperFunction.Instance.DispatchEvent(APIGame.Instance().gameObject, "LOADING_EVENT_NAME", _slider.value);

        _background.transform.localScale = Vector2.one;
        _background.SetNativeSize();

        // On iPad the background is scaled to the canvas height and keeps its aspect. With a
        // canvas 1536 high and a 2048x1024 sprite, temp is 1.5, so the sprite becomes 3072x1536.
        if (APIGame.viewManager.isIpad)
        {
            float temp;
            temp = (APIGame.viewManager.CanvasFrontContainer.transform as RectTransform).rect.height /
                (_background.transform as RectTransform).rect.height;
            (_background.transform as RectTransform).SetHeight((APIGame.viewManager.CanvasFrontContainer.transform as RectTransform).rect.height);
            (_background.transform as RectTransform).SetWidth((_background.transform as RectTransform).rect.width * temp);
        }

        if (APIGame.viewManager.isIphoneX)
        {
            UIUtils.SetIphoneXSpriteScale(_background);
        }
        
        _versionText.text = string.Format ("{0} {1}", APIGame.LOC_TEXT ("LOGIN_TEXT_003"), GameConfig.Channel.showVersion);
    }

    private void StartLogin()
    {
        Game.Mono.StartCoroutine(WaitGameCG());
    }

    /// <summary>
    /// Waits until GameCGView.InGameCG turns false before calling LoginAsync.Login; the result
    /// comes back through LoginOver.
    /// </summary>
    private IEnumerator WaitGameCG()
    {
        yield return new WaitUntil(() => !GameCGView.InGameCG);
        LoginAsync.Login();
    }

    /// <summary>
    /// Fades in from alpha 0 to 1 over 0.5 seconds with DOTween, reusing an existing CanvasGroup
    /// when there is one.
    /// </summary>
    public override void Show()
    {
        base.Show();
        var canvasGroup = gameObject.GetComponent<CanvasGroup>();
        if (canvasGroup == null)
        {
            canvasGroup = gameObject.AddComponent<CanvasGroup>();
        }
        canvasGroup.alpha = 0;
        canvasGroup.DOFade(1, 0.5f);
    }

    private void PlayCGEnd(int _index)
    {
        _needPlayGameCG = false;
        // Saves the "PREFS_KEY_NEED_PLAY_CG" preference with the value "true".
        PlayerPrefs.SetString("PREFS_KEY_NEED_PLAY_CG", "true");
        EnterGame();
    }

    /// <summary>
    /// data must be a Tuple&lt;bool, bool&gt;: First asks for the update and hotfix path, and
    /// Second asks for an announcement check when that path is skipped.
    /// </summary>
    public override void OnEnter()
    {
        base.OnEnter();
        _slowRunSlider = null;
        _versionClickCount = 0;

		if (DataHelper.GetDataLanguage().Equals(APIGame.languageManager.language))
			_tipText.gameObject.SetActive(true);
		else
			_tipText.gameObject.SetActive(false);

        var tuple = data as Tuple<bool, bool>;
        var showUpdate = tuple.First;
        var checkAnnounce = tuple.Second;
        if (showUpdate)
        {
            _sliderText.text = APIGame.LOC_TEXT("MAIN_LOADING_001");
            // CheckHotfix needs both the initial load and the hotfix check done. Each branch waits
            // for whichever of the "loadOver" and "hotfixFinished" events is still missing.
            if (APIGame.Instance().allLoadOver && APIGame.Instance().hotfixCheckHasFinished)
            {
                CheckHotfix();
            }
            else if (APIGame.Instance().allLoadOver)
            {
                SuperFunction.SuperFunctionCallBack0 _callBack = (_index) =>
                {
                    CheckHotfix();
                };
                SuperFunction.Instance.AddOnceEventListener(APIGame.Instance().gameObject,
                    "hotfixFinished",
                    _callBack);
            }
            else if (APIGame.Instance().hotfixCheckHasFinished)
            {
                SuperFunction.SuperFunctionCallBack0 _callBack = (_index) =>
                {
                    CheckHotfix();
                };
                SuperFunction.Instance.AddOnceEventListener(APIGame.Instance().gameObject,
                    "loadOver",
                    _callBack);
            }
            else
            {
                // With both missing, each one-shot listener re-checks the other flag, so the event
                // that arrives second finds it set and runs CheckHotfix.
                SuperFunction.SuperFunctionCallBack0 _callBack = (_index) =>
                {
                    if (APIGame.Instance().hotfixCheckHasFinished)
                    {
                        CheckHotfix();
                    }
                };
                SuperFunction.SuperFunctionCallBack0 _callBack_2 = (_index) =>
                {
                    if (APIGame.Instance().allLoadOver)
                    {
                        CheckHotfix();
                    }
                };
                SuperFunction.Instance.AddOnceEventListener(APIGame.Instance().gameObject,
                    "loadOver",
                    _callBack);
                SuperFunction.Instance.AddOnceEventListener(APIGame.Instance().gameObject,
                    "hotfixFinished",
                    _callBack_2);
            }
        }
        else
        {
            // Without the update path the bar is shown as full, and login starts only after the
            // announcement check; if checkAnnounce is false, nothing starts here.
            _slider.value = 1;
            SuperFunction.Instance.DispatchEvent(APIGame.Instance().gameObject, "LOADING_EVENT_NAME", _slider.value);
            _sliderText.text = APIGame.LOC_TEXT("MAIN_LOADING_004");

            if (checkAnnounce)
            {
                CheckAnnounce(StartLogin);
            }
        }
    }

    /// <summary>
    /// Chooses one of three paths from hotfixTuple: a non-null First is raised through
    /// Hotfix.AlertHotfix; a non-empty Second list is downloaded; otherwise loading starts
    /// directly.
    /// </summary>
    void CheckHotfix()
    {
        APIGame.ddnaManager.SendGameFlow("GAMEFLOW_CHECK_HOTFIX", "<NULL>");
        if (APIGame.Instance().hotfixTuple.First != null)
        {
            APIGame.ddnaManager.SendGameFlow("GAMEFLOW_ALERT_HOTFIX", "<NULL>");
            Hotfix.AlertHotfix(APIGame.Instance().hotfixTuple.First);
        }
        else if (!APIGame.Instance().hotfixTuple.Second.IsEmpty())
        {
            bool sizeExceedLimit;
            bool storageLackSpace;
            List<string> manualResPkgs;
            var resPkgList = APIGame.Instance().hotfixTuple.Second;
            // Only manualResPkgs is used from these outputs; when it has any entries, the
            // GameObjectFactory cache is disposed before downloading.
            Hotfix.FixedStatus(resPkgList, out sizeExceedLimit, out storageLackSpace, out manualResPkgs);
            if (manualResPkgs.Count > 0)
            {
                GameObjectFactory.Instance.Dispose(false);
            }
            Action<List<ResourcePackage>> _dele = (List<ResourcePackage> resPkgs) =>
            {
                APIGame.ddnaManager.SendGameFlow("GAMEFLOW_START_HOTFIX", "download");
                StartDownloadPackages(resPkgs);
            };
            _dele(resPkgList);
        }
        else
        {
            StartLoading();
        }
    }

    /// <summary>
    /// Progress and completion arrive through OnDownloadPackageProgress and OnDownloadAllCompleted.
    /// </summary>
    public void StartDownloadPackages(List<ResourcePackage> resPkgs)
    {
        Log.Debug("资源更新：", resPkgs.Count);
        Hotfix.DownloadResourcePackages(resPkgs, OnDownloadPackageProgress, OnDownloadAllCompleted);
        GameUtil.BackToMainLoading();
        APIGame.ddnaManager.SendGameFlow("GAMEFLOW_UPDATE_RES", resPkgs.Count.ToString());
    }

    /// <summary>
    /// Each package gets an equal share of the bar. With total 4, index 1 and singleProgress 0.5,
    /// average is 0.25 and progress is 0.25 + 0.125 = 0.375, while the label shows package 2 of 4.
    /// </summary>
    void OnDownloadPackageProgress(int total, int index, float singleProgress)
    {
        var average = 1f / total;
        var progress = index * average + singleProgress * average;
        _slider.value = progress;
        SuperFunction.Instance.DispatchEvent(APIGame.Instance().gameObject, "LOADING_EVENT_NAME", _slider.value);
        _sliderText.text = APIGame.LOC_TEXT("MAIN_LOADING_002", index + 1, total);
    }
    /// <summary>
    /// Restarts the app when the download needs it, or when the view was not entered with a true
    /// showUpdate. Otherwise it reloads any changed asset bundles and then starts loading, passing
    /// reloadDataRequired along.
    /// </summary>
    void OnDownloadAllCompleted(bool restartRequired, bool reloadDataRequired, IList<string> abNames)
    {
        var tuple = data as Tuple<bool, bool>;
        if (restartRequired || tuple == null || !tuple.First)
        {
            APIGame.Restart();
        }
        else if (!abNames.IsEmpty())
        {
            Hotfix.ReloadAssetBundles(abNames, () =>
                {
                    StartLoading(reloadDataRequired);
                });
        }
        else
        {
            StartLoading(reloadDataRequired);
        }
    }

    /// <summary>
    /// The announcement check runs before data loading, and StartRealLoading is passed to it as the
    /// continuation.
    /// </summary>
    void StartLoading(bool isReload = false)
    {
        APIGame.ddnaManager.SendGameFlow("GAMEFLOW_START_LOADING", "<NULL>");
        CheckAnnounce(() =>
            {
                StartRealLoading(isReload);
            });
    }

    /// <summary>
    /// Clears _loadAssetsCompleted so EnterGame waits for this new preload. Inside the zero-delay
    /// timeout, data is loaded first, localization is refreshed when reloading, and then login and
    /// asset preloading both start.
    /// </summary>
    void StartRealLoading(bool isReload = false)
    {
        _loadAssetsCompleted = false;
        _sliderText.text = APIGame.LOC_TEXT("MAIN_LOADING_004");

        Utils.SetTimeout(() =>
            {
                DataHelper.Load(isReload);
                if (isReload)
                {
                    APIGame.languageManager.SetLocalizationData(DataHelper.GetLocalTexts());
                }
                StartLogin();
                PreloadAssets();
            }, 0);
    }

    /// <summary>
    /// The bar follows reported progress up to 0.9 and never moves backward. Above 0.9 a single
    /// SlowRunSlider coroutine takes over. The raw percent is still broadcast on every report.
    /// </summary>
    void PreloadAssets()
    {
        AssetLoadUtils.PreloadPanelsAsync(percent =>
            {
                if (percent > _slider.value)
                {
                    if (percent <= 0.9f)
                    {
                        _slider.value = percent;
                        _sliderText.text = (int)(percent * 100) + "/100";
                    }
                    else if (_slowRunSlider == null)
                    {
                        _slowRunSlider = StartCoroutine(SlowRunSlider());
                    }
                }
                SuperFunction.Instance.DispatchEvent(APIGame.Instance().gameObject, "LOADING_EVENT_NAME", percent);
            }, () =>
            {
                // Completion marks assets loaded, unloads the "panel" bundle, starts the panel2
                // preload and tries EnterGame.
                _loadAssetsCompleted = true;
                AssetBundleManager.Instance.Unload("panel");
                LoadOtherResource();
                EnterGame();
            });
        
        AssetBundleManager.Instance.Load("combat");
    }

    /// <summary>
    /// Adds 0.001 per frame, so going from 0.9 to 1 takes about 100 frames; it stops when the value
    /// reaches 1 or when OnExitComplete stops it.
    /// </summary>
    IEnumerator SlowRunSlider()
    {
        while (true)
        {
            yield return null;
            _slider.value += 0.001f;
            _sliderText.text = (int)(_slider.value * 100) + "/100";
            if (_slider.value == 1)
            {
                break;
            }
        }
    }

    /// <summary>
    /// Driven every 0.1 seconds by InvokeRepeating and skipped while Hotfix.Upgradeing is set. It
    /// adds 0.01 while the value is at most 0.3, about 31 steps, and then cancels itself.
    /// </summary>
    void PreRunSlider()
    {
        if (Hotfix.Upgradeing)
        {
            return;
        }
        if (_slider.value <= 0.3f)
        {
            _slider.value += 0.01f;
            SuperFunction.Instance.DispatchEvent(APIGame.Instance().gameObject, "LOADING_EVENT_NAME", _slider.value);
            _sliderText.text = (int)(_slider.value * 100) + "/100";
        }
        else
        {
            this.CancelInvoke("PreRunSlider");
        }
    }

    public override void OnEnterComplete()
    {
        base.OnEnterComplete();
        // InvokeRepeating and CancelInvoke find their targets by method name, so renaming ShowTip
        // or PreRunSlider breaks them without a compile error.
        InvokeRepeating("ShowTip", 0, 8);
        InvokeRepeating("PreRunSlider", 0, 0.1f);
    }

    /// <summary>
    /// Cancels both repeating invokes and stops the slow slider coroutine, so none of them keep
    /// updating the view after it is gone.
    /// </summary>
    public override void OnExitComplete()
    {
        base.OnExitComplete();
        CancelInvoke("ShowTip");
        CancelInvoke("PreRunSlider");
        if (_slowRunSlider != null)
        {
            StopCoroutine(_slowRunSlider);
        }
        _slowRunSlider = null;
    }

    private void ShowTip()
    {
        _tipText.text = GameUtil.GetTipsMessage("common");
    }

    /// <summary>
    /// Restarts the 8-second tip cycle, so a tap shows a new tip at once and the next one comes a
    /// full interval later.
    /// </summary>
    void OnBgClick(GameObject obj)
    {
        CancelInvoke("ShowTip");
        ShowTip();
        InvokeRepeating("ShowTip", 0, 8);
    }

    // Add listeners.
    public override void AddListener()
    {
        base.AddListener();
        UIEventTrigger.Get(_versionText).onClick = OnVersionClick;
        UIEventTrigger.Get(_help).onClick = OnHelpButtonClick;
        UIEventTrigger.Get(_bgButton).onClick = OnBgClick;
    }

    // Remove listeners.
    public override void RemoveListener()
    {
        base.RemoveListener();
        UIEventTrigger.Get(_versionText).onClick = null;
        UIEventTrigger.Get(_help).onClick = null;
        UIEventTrigger.Get(_bgButton).onClick = null;
    }

    private void OnHelpButtonClick(GameObject obj)
    {
        UIUtils.ShowHelpShift(Shift.SDKReributions);
    }

    /// <summary>
    /// The third tap shows the device UDID and resets the count; taps 4 to 6 do the same again.
    /// </summary>
    private void OnVersionClick(GameObject obj)
    {
        _versionClickCount++;
        Log.Debug("OnVersionClick:", _versionClickCount);
        if (_versionClickCount == 3)
        {
            _versionClickCount = 0;
            _versionText.text = GameUtil.GetUDID();
        }
    }

    /// <summary>
    /// callback is called directly when the request fails, the body cannot be parsed or the
    /// announcement has no channel. The channel field is split on ';', so "a;b" matches channel
    /// "b". On a match, AnnounceView receives the callback and takes over continuing from there.
    /// </summary>
    private void CheckAnnounce(Action callback)
    {
        GameService.CheckAnnounce(result =>
            {
                Announce announce = null;
                try
                {
                    announce = !result.ok ? null : JSON.Decode<Announce>(result.dataAsText);
                }
                catch (Exception ex)
                {
                    Log.Error("CheckAnnounce exception:", ex);
                }

                if (announce == null || String.IsNullOrEmpty(announce.channel))
                {
                    callback();
                    return;
                }

                var channels = FieldTransform.StringArrayTransform(announce.channel, ';');
                if (!channels.Contains(GameConfig.Channel.name))
                {
                    callback();
                    return;
                }

                APIGame.viewManager.ShowView<AnnounceView>(Tuple.Create(announce, callback));
            });
    }
}
