/*
 * Drives the full-screen guild expedition panel, which shows the current boss, the season's point
 * progress and reward level, the player's tickets and score, and a ranking table. Init looks up
 * the widgets by index. AddListener wires the buttons, a per-second countdown and a rank refresh
 * every 60 ticks, and RemoveListener undoes them. UpdateUI redraws the panel from the view model's
 * dashboard data, either cached or fetched again from the server. Two interval timers take turns
 * to show and hide a boss speech bubble. The panel also serves as the TableView data source for
 * the rank list. A challenge goes through the formation view and comes back as COMBAT_FORM_FINISH.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Serves as its own ITableViewDataSource, so the rank table reads its row count, row height and
/// cells from the methods at the end of the class.
/// </summary>
public class GuildExpeditionView : FullScreenWindowView, ITableViewDataSource
{
    public const string UI_RES_NAME = "GuildExpeditionPanel";
    GuildViewModel _viewModel;
    UIButton _infoBtn;
    UIButton _challengeBtn;
    UIButton _addBtn;
    UIButton _bossInfoBtn;
    UIText _dateText;
    UIText _descText;
    UIText _bossNameText;
    UIText _awardLevelText;
    UIText _progressNumText;
    UIText _dateTimeText;
    UIText _challengeText;
    UIText _ticketsCountText;
    UIText _myTitleText;
    UIText _scoreTitleText;
    UIText _scoreText;
    UIText _rankTitleText;
    UIText _rankText;
    UIText _guildRankTitleText;
    UIText _noRankTipText;
    Slider _slider;
    Image _leftUIRootImg;
    Image _treasuresImg;
    Image _mask;
    Image _bossAnaImgBg;
    ScrollRect _scrollView;
    Button _treasuresBtn;

    GameObject _treasureInfoOb;
    GameObject _chestPos;
    GameObject _chestModelObj;
    GameObject _playerRankItemObj;
    GameObject _bossChatObj;

    UIText _tresureTitleText;
    UIText _tresureTipText;
    UIText _bossChatText;
    UIText _moneyItemText;
    UIText _moneyItemNumText;
    UIText _tagText;
    UIText _tipText;

    Camera _RTcamera;
    Camera _cardItemObj;
    Camera _moneyItemObj;

    /// <summary>
    /// These three lists run in parallel, one entry per reward card slot in prefab order, and are
    /// indexed by GetCardIndexOnRarity.
    /// </summary>
    List<GameObject> _cardTypeList;
    List<UIText> _cardRandomTextList;
    List<UIText> _cardNumTextList;
    GameObject _moneyCardObj;
    private GameObject _animationPos;

    TableView _tableView;
    GuildExpeditionRankCell _gerCellItem;

    /// <summary>
    /// Handle for the delay before the boss bubble first appears; 0 means no such interval is
    /// running.
    /// </summary>
    private long bossAnaTimer;
    /// <summary>
    /// Handle for the repeating interval that alternately hides and reshows the boss bubble; 0
    /// means it is stopped.
    /// </summary>
    private long bossAnaTimerChange;
    private Camera _rtCamera;
    private RoleBase _roleBase;
    /// <summary>
    /// Decides which half of the toggle the next bossAnaTimerChange tick runs; it is flipped after
    /// every tick.
    /// </summary>
    private bool bShowAnaToggle;
    /// <summary>
    /// Id returned by Game.AddEventListener for HEADER_VIEW_CLOSE, kept so RemoveListener can
    /// unregister that exact handler.
    /// </summary>
    private int _eventId;
    /// <summary>
    /// Fixed height for every rank row, taken from the template cell's RectTransform.
    /// </summary>
    private float _cellHeight;
    private int _rankEnd;
    /// <summary>
    /// True while a boss model is loading, so SetBossAnimation does not start a second load before
    /// the callback fires.
    /// </summary>
    private bool bCreateBossModeling;
    /// <summary>
    /// Boss end time recorded by SetDiffUI; RefreshCountDown compares it with the live value to
    /// notice that the boss has changed.
    /// </summary>
    private long oldbossOverTime;
    #region life cycle

    /// <summary> init when open panel</summary>
    public override void Init()
    {
        base.Init();
        viewParams.viewType = ViewType.MODAL_WINDOW_FULL;
        _viewModel = APIGame.viewModelManager.guildViewModel;
        // Re-sends the header title each time this view returns to the top of the view stack, for
        // example after a popup above it closes.
        APIGame.eventManager.Register(EventNotifyType.VIEW_STACK_CHANGED,
            (stackTopView) =>
            {
                //判断顶层界面是否是这个窗口	
                if (stackTopView as BaseView == this)
                {
                    //刷新top修改
                    APIGame.eventManager.Dispatcher(EventNotifyType.HEADER_TEXT_CHANGED, APIGame.LOC_TEXT("GUILD_EXPEDITION_001"));
                }
            });

        InitComments();
    }

    /// <summary>
    /// Binds widgets by fixed positions in the prefab's UIComponents arrays, so reordering entries
    /// in the prefab moves these bindings.
    /// </summary>
    void InitComments()
    {
        _infoBtn = uiComponents.buttons[0] as UIButton;
        _challengeBtn = uiComponents.buttons[1] as UIButton;
        _addBtn = uiComponents.buttons[2] as UIButton;
        _treasuresBtn = uiComponents.buttons[3];
        _bossInfoBtn = uiComponents.buttons[4] as UIButton;

        _dateText = uiComponents.texts[0] as UIText;
        _descText = uiComponents.texts[1] as UIText;
        _bossNameText = uiComponents.texts[2] as UIText;
        _awardLevelText = uiComponents.texts[3] as UIText;
        _progressNumText = uiComponents.texts[4] as UIText;
        _dateTimeText = uiComponents.texts[5] as UIText;
        _challengeText = uiComponents.texts[6] as UIText;
        _challengeText.text = APIGame.LOC_TEXT("BUTTON_016");
        _ticketsCountText = uiComponents.texts[7] as UIText;
        _myTitleText = uiComponents.texts[8] as UIText;
        _scoreTitleText = uiComponents.texts[9] as UIText;
        _scoreText = uiComponents.texts[10] as UIText;
        _rankTitleText = uiComponents.texts[11] as UIText;
        _rankText = uiComponents.texts[12] as UIText;
        _guildRankTitleText = uiComponents.texts[13] as UIText;
        _bossChatText = uiComponents.texts[14] as UIText;
        UIUtils.SetFixFontSize(_bossChatText);
        _noRankTipText = uiComponents.texts[15] as UIText;
        _noRankTipText.text = APIGame.LOC_TEXT("RANK_LIST_024");
        _leftUIRootImg = uiComponents.images[0];
        _treasuresImg = uiComponents.images[1];
        _bossAnaImgBg = uiComponents.images[2];
        _scrollView = uiComponents.scrollRects[0];
        _slider = uiComponents.sliders[0];

        _treasureInfoOb = uiComponents.objs[0];

        // The treasure info panel carries its own UIComponents, which hold the chest camera, the
        // chest anchor, four card slots, a money slot and its texts.
        UIComponents tResuer = _treasureInfoOb.GetComponent<UIComponents>();
        _RTcamera = tResuer.objs[0].GetComponent<Camera>();
        _chestPos = tResuer.objs[1];

        _cardTypeList = new List<GameObject>();

        _cardRandomTextList = new List<UIText>();
        _cardNumTextList = new List<UIText>();

        _cardTypeList.Add(tResuer.objs[2]);
        _cardRandomTextList.Add(tResuer.objs[2].GetComponent<UIComponents>().texts[0] as UIText);
        _cardNumTextList.Add(tResuer.objs[2].GetComponent<UIComponents>().texts[1] as UIText);

        _cardTypeList.Add(tResuer.objs[3]);
        _cardRandomTextList.Add(tResuer.objs[3].GetComponent<UIComponents>().texts[0] as UIText);
        _cardNumTextList.Add(tResuer.objs[3].GetComponent<UIComponents>().texts[1] as UIText);

        _cardTypeList.Add(tResuer.objs[4]);
        _cardRandomTextList.Add(tResuer.objs[4].GetComponent<UIComponents>().texts[0] as UIText);
        _cardNumTextList.Add(tResuer.objs[4].GetComponent<UIComponents>().texts[1] as UIText);

        _cardTypeList.Add(tResuer.objs[5]);
        _cardRandomTextList.Add(tResuer.objs[5].GetComponent<UIComponents>().texts[0] as UIText);
        _cardNumTextList.Add(tResuer.objs[5].GetComponent<UIComponents>().texts[1] as UIText);

        _moneyCardObj = tResuer.objs[6];
        _moneyItemText = _moneyCardObj.GetComponent<UIComponents>().texts[0] as UIText;
        _moneyItemNumText = _moneyCardObj.GetComponent<UIComponents>().texts[1] as UIText;

        _tresureTitleText = tResuer.texts[0] as UIText;
        _tresureTipText = tResuer.texts[1] as UIText;
        _tagText = tResuer.texts[2] as UIText;
        _tipText = tResuer.texts[3] as UIText;

        _mask = tResuer.images[0];

        _playerRankItemObj = uiComponents.objs[1];
        // The existing rank item in the prefab becomes the template cell, and later rows are
        // cloned from it.
        _gerCellItem = _playerRankItemObj.AddComponent<GuildExpeditionRankCell>();
        _cellHeight = (_gerCellItem.transform as RectTransform).sizeDelta.y;
        //修改tableview消息回调
        _tableView = _scrollView.gameObject.AddComponent<TableView>();
        _bossChatObj = uiComponents.objs[2];

        _rtCamera = uiComponents.objs[3].GetComponent<Camera>();
        // A square aspect for the render-texture camera.
        _rtCamera.aspect = 1;
        // Builds a layer bitmask holding only the Fight and FightEffect layers; if those were
        // layers 8 and 9 the mask would be 256 + 512 = 768.
        _rtCamera.cullingMask = (int)Math.Pow(2, LayerMask.NameToLayer("Fight")) +
            (int)Math.Pow(2, LayerMask.NameToLayer("FightEffect"));

        _animationPos = uiComponents.objs[4];
    }
    #endregion

    #region  override
    public override void OnEnter()
    {
        base.OnEnter();
        // Starts the first bubble delay only when none is pending, so entering the view again does
        // not stack intervals.
        if (bossAnaTimer == 0)
            bossAnaTimer = Utils.SetInterval(delegate { BossAnaStart(); }, 10);
    }

    public override void OnExitComplete()
    {
        base.OnExitComplete();
        // Stops both bubble intervals and zeroes their handles, so the next OnEnter starts the
        // cycle again from the first delay.
        if (bossAnaTimer != 0)
        {
            Utils.ClearInterval(bossAnaTimer);
            bossAnaTimer = 0;
        }
        if (bossAnaTimerChange != 0)
        {
            Utils.ClearInterval(bossAnaTimerChange);
            bossAnaTimerChange = 0;
        }
        APIGame.viewManager.GetView<HeaderView>().ChangeTopBtnFromShop(true);
    }

    //数据更新入口
    public override void RefreshData(object data)
    {
        base.RefreshData(data);
        // Hides the shop button in the header while this view is showing; OnExitComplete turns it
        // back on.
        APIGame.viewManager.GetView<HeaderView>().ChangeTopBtnFromShop(false);
        // Uses the cached dashboard here, with no server request.
        UpdateUI(false);
        _bossChatObj.gameObject.SetActive(false);
    }

    /// <summary>
    /// Takes an optional GameObject so that it can also serve as the click handler for the bubble
    /// background.
    /// </summary>
    void ChangeBossAna(GameObject go = null)
    {
        if (_viewModel.GetCurBossData() != null)
        {
            _bossChatText.text = GameUtil.GetTipsMessage("guild_boss", _viewModel.GetCurBossData().tips);
            _bossChatObj.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Runs once per cycle: it shows the bubble, clears its own interval so it acts like a timeout,
    /// then starts the 20-tick toggle if none is running.
    /// </summary>
    void BossAnaStart() {
        Log.Debug("TimeCount boss ana start : ===================>");
        _bossChatText.text = GameUtil.GetTipsMessage("guild_boss", _viewModel.GetCurBossData().tips);
        _bossChatObj.gameObject.SetActive(true);
        Utils.ClearInterval(bossAnaTimer);
        bossAnaTimer = 0;
        if (bossAnaTimerChange == 0)
            bossAnaTimerChange = Utils.SetInterval(delegate {
                // On one tick the bubble is hidden and on the next it is refilled and shown, so it
                // blinks on and off every 20 ticks.
                if (!bShowAnaToggle)
                    _bossChatObj.gameObject.SetActive(false);
                else
                    ChangeBossAna();
                bShowAnaToggle = !bShowAnaToggle;
            }, 20);
    }

    /// <summary>
    /// Order matters: tickets first, then the boss block (which also redraws the rank area through
    /// SetDiffUI), then the point fly-in that targets the progress text.
    /// </summary>
    public void UpdateUI(bool bUpdateDashboardFromServer = false)
    {
        UpdateTickets(bUpdateDashboardFromServer);
        SetBossDiffiltyUI();
        ShowPointAni();
    }

    void ShowPointAni()
    {
        // Skips the fly-in once points have reached the next reward threshold; for example, need
        // 500 and have 500 means no animation.
        if (_viewModel.GetNextBossRewardNeedPoint() <= _viewModel.actorGuildExpeditionDashboard.actorSeason.season.points){
            return;
        }

        if(_viewModel.statistic!=null && _viewModel.statistic.guildExpeditionPoints != 0)
        {
            
            // Delayed by 0.5 so the layout is in place before the drop starts; clearing statistic
            // inside makes the animation play only once per result.
            Utils.SetTimeout(() => {
                ExpeditionPoint p = new ExpeditionPoint();
                p.amount = _viewModel.statistic.guildExpeditionPoints;
                
                var data = new GamePruduct()
                {
                    data = new List<ExpeditionPoint>() { p },
                    startGO = Vector3.zero,
                    endGO = GetExpeditionPointObj().transform.position
                };
                GameData.actor.Notify("PRODUCT_DROP", data);
                _viewModel.statistic = null;
                APIGame.audioManager.PlaySoundFx("audio_guild_expedition_progress", "audio_guild_expedition_progress",false);
            }, 0.5f, true);
            
        }
    }

    public void UpdateTickets(bool bUpdateDashboardFromServer = false)
    {
        if (bUpdateDashboardFromServer)
        {
            // With a server refresh the count is written only in the callback, after the dashboard
            // has been replaced.
            _viewModel.GetGuildExpeditionDashboard(() =>
            {
                _ticketsCountText.text = _viewModel.GetPlayerExpeditionTickets().ToString();
            });
        }
        else
        {
            _ticketsCountText.text = _viewModel.GetPlayerExpeditionTickets().ToString();
        }

    }

    /// <summary>
    /// 排行榜
    /// </summary>
    void SetRankUI()
    {
        _myTitleText.text = APIGame.LOC_TEXT("ARENA_TEXT_01");
        _scoreTitleText.text = APIGame.LOC_TEXT("LADDER_TEXT_03");
        _rankTitleText.text = APIGame.LOC_TEXT("MAIN_CITY_010");
        _guildRankTitleText.text = APIGame.LOC_TEXT("RANK_LIST_012");
        // A score or rank of 0 means the player has none yet, so a dash is shown in its place.
        if (_viewModel.GetSelfScore() == 0)
            _scoreText.text = "--";
        else
            _scoreText.text = _viewModel.GetSelfScore().ToString();
        if (_viewModel.GetSelfRank() == 0)
        {
            _rankText.text = "--";
        }
        else
        {
            _rankText.text = _viewModel.GetSelfRank().ToString();
        }

        _noRankTipText.gameObject.SetActive(false);
        if (_scrollView.content.childCount != 0)
            _scrollView.content.GetChild(0).GetComponent<LayoutElement>().preferredHeight = 0;
        UIUtils.SetTabelViewScrollY(_tableView);
        _tableView.dataSource = this;
        // 1 puts a Unity ScrollRect at its top, so the list shows from the first rank after each
        // refresh.
        _scrollView.verticalNormalizedPosition = 1;
    }

    void SetBossDiffiltyUI()
    {
        SetDiffUI();
        Resource res = DataHelper.GetResource(_viewModel.GetCurBossResCode());
        SetBossAnimation(res);
    }

    public void SetDiffUI()
    {
        // Recorded before anything else so that RefreshCountDown can tell when the server reports
        // a different boss end time.
        oldbossOverTime = _viewModel.GetBossOverTime();
        _dateText.text = APIGame.LOC_TEXT(("GUILD_EXPEDITION_005"), _viewModel.GetCurBossData().sn);
        _descText.text = _viewModel.GetBossDifficulty().name;
        _bossNameText.text = _viewModel.GetBossData().bossName;
        if (_viewModel.GetCurBossReward().guildBossRewardLevel == 0)
            _awardLevelText.text = APIGame.LOC_TEXT("GUILD_EXPEDITION_003", "--");
        else
            _awardLevelText.text = APIGame.LOC_TEXT("GUILD_EXPEDITION_003", _viewModel.GetCurBossReward().guildBossRewardLevel);

        // The slider runs from 0 to the points needed for the next reward; 120 points against a
        // 500 threshold shows "120/500".
        _slider.maxValue = _viewModel.GetNextBossRewardNeedPoint();
        _slider.value = _viewModel.actorGuildExpeditionDashboard.actorSeason.season.points;
        _progressNumText.text = _slider.value + "/" + _slider.maxValue;
        _ticketsCountText.text = _viewModel.GetPlayerExpeditionTickets().ToString();
        BossReward br = _viewModel.GetCurBossReward();
        Resource c = DataHelper.GetResource(br.resourceCode);
        UIUtils.SetSprite(_treasuresImg, c.icon);
        
        // Reward level 0 means no chest has been earned yet, so the chest icon is greyed out, to
        // match the "--" level text above.
        if (_viewModel.GetCurBossReward().guildBossRewardLevel == 0)
        {
            UIUtils.GreyImage(_treasuresImg);
        }
        else
        {
            UIUtils.UnGreyImage(_treasuresImg);
        }
        Resource res = DataHelper.GetResource(_viewModel.GetBossDifficulty().resourceCode);
        UIUtils.SetSprite(_leftUIRootImg, res.image);
        SetRankUI();
    }

    private void SetBossAnimation(Resource res)
    {
        // A call that arrives while a model is loading is ignored, and the model already loading
        // stays.
        if (bCreateBossModeling)
            return;

        if (_roleBase != null)
        {
            // Destroys the previous boss model before a new one is made, so only one RoleBase sits
            // under _animationPos.
            UnityEngine.Object.Destroy(_roleBase.gameObject);
        }
        GameObject goo = gameObjectFactory.GameObjectFactory.Instance.GetGameObject("RoleBase");
        goo.transform.SetParent(_animationPos.transform, false);
        Component component = goo.GetComponent<RoleBase>();
        if (component == null) {
            component = goo.AddComponent<RoleBase>();
        }
        _roleBase = (RoleBase)component;
        _roleBase.ModelPos.localScale = Vector3.one;
        _roleBase.ModelPos.localRotation = Quaternion.identity;
        _roleBase.canvas.gameObject.SetActive(false);
        bCreateBossModeling = true;
        // Model creation finishes in a callback; the flag is cleared there and the stand animation
        // plays only if the role still exists.
        _roleBase.CreateRole(res,()=> {
            bCreateBossModeling=false;
            if (_roleBase != null)
            {
                _roleBase.PlayAnimationByName(Constant.ROLE_ANIMATION_STAND);
            }
        });
    }

    /// <summary>
    /// 计时
    /// </summary>
    void RefreshCountDown()
    {
        // Ticks do nothing while the formation view is active, so the countdown and refresh stay
        // paused during team setup.
        if (APIGame.viewManager.GetView<FormationView>() != null &&
            APIGame.viewManager.GetView<FormationView>().isActiveAndEnabled)
            return;
        if (APIGame.viewManager.GetView<GuildExpeditionView>() != null &&
            APIGame.viewManager.GetView<GuildExpeditionView>().isActiveAndEnabled)
        {
            long dateDistance = _viewModel.GetBossOverTime() - TimeUtil.ServerMilliseconds;
            // Integer division means anything under 1000 ms counts as expired (999 / 1000 = 0); a
            // changed end time also starts a reload.
            if (dateDistance / 1000 <= 0 || oldbossOverTime != _viewModel.GetBossOverTime())
            {
                dateDistance = 0;
                // The tick is stopped during the server round trip so the reload cannot fire again
                // every second while waiting.
                TickUtil.StopPerSecondTick(RefreshCountDown);
                _viewModel.GetGuildExpeditionDashboard(() =>
                {
                    // If the season is no longer active the player is sent back to the guild main
                    // view; otherwise ticking starts again and the boss block is redrawn, which
                    // records the new end time.
                    if (_viewModel.actorGuildExpeditionDashboard.actorSeason.season.status != (int)SeasonStatus.ACTIVE)
                    {
                        TipContent content = TipContent.CreateAlertTip(APIGame.LOC_TEXT("GUILD_EXPEDITION_026"), APIGame.LOC_TEXT("BUTTON_011"));
                        SmallWindowView.Show(content, (type) =>
                        {
                            APIGame.viewManager.PopViewUntil<GuildMainView>();
                        });
                    }
                    else
                    {
                        TickUtil.TickPerSecond(RefreshCountDown);
                        SetBossDiffiltyUI();
                        
                    }
                });
            }
            
            // Once expired, this shows a zero countdown until the reload finishes.
            _dateTimeText.text = APIGame.LOC_TEXT("MINE_ARENA_012", TimeUtil.FormatDdHhmmss(dateDistance));
        }
    }



    /// <summary>
    /// 添加监听
    /// </summary>
    public override void AddListener()
    {
        base.AddListener();
        UIEventTrigger.Get(_infoBtn).onClick = OnInfoClick;
        UIEventTrigger.Get(_challengeBtn).onClick = OnChallengeClick;
        UIEventTrigger.Get(_addBtn).onClick = OnAddTicketClick;
        UIEventTrigger.Get(_treasuresBtn).onClick = OnTreasuresInfoClick;
        UIEventTrigger.Get(_mask).onClick = OnCloseTreasureInfoClick;
        UIEventTrigger.Get(_bossInfoBtn).onClick = OnBossInfoClick;
        UIEventTrigger.Get(gameObject).onClick = OnCloseBossAnaClick;
        UIEventTrigger.Get(_bossAnaImgBg).onClick = ChangeBossAna;

        APIGame.eventManager.Register(EventNotifyType.COMBAT_FORM_FINISH, OnCombatFormFinish);
        // Ticket count is redrawn from cached data when membership changes.
        NotificationCenter.GetInstance().AddObserver("MEMBERSHIP_CHANGED", delegate (Notice obj)
        {
            UpdateTickets(false);
        });

        // When the header closes, the boss block, the point animation and a server ticket refresh
        // run again, and the shop button is hidden again.
        _eventId = Game.AddEventListener("HEADER_VIEW_CLOSE", delegate () {
            SetDiffUI();
            ShowPointAni();
            UpdateTickets(true);
            APIGame.viewManager.GetView<HeaderView>().ChangeTopBtnFromShop(false);
        });
        SetCountDownTimer(true);
        // Redraws the rank area every 60 ticks, using the timer key that RemoveListener removes.
        _viewModel.AddGuildExpeditionTimer(_viewModel.GUILD_EXPEDITION_RANK_REFRESH,60, SetRankUI);
    }


    /// <summary>
    /// Starts or stops the per-second RefreshCountDown tick; AddListener passes true and
    /// RemoveListener passes false.
    /// </summary>
    public void SetCountDownTimer(bool start)
    {
        if (start)
            TickUtil.TickPerSecond(RefreshCountDown);
        else
            TickUtil.StopPerSecondTick(RefreshCountDown);
    }
    public override void RemoveListener()
    {
        base.RemoveListener();

        UIEventTrigger.Get(_infoBtn).onClick = null;
        UIEventTrigger.Get(_challengeBtn).onClick = null;
        UIEventTrigger.Get(_addBtn).onClick = null;
        UIEventTrigger.Get(_treasuresBtn).onClick = null;
        UIEventTrigger.Get(_mask).onClick = null;
        UIEventTrigger.Get(_bossInfoBtn).onClick = null;
        UIEventTrigger.Get(gameObject).onClick = null;
        UIEventTrigger.Get(_bossAnaImgBg).onClick = null;
        APIGame.eventManager.UnRegister(EventNotifyType.COMBAT_FORM_FINISH, OnCombatFormFinish);

        Game.RemoveEventListener(_eventId);
        SetCountDownTimer(false);
        _viewModel.RemoveGuildExpeditionTimer(_viewModel.GUILD_EXPEDITION_RANK_REFRESH);
    }

    public override void OnExit()
    {
        base.OnExit();
        // Asks the guild module to show its main view on leaving this panel.
        APIGame.moduleManager.DispaterEventToModule("GuildModule", "GuildMainModule_show");
    }
    #endregion

    /// <summary>
    /// 战斗阵容结束，开启战斗
    /// </summary>
    /// <param name="data"></param>
    public void OnCombatFormFinish(object data)
    {
        // The payload is the formation chosen in the formation view that OpenFormationView opened.
        FormationVO fvo = data as FormationVO;
        _viewModel.StartCombat(fvo);
    }

    void OnInfoClick(GameObject go)
    {
        APIGame.moduleManager.DispaterEventToModule("CheckInModule", "checkInRuleModule_show", APIGame.LOC_TEXT_N("GUILD_EXPEDITION_019"));
    }

    void OnChallengeClick(GameObject go)
    {
        // Without tickets the ticket popup opens in place of the challenge.
        if(_viewModel.GetPlayerExpeditionTickets() <= 0)
        {
            APIGame.viewManager.ShowView<GuildExpeditionPopView>();
            return;
        }
        if (CheckoutTimeWarn())
        {
            UIUtils.ShowToDoWindow(APIGame.LOC_TEXT("GUILD_EXPEDITION_002"), () =>
            {
                OpenFormationView();
            });
        }
        else
        {
            OpenFormationView();
        }
    }

    /// <summary>
    /// 最后30分钟提醒
    /// </summary>
    /// <returns></returns>
    bool CheckoutTimeWarn()
    {
        //1800000 = 30min
        if(_viewModel.GetCurBossData().sn == 3 && 
            _viewModel.actorGuildExpeditionDashboard.actorSeason.season.season.endTime
            - TimeUtil.ServerMilliseconds < 3600000 / 2)
        {
            return true;
        }
        return false;
    }

    void OpenFormationView()
    {
        APIGame.moduleManager.DispaterEventToModule("FormationModule", "FormationModule_show", _viewModel.GetFormationVo());
    }

    void OnAddTicketClick(GameObject go)
    {
        APIGame.viewManager.ShowView<GuildExpeditionPopView>();
    }

    void OnTreasuresInfoClick(GameObject go)
    {
        //计算宝物包里的品质数量
        if(!_viewModel.CheckoutHaveReward())
        {
            Toast.Show(APIGame.LOC_TEXT("GUILD_EXPEDITION_023"), 0.5f, UITextStyleType.COLOR_4);
            return;
        }

        // A null matrix list leaves the panel closed and the header shown.
        List<BossRewardMatrix> brl = _viewModel.GetBossRewardMatrixsOnLevel();
        if (brl == null) { return; }
        SetTreasuresInfoUI(brl);
        // The header is hidden while the treasure panel is open; OnCloseTreasureInfoClick shows it
        // again.
        APIGame.viewManager.GetView<HeaderView>().Hide();
        _treasureInfoOb.SetActive(true);
    }

    void SetTreasuresInfoUI(List<BossRewardMatrix> list)
    {
        _tagText.text =  APIGame.LOC_TEXT("GUILD_EXPEDITION_020", _viewModel.actorGuildExpeditionDashboard.actorSeason.season.season.promoNumber);
        // The promo tag is shown only when promoNumber is 2 or more.
        if (_viewModel.actorGuildExpeditionDashboard.actorSeason.season.season.promoNumber < 2)
        {
            _tagText.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            _tagText.transform.parent.gameObject.SetActive(true);
        }

        _tipText.text = APIGame.LOC_TEXT("GUILD_EXPEDITION_028", _viewModel.actorGuildExpeditionDashboard.actorSeason.season.season.promoNumber);


        if (list == null) { return; }
        foreach(BossRewardMatrix brm in list)
        {
            // A weight of 0 hides the matching slot, and a nonzero weight fills in and shows that
            // slot; slots with no entry keep their earlier state.
            if(brm.weight == 0)
            {
                if(brm.rewardType.Equals(RewardType.award.ToString()))
                {
                   _moneyCardObj.SetActive(false);
                }
                else if(brm.rewardType.Equals(RewardType.random_card.ToString()))
                {
                    RandomCardAward rc = _viewModel.GetRandomCardAwardOnCode(brm.rewardCode);
                    _cardTypeList[GetCardIndexOnRarity(rc.rarity)].SetActive(false);
                }
            }
            else
            {//权重不为0
                if (brm.rewardType.Equals(RewardType.award.ToString()))
                {
                    RandomCardAward rc = _viewModel.GetRandomCardAwardOnCode(brm.rewardCode);
                    _moneyItemText.text = brm.weight + APIGame.LOC_TEXT("SHOP_MONTHLYCARD_007");
                    // The amount shown comes from the first award listed under the reward code.
                    _moneyItemNumText.text = APIGame.LOC_TEXT("MINE_ARENA_017", DataHelper.GetAwards(brm.rewardCode)[0].amount);
                    _moneyCardObj.SetActive(true);
                }
                else if (brm.rewardType.Equals(RewardType.random_card.ToString()))
                {
                    RandomCardAward rc = _viewModel.GetRandomCardAwardOnCode(brm.rewardCode);
                    int index = GetCardIndexOnRarity(rc.rarity);

                    _cardRandomTextList[index].text = brm.weight + APIGame.LOC_TEXT("SHOP_MONTHLYCARD_007");
                    _cardNumTextList[index].text = APIGame.LOC_TEXT("GUILD_EXPEDITION_020", rc.amount);
                    _cardTypeList[index].SetActive(true);
                }
            }
        }

        _tresureTitleText.text = _viewModel.GetCurBossReward().name;
        _tresureTipText.text = APIGame.LOC_TEXT("GUILD_EXPEDITION_004");

        // The chest model is loaded only once and stays cached in _chestModelObj on later
        // openings.
        if (_chestModelObj == null)
        {
            Resource rc = DataHelper.GetResource(_viewModel.GetCurBossReward().resourceCode);
            CreateChest(rc.animation);
        }
    }

    /// <summary>
    /// Maps rarity to a slot in the prefab order: 4 goes to slot 0, 2 to 1, 1 to 2 and 3 to 3; any
    /// other rarity returns -1.
    /// </summary>
    int GetCardIndexOnRarity(int rarity)
    {
        if (rarity == 4)
            return 0;
        else if (rarity == 3)
            return 3;
        else if (rarity == 2)
            return 1;
        else if (rarity == 1)
            return 2;
        return -1;
    }

    void CreateChest(string chestName, Action callBack = null)
    {
        // Loading is asynchronous, so the chest is stored and parented under _chestPos only when
        // the factory calls back.
        Action<GameObject> GOLoadCB = (GameObject obj) =>
        {
            _chestModelObj = obj;
            obj.transform.SetParent(_chestPos.transform, false);
            if (callBack != null)
                callBack();
        };

        gameObjectFactory.GameObjectFactory.Instance.GetGameObject(chestName, GOLoadCB);
    }

    public override void OnBackKeyHandler()
    {
        // Back closes the treasure panel first, and leaves the view only when that panel is
        // already closed.
        if (_treasureInfoOb.activeSelf)
            OnCloseTreasureInfoClick(null);
        else
            base.OnBackKeyHandler();
    }

    void OnCloseTreasureInfoClick(GameObject go)
    {
        APIGame.viewManager.GetView<HeaderView>().Show();
        _treasureInfoOb.SetActive(false);
    }

    /// <summary>
    /// 点击boss详情
    /// </summary>
    void OnBossInfoClick(GameObject go)
    {
        APIGame.viewManager.ShowView<GuildExpeditionBossInfoView>();
    }

    void OnCloseBossAnaClick(GameObject go)
    {
        // Clicking anywhere on the view hides the bubble, stops the toggle and restarts the first
        // delay, so the blink cycle begins again.
        _bossChatObj.gameObject.SetActive(false);
        Utils.ClearInterval(bossAnaTimerChange);
        bossAnaTimerChange = 0;
        if (bossAnaTimer == 0)
            bossAnaTimer = Utils.SetInterval(delegate { BossAnaStart(); }, 10);
    }


    #region 矩阵滚动回调函数

    public int GetNumberOfRowsForTableView(TableView tableView)
    {
        // The row count comes from the view model's current rank list, which SetRankUI refreshes
        // every 60 ticks.
        return _viewModel.GetRankList().Count;
    }
    public float GetHeightForRowInTableView(TableView tableView, int row)
    {
        // Every row has the same height, the one measured from the template in InitComments.
        return _cellHeight;
    }

    public TableViewCell GetCellForRowInTableView(TableView tableView, int row)
    {
        Log.Debug("************************************_row ", row);
        // Reuses a pooled cell under the template's identifier, and clones and initialises a new
        // one only when the pool is empty.
        var cell = _tableView.GetReusableCell(_gerCellItem.reuseIdentifier) as GuildExpeditionRankCell;
        if (cell == null)
        {
            cell = GuildExpeditionRankCell.Instantiate(_gerCellItem);
            cell.Init();
            // Resets the scale, so a clone placed under the scroll content is drawn at full size.
            cell.transform.localScale = Vector3.one;
        }
        if(_viewModel.GetRankList() != null)
            cell.RefreshCell(row, _viewModel.GetRankList()[row]);
        cell.gameObject.SetActive(true);

        return cell;
    }


    /// <summary>
    /// Gives the fly-in target for ShowPointAni, which is the progress text next to the slider.
    /// </summary>
    public GameObject GetExpeditionPointObj()
    {
        return this._progressNumText.gameObject;
    }
    #endregion
}
