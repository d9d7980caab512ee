/*
 * Shows the post-combat report dialog for mine arena fights, ladder fights, weekly event fights,
 * guild friendly duels and replays, and picks the layout from the runtime type of the data it
 * gets. Init binds widgets by index from the prefab's UIComponents lists. RefreshData sets the
 * share label and the upload and like buttons. AddEffectToView casts the data, caches it in a
 * typed field and calls the matching Show method, which fills both head cards and plays a victory
 * or defeat effect. The end, repeat and share buttons close the combat through CombatLogic, pop
 * the view stack back to the screen the fight came from and send a one-shot close notification.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using superFunction;
using System.Resources;

public class ArenaReportView : Dialog
{
    public const string UI_RES_NAME = "ArenaReportPanel";

    /// <summary>
    /// AddEffectToView sets this when the data is MineCombatStartData. ShowMineReport, RePlay and
    /// OnClickShareButton read it, and nothing in this class resets it.
    /// </summary>
    public MineCombatStartData mineCombatStartData { get; set; }

    /// <summary>
    /// AddEffectToView sets this for replay data. OnEndButtonClick and RePlay read it whenever
    /// CombatLogic reports IsReplay, so it must be filled before those buttons are used in replay
    /// mode.
    /// </summary>
    public ReplayCombatVO replayCombatVO { get; set; }

    /// <summary>
    /// AddEffectToView fills these three result fields. Only LadderCombatReportClosed,
    /// PvpEVentCombatReportClosed and FriendlyBattleCombatReportClosed set them back to null, so a
    /// non-null value means that close notification has not been sent yet.
    /// </summary>
    public PvpLadderCombatFinishResult _pvpLadderCombatFinishResult;
    /// <summary>
    /// Besides its close notification, this field decides whether _twitchRoot and the score text
    /// are shown at the end of AddEffectToView.
    /// </summary>
    public PvpEventCombatFinishResultVO _pvpEventCombatFinishResultVO = null;
    public GuildFriendlyCombatFinishResult _guildFriendlyCombatFinishResult;

    public ArenaChallengeResult ArenaResult { get; set; }

    object _data;

    /// <summary>
    /// Stays 0 until ShowMineReport, ShowPVPLadderReport or ShowPVPReport stores a combat type
    /// constant. OnEndButtonClick routes non-replay exits by it, and with 0 it matches no branch
    /// and pops no view.
    /// </summary>
    int _combatType = 0;
    Button _repeatButton;

    Button _shareButton;

    Button _shareSocialButton;

    Button _endButton;
    UIText _endButtonText;

    /// <summary>
    /// Parent transform for the victory and defeat effects that the Show methods create.
    /// </summary>
    GameObject _pvpeffectPos;
    GameObject _arenaReport;

    /// <summary>
    /// The upper card holds the local player in ladder, event and friendly reports, and the
    /// attacker in mine and replay reports. The lower card holds the other side.
    /// </summary>
    PlayerHeadCard _playerHeadUp;
    PlayerHeadCard _playerHeadDown;

    /// <summary>
    /// Holds the icon and number shown beside the upper card. ShowMineReport and
    /// ShowPVPLadderReport fill it; every other report path hides it.
    /// </summary>
    IconText _playerUpRank;
    IconText _playerDownRank;

    UIText _challengerName;
    UIText _challengerGuild;
    Image _challengerGuildIcon;

    UIText _rivalerName;
    UIText _rivalerGuild;
    Image _rivalerGuildIcon;

    Image _leftHeroImage;
    Image _rightHeroImage;

    /// <summary>
    /// _emotionToggle opens EmotionView. _emotionLockToggle, when on, stops the opponent's emotions
    /// from showing. A click on _emotionMask closes EmotionView.
    /// </summary>
    Toggle _emotionToggle;
    Toggle _emotionLockToggle;
    Image _emotionMask;

    /// <summary>
    /// Parents for emotion prefabs: the local player's emotions go under _selfEmotionRoot, and the
    /// opponent's polled ones go under _otherEmotionRoot.
    /// </summary>
    GameObject _selfEmotionRoot;
    GameObject _otherEmotionRoot;
    UIText gameIdText;
    Text _shareSocialText;

    /// <summary>
    /// Shown only when the cached event result has a tournament score above zero.
    /// </summary>
    GameObject _twitchRoot;
    UIText _titleText;
    UIText _scoreText;
    UIButton _infoBtn;

    /// <summary>
    /// Upload and like controls for replays. ShowUploadBtn and ShowGoodBtn set their visibility on
    /// each RefreshData.
    /// </summary>
    Button _uploadBtn;
    UIText _uploadBtnText;
    Button _goodBtn;
    UIText _goodBtnText;
    Image _goodBtnImg;
    GameObject _btnListRootObj;

    public override void Init()
    {
        base.Init();
        this.viewParams.viewType = ViewType.MODAL_DIALOG_FULL;
        this.viewParams.viewContainerType = ViewContainerType.FRONTUICANVAS;
        // InitComponent assigns _endButtonText, so it has to run before the end button label is
        // localised.
        InitComponent();
        _endButtonText.text = APIGame.LOC_TEXT("BUTTON_023");
    }

    /// <summary>
    /// Every widget is taken by fixed index from the prefab's uiComponents lists, so reordering
    /// slots in the prefab rebinds them. Buttons 0 to 6 are repeat, share, end, social share, info,
    /// upload and like. Texts 0 to 8 are the end label, game id, replay label, share-to-chat label,
    /// social share label, title, score, upload label and like count. Each `as UIText` cast yields
    /// null if a slot holds another text type.
    /// </summary>
    void InitComponent()
    {
        _repeatButton = uiComponents.buttons[0];
        _shareButton = uiComponents.buttons[1];
        _endButton = uiComponents.buttons[2];
        _endButtonText = uiComponents.texts[0] as UIText;
        _shareSocialButton = uiComponents.buttons[3];
        _emotionToggle = uiComponents.toggles[0];
        _emotionLockToggle = uiComponents.toggles[1];
        _emotionMask = uiComponents.images[0];
        gameIdText = uiComponents.texts[1] as UIText;
        // Labels without a field are localised and their font size fixed once here; nothing later
        // in this class changes them.
        uiComponents.texts[2].text = APIGame.LOC_TEXT("COMMON_REPLAY");
        UIUtils.SetFixFontSize(uiComponents.texts[2] as UIText);
        uiComponents.texts[3].text = APIGame.LOC_TEXT("SHARE_TO_CHAT");
        UIUtils.SetFixFontSize(uiComponents.texts[3] as UIText);
        _shareSocialText = uiComponents.texts[4];
        UIUtils.SetFixFontSize(_shareSocialText as UIText);
        _twitchRoot = uiComponents.objs[1];
        _titleText = uiComponents.texts[5] as UIText;
        _titleText.text = APIGame.LOC_TEXT("ACTIVITY_VIEW_033");
        _scoreText = uiComponents.texts[6] as UIText;
        _infoBtn = uiComponents.buttons[4] as UIButton;
        // The info button asks CheckInModule to show its rule panel with the ACTIVITY_VIEW_034
        // text. This handler is bound once here rather than in AddListener, so RemoveListener
        // leaves it in place.
        UIEventTrigger.Get(_infoBtn).onClick = (o) =>
        {
            APIGame.moduleManager.DispaterEventToModule("CheckInModule", "checkInRuleModule_show", APIGame.LOC_TEXT_N("ACTIVITY_VIEW_034"));
        };

        InitPVPComponent();

        _uploadBtn = uiComponents.buttons[5];
        _uploadBtnText = uiComponents.texts[7] as UIText;
        UIUtils.SetFixFontSize(_uploadBtnText);
        _uploadBtnText.text = APIGame.LOC_TEXT("TVWALL_07");

        _goodBtn = uiComponents.buttons[6];
        _goodBtnText = uiComponents.texts[8] as UIText;
        _goodBtnImg = uiComponents.images[1];
        _btnListRootObj = uiComponents.objs[2];
    }

    /// <summary>
    /// Reads a second UIComponents on the _arenaReport object. Its objs 0 to 4 are the effect
    /// anchor, the upper head, the lower head, the opponent emotion root and the own emotion root.
    /// Its images 0 and 1 are the two hero images.
    /// </summary>
    void InitPVPComponent()
    {
        _arenaReport = uiComponents.objs[0];
        _pvpeffectPos = _arenaReport.GetComponent<UIComponents>().objs[0];
        // PlayerHeadCard is added at runtime. Each card's UIComponents, which sits on the same
        // GameObject, supplies rank text 1, name text 2, guild text 3 and guild icon image 3 by
        // index.
        _playerHeadUp = _arenaReport.GetComponent<UIComponents>().objs[1].AddComponent<PlayerHeadCard>();
        _playerHeadDown = _arenaReport.GetComponent<UIComponents>().objs[2].AddComponent<PlayerHeadCard>();
        _otherEmotionRoot = _arenaReport.GetComponent<UIComponents>().objs[3];
        _selfEmotionRoot = _arenaReport.GetComponent<UIComponents>().objs[4];
        _playerUpRank = _playerHeadUp.GetComponent<UIComponents>().texts[1] as IconText;
        _playerDownRank = _playerHeadDown.GetComponent<UIComponents>().texts[1] as IconText;
        _challengerName = _playerHeadUp.GetComponent<UIComponents>().texts[2] as UIText;
        _challengerGuild = _playerHeadUp.GetComponent<UIComponents>().texts[3] as UIText;
        _challengerGuildIcon = _playerHeadUp.GetComponent<UIComponents>().images[3];
        _rivalerName = _playerHeadDown.GetComponent<UIComponents>().texts[2] as UIText;
        _rivalerGuild = _playerHeadDown.GetComponent<UIComponents>().texts[3] as UIText;
        _rivalerGuildIcon = _playerHeadDown.GetComponent<UIComponents>().images[3];
        _leftHeroImage = _arenaReport.GetComponent<UIComponents>().images[0];
        _rightHeroImage = _arenaReport.GetComponent<UIComponents>().images[1];

        // Each card is initialised once here, after all lookups. The Show methods later only call
        // UpdatePrefab on the cards.
        _playerHeadUp.Initialize();
        _playerHeadDown.Initialize();
    }

    /// <summary>
    /// True when ShareTool reports sharing enabled and the channel is not isBraleza.
    /// AddEffectToView and several Show methods use it to set the social share button.
    /// </summary>
    bool shareIsVisible { get { return ShareTool.IsEnabled && !GameConfig.Channel.isBraleza; } }

    /// <summary>
    /// Stores the payload and refreshes the share label and the upload and like buttons. The report
    /// layout itself is built in AddEffectToView from the data property.
    /// </summary>
    public override void RefreshData(object data)
    {
        base.RefreshData(data);
        _data = data;
        RefreshShareText();
        ShowUploadBtn();
        ShowGoodBtn();
    }

    /// <summary>
    /// Task 3102 is the same id that the social share button passes to GameUtil.StartShare. While
    /// its status equals TASK_STATUS_ACCEPT the label uses COMBAT_REPORT_005; otherwise it uses
    /// COMMON_SHARE.
    /// </summary>
    public void RefreshShareText()
    {
        int status = GameData.actor.GetActorTaskStatus(3102);
        _shareSocialText.text = status == GameConstant.TASK_STATUS_ACCEPT ? APIGame.LOC_TEXT("COMBAT_REPORT_005") : APIGame.LOC_TEXT("COMMON_SHARE");
    }

    public override void OnEnter()
    {
        base.OnEnter();

        //判断是否是刘海屏
        if (APIGame.viewManager.isIphoneX)
        {
            // Insets the panel by 72 units on both sides: offsetMin.x of 72 moves the left edge in
            // and offsetMax.x of -72 moves the right edge in. The vertical offsets stay 0.
            RectTransform rect = this.GetComponent<RectTransform>();
            rect.offsetMax = new Vector2(-72, 0);
            rect.offsetMin = new Vector2(72, 0);
        }
        // Lowers the background music to 0.2 while the report is open.
        APIGame.audioManager.SetBGMVolume(0.2f, false);
        TrialModeDispose();
    }

    /// <summary>
    /// When IsTrailMode is true, this hides the emotion toggle, the upper rank text and the whole
    /// button list; otherwise it shows them. It runs on every OnEnter, so it reflects the mode at
    /// entry time.
    /// </summary>
    void TrialModeDispose()
    {
        _emotionToggle.gameObject.SetActive(!APIGame.viewModelManager.ladderActivatedViewModel.IsTrailMode());
        _playerUpRank.gameObject.SetActive(!APIGame.viewModelManager.ladderActivatedViewModel.IsTrailMode());
        _btnListRootObj.SetActive(!APIGame.viewModelManager.ladderActivatedViewModel.IsTrailMode());
    }

    /// <summary>
    /// Returns early when there is no data. Otherwise it resets the emotion widgets and share
    /// buttons to defaults, lays out the report by the data's runtime type, and finally sets the
    /// tournament score block.
    /// </summary>
    public override void AddEffectToView()
    {
        base.AddEffectToView();
        if (data == null) return;
        _emotionToggle.isOn = false;
        _emotionLockToggle.isOn = false;
        _emotionMask.gameObject.SetActive(false);
        _emotionToggle.gameObject.SetActive(false);
        _emotionLockToggle.gameObject.SetActive(false);
        _shareButton.gameObject.SetActive(true);
        // Default button state. ShowReplayReport, ShowPVPLadderReport and ShowPVPReport override
        // it for their cases.
        _shareSocialButton.gameObject.SetActive(shareIsVisible);
        // The three PvP branches show the emotion toggle again unless IsTrailMode is true, and
        // label the game id with LadderUtils.GAME_ID. Mine and replay reports take the id from
        // their own payload and keep the toggle hidden.
        if (data is PvpEventCombatFinishResultVO)
        {
            _emotionToggle.isOn = false;
            _emotionLockToggle.isOn = false;
            _emotionToggle.gameObject.SetActive(!APIGame.viewModelManager.ladderActivatedViewModel.IsTrailMode());
            _pvpEventCombatFinishResultVO = data as PvpEventCombatFinishResultVO;
            gameIdText.text = GameUtil.PreFixGameId() + LadderUtils.GAME_ID;
            ShowPVPReport(CombatConstant.COMBAT_TYPE_WEEKLY_EVENT, _pvpEventCombatFinishResultVO.winnerId, _pvpEventCombatFinishResultVO.combatInitDataVo, _pvpEventCombatFinishResultVO.challenger, _pvpEventCombatFinishResultVO.rivaler);
        }
        else if (data is PvpLadderCombatFinishResult)
        {
            _emotionToggle.isOn = false;
            _emotionLockToggle.isOn = false;
            _emotionToggle.gameObject.SetActive(!APIGame.viewModelManager.ladderActivatedViewModel.IsTrailMode());
            _pvpLadderCombatFinishResult = data as PvpLadderCombatFinishResult;
            gameIdText.text = GameUtil.PreFixGameId() + LadderUtils.GAME_ID;
            ShowPVPLadderReport();
        }
        else if (data is GuildFriendlyCombatFinishResult)
        {
            _emotionToggle.isOn = false;
            _emotionLockToggle.isOn = false;
            _emotionToggle.gameObject.SetActive(!APIGame.viewModelManager.ladderActivatedViewModel.IsTrailMode());
            _guildFriendlyCombatFinishResult = data as GuildFriendlyCombatFinishResult;
            gameIdText.text = GameUtil.PreFixGameId() + LadderUtils.GAME_ID;
            ShowPVPReport(CombatConstant.COMBAT_TYPE_FRIENDLY_DUEL, _guildFriendlyCombatFinishResult.winnerId, _guildFriendlyCombatFinishResult.combatInitDataVo, _guildFriendlyCombatFinishResult.challenger, _guildFriendlyCombatFinishResult.rivaler);
        }
        else if (data is MineCombatStartData)
        {
            mineCombatStartData = data as MineCombatStartData;
            gameIdText.text = GameUtil.PreFixGameId() + mineCombatStartData.summaryVo.gameId;
            ShowMineReport();
        }
        else if (data is ReplayCombatVO)
        {
            replayCombatVO = data as ReplayCombatVO;
            gameIdText.text = GameUtil.PreFixGameId() + replayCombatVO.gameId;
            ShowReplayReport();
        }

        // The event field is cleared only by PvpEVentCombatReportClosed, so this check sees any
        // event result still cached. A score of 0 or less empties the label and hides the block.
        if (_pvpEventCombatFinishResultVO != null && _pvpEventCombatFinishResultVO.twitchTournamentScore > 0)
        {
            _scoreText.text = _pvpEventCombatFinishResultVO.twitchTournamentScore.ToString();
            _twitchRoot.gameObject.SetActive(true);
        }
        else
        {
            _scoreText.text = string.Empty;
            _twitchRoot.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Destroys the report effects on exit, so a later report does not find the previous victory or
    /// defeat effect under the same key.
    /// </summary>
    public override void OnExit()
    {
        base.OnExit();
        ClearEffect();
        NorrorixApple.CheckShouldAddPaymentProduct();
    }

    private void ClearEffect()
    {
        // Each key is checked first because a report creates only one of the two effects, and
        // DestroyUIEffect is called only for keys present in effectDic.
        if (effectDic.ContainsKey("ui_combat_report_pvp_victory"))
        {
            DestroyUIEffect("ui_combat_report_pvp_victory");
        }
        if (effectDic.ContainsKey("ui_combat_report_pvp_defeated"))
        {
            DestroyUIEffect("ui_combat_report_pvp_defeated");
        }
    }

    public override void Close(GameObject go = null)
    {
        // COMBAT_REPORT_VIEW_CLOSED is sent only after the base close has run.
        base.Close(go);
        APIGame.eventManager.Dispatcher(EventNotifyType.COMBAT_REPORT_VIEW_CLOSED, null);
    }

    /// <summary>
    /// The back key takes the same exit path as the end button, including the view-stack pops and
    /// close notifications.
    /// </summary>
    public override void OnBackKeyHandler()
    {
        OnEndButtonClick(null);
    }

    /// <summary>
    /// Button handlers are attached through UIEventTrigger. The two event registrations receive the
    /// local send and the opponent's polled emotions. RemoveListener must undo each of them, or the
    /// handlers of a closed dialog keep receiving events.
    /// </summary>
    public override void AddListener()
    {
        base.AddListener();
        UIEventTrigger.Get(_endButton).onClick = OnEndButtonClick;
        UIEventTrigger.Get(_repeatButton).onClick = OnRepeatButtonClick;
        UIEventTrigger.Get(_shareButton).onClick = OnClickShareButton;
        UIEventTrigger.Get(_shareSocialButton).onClick = OnClickShareSocialButton;
        UIEventTrigger.Get(_emotionToggle).onClick = OnEmotionButtonClick;
        UIEventTrigger.Get(_emotionMask.gameObject).onClick = OnEmotionMaskClick;
        UIEventTrigger.Get(_uploadBtn).onClick = OnUploadClick;
        UIEventTrigger.Get(_goodBtn).onClick = OnGoodClick;
        APIGame.eventManager.Register(EventNotifyType.COMBAT_LADDER_REPORT_SEND_EMITION, LadderSendEmotion);
        APIGame.eventManager.Register(EventNotifyType.COMBAT_LADDER_REPORT_SHOW_POLL_EMOTION, ShowPollEmotion);
    }


    /// <summary>
    /// Mirrors AddListener entry for entry, clearing each click handler and unregistering both
    /// emotion events.
    /// </summary>
    public override void RemoveListener()
    {
        base.RemoveListener();
        UIEventTrigger.Get(_endButton).onClick = null;
        UIEventTrigger.Get(_repeatButton).onClick = null;
        UIEventTrigger.Get(_shareButton).onClick = null;
        UIEventTrigger.Get(_shareSocialButton).onClick = null;
        UIEventTrigger.Get(_emotionToggle).onClick = null;
        UIEventTrigger.Get(_emotionMask.gameObject).onClick = null;
        UIEventTrigger.Get(_uploadBtn).onClick = null;
        UIEventTrigger.Get(_goodBtn).onClick = null;
        APIGame.eventManager.UnRegister(EventNotifyType.COMBAT_LADDER_REPORT_SEND_EMITION, LadderSendEmotion);
        APIGame.eventManager.UnRegister(EventNotifyType.COMBAT_LADDER_REPORT_SHOW_POLL_EMOTION, ShowPollEmotion);
    }

    /// <summary>
    /// Ends the combat, closes the report in CombatLogic, hides the combat module views, then pops
    /// the view stack to the screen the fight started from. Replays are routed by
    /// replayCombatVO.gameType. Live fights are routed by _combatType, so the matching Show method
    /// must have run first.
    /// </summary>
    void OnEndButtonClick(GameObject obj)
    {
        //close report elements in view
        //close combatbattleview self
        //for fl: close report -> close combatbattleview -> close elements in view 
        SingletonBase<CombatLogic>.GetInstance().EndCombat();
        SingletonBase<CombatLogic>.GetInstance().CombatReportClose(true);
        APIGame.moduleManager.DispaterEventToModule("CombatModule", "CombatModule_hide", null);
        APIGame.moduleManager.DispaterEventToModule("CombatModule", "CombatModule_ArenaReport_hide", null);

        // IsReplay is read from CombatLogic after EndCombat and CombatReportClose have already
        // run. Replays of a game type not listed here pop no view.
        if (SingletonBase<CombatLogic>.GetInstance().IsReplay)
        {
            Log.Debug("Replay End");
            if (replayCombatVO.gameType == CombatConstant.COMBAT_TYPE_ARENA)
            {
                APIGame.viewManager.PopViewUntil<MineArenaView>();
                GameData.actor.Notify("mine_combat_report_closed", null);
            }
            else if (replayCombatVO.gameType == CombatConstant.COMBAT_TYPE_PVP_LADDER_BASIC)
            {
                // A ladder replay opened from TvideoWallView returns there, sends the ladder close
                // notification and clears bIsTvideoReplay so the next replay is not treated the
                // same way. The early return skips the PRETEST check.
                if (APIGame.viewModelManager.tvideoWallViewModel.bIsTvideoReplay)
                {
                    APIGame.viewManager.PopViewUntil<TvideoWallView>();
                    LadderCombatReportClosed();
                    APIGame.viewModelManager.tvideoWallViewModel.bIsTvideoReplay = false;
                    return;
                }
                // In a ladder replay under PRETEST, this pops to the pre-test view without sending
                // the ladder close notification, unlike the live ladder path further down.
                if (LadderUtils.PRETEST)
                {
                    APIGame.viewManager.PopViewUntil<LadderActivatedPreTestView>();
                }
                else
                {
                    APIGame.viewManager.PopViewUntil<LadderActivatedView>();
                    LadderCombatReportClosed();
                }
            }
            else if (replayCombatVO.gameType == CombatConstant.COMBAT_TYPE_WEEKLY_EVENT)
            {
                APIGame.viewManager.PopViewUntil<ActivityClassicChallengeView>();
                PvpEVentCombatReportClosed();
            }

        }
        else
        {
            // Live ladder fights send the close notification in both PRETEST and normal mode.
            // Friendly duels go back to ChatView. Arena fights go back to MineArenaView with a
            // mine_combat_report_closed notice.
            if (_combatType == CombatConstant.COMBAT_TYPE_PVP_LADDER_BASIC)
            {
                if (LadderUtils.PRETEST)
                {
                    APIGame.viewManager.PopViewUntil<LadderActivatedPreTestView>();
                }
                else
                {
                    APIGame.viewManager.PopViewUntil<LadderActivatedView>();
                }
                LadderCombatReportClosed();
            }
            else if (_combatType == CombatConstant.COMBAT_TYPE_WEEKLY_EVENT)
            {
                APIGame.viewManager.PopViewUntil<ActivityClassicChallengeView>();
                PvpEVentCombatReportClosed();
            }
            else if (_combatType == CombatConstant.COMBAT_TYPE_FRIENDLY_DUEL)
            {
                APIGame.viewManager.PopViewUntil<ChatView>();
                FriendlyBattleCombatReportClosed();
            }
            else if (_combatType == CombatConstant.COMBAT_TYPE_ARENA)
            {
                APIGame.viewManager.PopViewUntil<MineArenaView>();
                GameData.actor.Notify("mine_combat_report_closed", null);
            }
        }
    }

    /// <summary>
    /// Shows the HUD, tears down the current combat and schedules RePlay. Here CombatReportClose
    /// runs before EndCombat, the reverse of the end button.
    /// </summary>
    void OnRepeatButtonClick(GameObject obj)
    {
        HUDView.Show();
        //close report elements in view
        //close combatbattleview set reservedCombatId
        //for fl: close report ->close elements instead ->close combatbattleview set reservedCombatId
        SingletonBase<CombatLogic>.GetInstance().CombatReportClose(true);
        SingletonBase<CombatLogic>.GetInstance().EndCombat();
        APIGame.moduleManager.DispaterEventToModule("CombatModule", "CombatModule_hide", null);
        APIGame.moduleManager.DispaterEventToModule("CombatModule", "CombatModule_ArenaReport_hide", null);
        // The coroutine runs on APIGame.Instance() rather than on this dialog, so it does not
        // depend on this dialog staying active.
        APIGame.Instance().StartCoroutine(RePlay());
    }

    /// <summary>
    /// Waits half a second after the teardown, then restarts the same fight. Replays reuse
    /// replayCombatVO, including its reportVo and fromChat flag. Live fights rebuild RivalVO
    /// objects from the cached result and call StartReplayCombat with false.
    /// </summary>
    IEnumerator RePlay()
    {
        yield return new WaitForSeconds(0.5f);

        // Replay mode removes the HUD that OnRepeatButtonClick showed before restarting; live
        // restarts leave it shown.
        if (SingletonBase<CombatLogic>.GetInstance().IsReplay)
        {
            HUDView.Remove();
            GameUtil.StartReplayCombat(replayCombatVO.attacker, replayCombatVO.defender, replayCombatVO.gameId, replayCombatVO.gameType, replayCombatVO.reportVo, replayCombatVO.fromChat);
        }
        else
        {
            RivalVO challenger = null;
            RivalVO rivaler = null;
            long gameId = 0;
            int gameType = 0;

            // Each branch takes challenger and rival from the field that AddEffectToView filled
            // for this data type. If the data matches no branch, challenger stays null and no
            // combat starts.
            if (data is PvpLadderCombatFinishResult)
            {
                challenger = RivalVO.Initialize(_pvpLadderCombatFinishResult.challenger);
                rivaler = RivalVO.Initialize(_pvpLadderCombatFinishResult.rivaler);
                gameId = LadderUtils.GAME_ID;
                gameType = CombatConstant.COMBAT_TYPE_PVP_LADDER_BASIC;
                // The analytics score is 0 when the result has no dashboard. PRETEST ladder fights
                // report under laddertest, all others under ladder.
                double score = 0;

                if (_pvpLadderCombatFinishResult.dashboard != null)
                {
                    score = _pvpLadderCombatFinishResult.dashboard.score;
                }

                if (LadderUtils.PRETEST)
                {
                    APIGame.ddnaManager.SendUserAction("laddertest", "replay", score.ToString(), string.Empty, string.Empty);
                }
                else
                {
                    APIGame.ddnaManager.SendUserAction("ladder", "replay", score.ToString(), string.Empty, string.Empty);
                }
            }
            else if (data is PvpEventCombatFinishResultVO)
            {
                challenger = RivalVO.Initialize(_pvpEventCombatFinishResultVO.challenger);
                rivaler = RivalVO.Initialize(_pvpEventCombatFinishResultVO.rivaler);
                gameId = LadderUtils.GAME_ID;
                gameType = CombatConstant.COMBAT_TYPE_WEEKLY_EVENT;
                // Event and friendly restarts pop back to their source view before starting;
                // ladder and arena restarts leave the stack as it is.
                APIGame.viewManager.PopViewUntil<ActivityClassicChallengeView>();
            }
            else if (data is GuildFriendlyCombatFinishResult)
            {
                challenger = RivalVO.Initialize(_guildFriendlyCombatFinishResult.challenger);
                rivaler = RivalVO.Initialize(_guildFriendlyCombatFinishResult.rivaler);
                gameId = LadderUtils.GAME_ID;
                gameType = CombatConstant.COMBAT_TYPE_FRIENDLY_DUEL;
                APIGame.viewManager.PopViewUntil<ChatView>();
            }
            else if (data is MineCombatStartData)
            {
                challenger = RivalVO.Initialize(mineCombatStartData.attacker.actor);
                rivaler = RivalVO.Initialize(mineCombatStartData.defender.actor);
                // long.Parse throws on a game id string that is not a whole number, which would
                // end the coroutine before the combat starts.
                gameId = long.Parse(mineCombatStartData.summaryVo.gameId);
                gameType = CombatConstant.COMBAT_TYPE_ARENA;
            }

            if (challenger != null)
            {
                GameUtil.StartReplayCombat(challenger, rivaler, gameId, gameType, false);
            }
        }

    }

    /// <summary>
    /// Sharing needs a guild: without one it shows the LADDER_TEXT_50 alert and returns before the
    /// combat is closed. Otherwise it closes the combat, picks who to attach, pops back to the
    /// source view and posts the share through GameService.ShareVideo.
    /// </summary>
    void OnClickShareButton(GameObject obj)
    {
        if (GameData.actor.guild == null)
        {
            TipContent btcp_2 = TipContent.CreateAlertTip(
            APIGame.LOC_TEXT("LADDER_TEXT_50"),
            APIGame.LOC_TEXT("BUTTON_011"));

            SmallWindowView.Show(btcp_2, (AlertDialog t) =>
            {
            });
            return;
        }
        //close report elements in view
        //close combatbattleview
        //for fl: close report ->close combatbattleview -> close elements in view
        SingletonBase<CombatLogic>.GetInstance().CombatReportClose(true);
        SingletonBase<CombatLogic>.GetInstance().EndCombat();
        APIGame.moduleManager.DispaterEventToModule("CombatModule", "CombatModule_hide", null);
        APIGame.moduleManager.DispaterEventToModule("CombatModule", "CombatModule_ArenaReport_hide", null);

        ActorInfoVO actorInfoVO = null;
        ActorInfos actorInfoVOs = null;
        long gameId = 0;
        int gameType = 0;


        // For live fights the attached actor is the side that is not the local player. If the
        // challenger id parses to GameData.actor.id the rival is sent; otherwise the challenger
        // is. Guild friendly duels have no branch, so nothing is shared for them.
        if (data is PvpLadderCombatFinishResult)
        {
            if (long.Parse(_pvpLadderCombatFinishResult.challenger.id) == GameData.actor.id)
            {
                actorInfoVO = ActorInfoVO.Initialize(_pvpLadderCombatFinishResult.rivaler);
            }
            else
            {
                actorInfoVO = ActorInfoVO.Initialize(_pvpLadderCombatFinishResult.challenger);
            }
            gameId = LadderUtils.GAME_ID;
            gameType = CombatConstant.COMBAT_TYPE_PVP_LADDER_BASIC;
            double score = 0;

            if (_pvpLadderCombatFinishResult.dashboard != null)
            {
                score = _pvpLadderCombatFinishResult.dashboard.score;
            }

            if (LadderUtils.PRETEST)
            {
                APIGame.ddnaManager.SendUserAction("laddertest", "share", score.ToString(), string.Empty, string.Empty);
            }
            else
            {
                APIGame.ddnaManager.SendUserAction("ladder", "share", score.ToString(), string.Empty, string.Empty);
            }
            APIGame.viewManager.PopViewUntil<LadderActivatedView>();
            LadderCombatReportClosed();
        }
        else if (data is PvpEventCombatFinishResultVO)
        {
            if (long.Parse(_pvpEventCombatFinishResultVO.challenger.id) == GameData.actor.id)
            {
                actorInfoVO = ActorInfoVO.Initialize(_pvpEventCombatFinishResultVO.rivaler);
            }
            else
            {
                actorInfoVO = ActorInfoVO.Initialize(_pvpEventCombatFinishResultVO.challenger);
            }
            gameId = LadderUtils.GAME_ID;
            gameType = CombatConstant.COMBAT_TYPE_WEEKLY_EVENT;

            APIGame.viewManager.PopViewUntil<ActivityClassicChallengeView>();
            PvpEVentCombatReportClosed();
        }
        else if (data is MineCombatStartData)
        {
            //goto arena page
            if (long.Parse(mineCombatStartData.attacker.actor.id) == GameData.actor.id)
            {
                actorInfoVO = ActorInfoVO.Initialize(mineCombatStartData.defender.actor);
            }
            else
            {
                actorInfoVO = ActorInfoVO.Initialize(mineCombatStartData.attacker.actor);
            }
            gameId = long.Parse(mineCombatStartData.summaryVo.gameId);
            gameType = CombatConstant.COMBAT_TYPE_ARENA;

            APIGame.viewManager.PopViewUntil<MineArenaView>();
            GameData.actor.Notify("mine_combat_report_closed", null);
        }
        else if (data is ReplayCombatVO)
        {
            // Replays opened from chat share nothing. Other replays send both sides as an
            // ActorInfos object encoded to JSON, with the replay's own game id and type.
            if (replayCombatVO.fromChat == false)
            {
                actorInfoVOs = new ActorInfos();
                actorInfoVOs.actorInfoAttacker = ActorInfoVO.Initialize(replayCombatVO.attacker);
                actorInfoVOs.actorInfoDefender = ActorInfoVO.Initialize(replayCombatVO.defender);
                gameId = replayCombatVO.gameId;
                gameType = replayCombatVO.gameType;

                if (replayCombatVO.gameType == CombatConstant.COMBAT_TYPE_ARENA)
                {
                    APIGame.viewManager.PopViewUntil<MineArenaView>();
                    GameData.actor.Notify("mine_combat_report_closed", null);
                }
                else if (replayCombatVO.gameType == CombatConstant.COMBAT_TYPE_PVP_LADDER_BASIC)
                {
                    if (APIGame.viewModelManager.tvideoWallViewModel.bIsTvideoReplay)
                    {
                        APIGame.viewManager.PopViewUntil<TvideoWallView>();
                        APIGame.viewModelManager.tvideoWallViewModel.bIsTvideoReplay = false;
                    }
                    else
                    {
                        APIGame.viewManager.PopViewUntil<LadderActivatedView>();
                    }
                }
                else if (replayCombatVO.gameType == CombatConstant.COMBAT_TYPE_WEEKLY_EVENT)
                {
                    APIGame.viewManager.PopViewUntil<ActivityClassicChallengeView>();
                }

                // Both close helpers run here. Each sends its notice only while its cached field
                // is still set, so at most the pending one fires.
                LadderCombatReportClosed();
                PvpEVentCombatReportClosed();
            }

        }

        // ActorInfos takes precedence over a single ActorInfoVO; when neither was built, no share
        // request is sent. The callback shows the COMBAT_SHARE_DONE toast only when CheckResponse
        // accepts the response.
        if (actorInfoVOs != null)
        {
            GameService.ShareVideo(JSON.Encode(actorInfoVOs), gameType, gameId, (response) =>
            {
                if (GameUtil.CheckResponse(response, true, true))
                {
                    Toast.Show(APIGame.LOC_TEXT("COMBAT_SHARE_DONE"), 0.8f, UITextStyleType.SHARE_SEND);

                    return;
                }

            });

        }
        else if (actorInfoVO != null)
        {
            GameService.ShareVideo(actorInfoVO, gameType, gameId, (response) =>
            {
                if (GameUtil.CheckResponse(response, true, true))
                {
                    Toast.Show(APIGame.LOC_TEXT("COMBAT_SHARE_DONE"), 0.8f, UITextStyleType.SHARE_SEND);

                    return;
                }

            });
        }

    }

    void OnClickShareSocialButton(GameObject go)
    {
        GameUtil.StartShare(3102);
    }


    /// <summary>
    /// Sends ladder_combat_report_closed with the cached result once, then drops the reference so a
    /// second call sends nothing.
    /// </summary>
    void LadderCombatReportClosed()
    {
        if (this._pvpLadderCombatFinishResult != null)
        {
            GameData.actor.Notify("ladder_combat_report_closed", this._pvpLadderCombatFinishResult);
            this._pvpLadderCombatFinishResult = null;
        }
    }
    /// <summary>
    /// Same one-shot pattern for the weekly event result, using PVP_EVENT_COMBAT_REPORT_CLOSED.
    /// </summary>
    void PvpEVentCombatReportClosed()
    {
        if (this._pvpEventCombatFinishResultVO != null)
        {
            GameData.actor.Notify("PVP_EVENT_COMBAT_REPORT_CLOSED", this._pvpEventCombatFinishResultVO);
            this._pvpEventCombatFinishResultVO = null;
        }
    }

    /// <summary>
    /// Same one-shot pattern for the guild friendly duel result, using
    /// FRIENDLY_BATTLE_COMBAT_REPORT_CLOSED.
    /// </summary>
    void FriendlyBattleCombatReportClosed()
    {
        if (this._guildFriendlyCombatFinishResult != null)
        {
            GameData.actor.Notify("FRIENDLY_BATTLE_COMBAT_REPORT_CLOSED", this._guildFriendlyCombatFinishResult);
            this._guildFriendlyCombatFinishResult = null;
        }
    }





    /// <summary>
    /// Sorts the given member list in place with SortHeroesData, so the caller's list stays
    /// reordered, and returns the Mercenary for the first entry's prototypeId. The list must not be
    /// empty, or members[0] throws ArgumentOutOfRangeException.
    /// </summary>
    Mercenary GetShowMercenary(List<CombatInitRoleVO> members)
    {
        members.Sort(SortHeroesData);

        int prototypeId = members[0].prototypeId;

        Mercenary mercenary = DataHelper.GetMercenary(prototypeId);

        return mercenary;
    }

    /// <summary>
    /// Orders by level descending, then rarity descending, then prototypeId ascending. Example:
    /// (level 30, rarity 4, id 12), (30, 5, 7) and (28, 5, 3) sort to id 7, id 12, id 3, so
    /// GetShowMercenary picks prototype 7.
    /// </summary>
    int SortHeroesData(CombatInitRoleVO combatInitRoleVO1, CombatInitRoleVO CombatInitRoleVO2)
    {
        CombatInitRoleVO combatInitRoleVO = combatInitRoleVO1;
        CombatInitRoleVO combatInitRoleVO21 = CombatInitRoleVO2;

        if (combatInitRoleVO21.level.CompareTo(combatInitRoleVO.level) != 0)
        {
            return combatInitRoleVO21.level.CompareTo(combatInitRoleVO.level);
        }

        if (combatInitRoleVO21.rarity.CompareTo(combatInitRoleVO.rarity) != 0)
        {
            return combatInitRoleVO21.rarity.CompareTo(combatInitRoleVO.rarity);
        }

        return combatInitRoleVO.prototypeId.CompareTo(combatInitRoleVO21.prototypeId);
    }

    /// <summary>
    /// Lays out an arena fight with the attacker on the upper card and the defender below. The
    /// victory branch is chosen when the attacker's id string equals summaryVo.winnerId, and only
    /// that branch shows the rank change.
    /// </summary>
    void ShowMineReport()
    {
        _combatType = CombatConstant.COMBAT_TYPE_ARENA;
        _repeatButton.gameObject.SetActive(true);

        _arenaReport.gameObject.SetActive(true);
        RivalVO challenger = RivalVO.Initialize(mineCombatStartData.attacker.actor);
        RivalVO rivaler = RivalVO.Initialize(mineCombatStartData.defender.actor);

        _playerHeadUp.UpdatePrefab(challenger);
        _playerHeadDown.UpdatePrefab(rivaler);
        _challengerName.text = challenger.name;
        _challengerGuild.text = challenger.guildName;

        _rivalerName.text = rivaler.name;
        _rivalerGuild.text = rivaler.guildName;

        _challengerGuild.text = challenger.guildName;
        if (challenger.guild != null)
        {
            _challengerGuildIcon.gameObject.SetActive(true);
            UIUtils.SetSprite(_challengerGuildIcon, challenger.guild.GuildIcon.icon);
        }
        else
        {
            _challengerGuildIcon.gameObject.SetActive(false);
        }

        if (rivaler.guild != null)
        {
            _rivalerGuildIcon.gameObject.SetActive(true);
            UIUtils.SetSprite(_rivalerGuildIcon, rivaler.guild.GuildIcon.icon);
        }
        else
        {
            _rivalerGuildIcon.gameObject.SetActive(false);
        }

        if (mineCombatStartData.attacker.actor.id.Equals(mineCombatStartData.summaryVo.winnerId))
        {

            Action<Transform> func = delegate (Transform _tf)
            {
                UIText _winText = _tf.GetComponent<UIComponents>().texts[0] as UIText;
                _winText.text = APIGame.LOC_TEXT("COMBAT_REPORT_002");
            };
            // The callback receives the effect's transform and writes the localised banner into
            // the first text of its UIComponents.
            ShowUIEffect("ui_combat_report_pvp_victory", "ui_combat_report_pvp_victory", _pvpeffectPos.transform, "ui_effect", func, "FontUI");

            _playerUpRank.StyleType = UITextStyleType.ARENA_UP;
            // Shows the floor change as preFloor minus postFloor next to the up icon. For example,
            // preFloor 10 and postFloor 7 display 3.
            _playerUpRank.text = StringUtils.fmt("<img src=$<1> scale=1.2 />\n$<2>",
                "icon_1_up",
                mineCombatStartData.summaryVo.preFloor - mineCombatStartData.summaryVo.postFloor
                );
            _playerUpRank.gameObject.SetActive(true);
            _playerDownRank.gameObject.SetActive(false);

            APIGame.audioManager.PlaySoundFx("pvp_win", "pvp_win");
            APIGame.ddnaManager.SendGameFlow("GAMEFLOW_MINECOMBAT_WIN");
            // Guide event 5 is sent after a win and 6 after a loss, as in the ladder and PvP
            // report paths.
            superFunction.SuperFunction.Instance.DispatchEvent<int>(GuideWeakManager.eventGo, "guideWeakEventName", 5);
        }
        else
        {
            Action<Transform> func = delegate (Transform _tf)
            {
                UIText _loseText = _tf.GetComponent<UIComponents>().texts[0] as UIText;
                _loseText.text = APIGame.LOC_TEXT("COMBAT_REPORT_001");
            };
            ShowUIEffect("ui_combat_report_pvp_defeated", "ui_combat_report_pvp_defeated", _pvpeffectPos.transform, "ui_effect", func, "FontUI");

            _playerUpRank.gameObject.SetActive(false);
            _playerDownRank.gameObject.SetActive(false);

            APIGame.audioManager.PlaySoundFx("pvp_lose", "pvp_lose");
            APIGame.ddnaManager.SendGameFlow("GAMEFLOW_MINECOMBAT_DEFAULT");
            superFunction.SuperFunction.Instance.DispatchEvent<int>(GuideWeakManager.eventGo, "guideWeakEventName", 6);
        }

        _leftHeroImage.gameObject.SetActive(false);
        _rightHeroImage.gameObject.SetActive(false);
    }

    /// <summary>
    /// Replays keep attacker and defender as stored and never set _combatType. Share buttons are
    /// hidden for replays opened from chat. Ladder and event replays call UpdatePrefab with an
    /// extra 0, as the live ladder and event reports do.
    /// </summary>
    void ShowReplayReport()
    {
        _repeatButton.gameObject.SetActive(true);
        _arenaReport.gameObject.SetActive(true);
        if (replayCombatVO.fromChat)
        {
            _shareButton.gameObject.SetActive(false);
            _shareSocialButton.gameObject.SetActive(false);
        }
        else
        {
            _shareButton.gameObject.SetActive(true);
            _shareSocialButton.gameObject.SetActive(shareIsVisible);
        }

        RivalVO challenger = replayCombatVO.attacker;
        RivalVO rivaler = replayCombatVO.defender;

        if (replayCombatVO.gameType == CombatConstant.COMBAT_TYPE_PVP_LADDER_BASIC || replayCombatVO.gameType == CombatConstant.COMBAT_TYPE_WEEKLY_EVENT)
        {
            _playerHeadUp.UpdatePrefab(challenger, 0);
            _playerHeadDown.UpdatePrefab(rivaler, 0);
        }
        else
        {
            _playerHeadUp.UpdatePrefab(challenger);
            _playerHeadDown.UpdatePrefab(rivaler);
        }

        _challengerName.text = challenger.name;
        _challengerGuild.text = challenger.guildName;

        _rivalerName.text = rivaler.name;
        _rivalerGuild.text = rivaler.guildName;

        _challengerGuild.text = challenger.guildName;
        if (challenger.guild != null)
        {
            _challengerGuildIcon.gameObject.SetActive(true);
            UIUtils.SetSprite(_challengerGuildIcon, challenger.guild.GuildIcon.icon);
        }
        else
        {
            _challengerGuildIcon.gameObject.SetActive(false);
        }

        if (rivaler.guild != null)
        {
            _rivalerGuildIcon.gameObject.SetActive(true);
            UIUtils.SetSprite(_rivalerGuildIcon, rivaler.guild.GuildIcon.icon);
        }
        else
        {
            _rivalerGuildIcon.gameObject.SetActive(false);
        }


        // The outcome comes from reportVo.combatStatus.status. COMBAT_OVER_ATTACKER_WIN plays the
        // victory effect and any other status plays the defeat effect. Either way
        // COMBAT_REPORT_003 names the winning side, and rank changes are never shown for replays.
        if (replayCombatVO.reportVo.combatStatus.status == CombatConstant.COMBAT_OVER_ATTACKER_WIN)
        {
            Action<Transform> func = delegate (Transform _tf)
            {
                UIText _winText = _tf.GetComponent<UIComponents>().texts[0] as UIText;
                _winText.text = APIGame.LOC_TEXT("COMBAT_REPORT_003", challenger.name);
            };
            ShowUIEffect("ui_combat_report_pvp_victory", "ui_combat_report_pvp_victory", _pvpeffectPos.transform, "ui_effect", func, "FontUI");

            _playerUpRank.gameObject.SetActive(false);
            _playerDownRank.gameObject.SetActive(false);

            APIGame.audioManager.PlaySoundFx("pvp_win", "pvp_win");
        }
        else
        {
            Action<Transform> func = delegate (Transform _tf)
            {
                UIText _loseText = _tf.GetComponent<UIComponents>().texts[0] as UIText;
                _loseText.text = APIGame.LOC_TEXT("COMBAT_REPORT_003", rivaler.name);
            };
            ShowUIEffect("ui_combat_report_pvp_defeated", "ui_combat_report_pvp_defeated", _pvpeffectPos.transform, "ui_effect", func, "FontUI");

            _playerUpRank.gameObject.SetActive(false);
            _playerDownRank.gameObject.SetActive(false);

            APIGame.audioManager.PlaySoundFx("pvp_lose", "pvp_lose");
        }

        _leftHeroImage.gameObject.SetActive(false);
        _rightHeroImage.gameObject.SetActive(false);
    }

    /// <summary>
    /// Puts the local player on the upper card: if the challenger is not GameData.actor.id, the two
    /// sides and their teams are swapped. PRETEST mode hides the repeat and both share buttons.
    /// </summary>
    void ShowPVPLadderReport()
    {
        _combatType = CombatConstant.COMBAT_TYPE_PVP_LADDER_BASIC;
        _arenaReport.gameObject.SetActive(true);
        if (LadderUtils.PRETEST)
        {
            _repeatButton.gameObject.SetActive(false);
            _shareButton.gameObject.SetActive(false);
            _shareSocialButton.gameObject.SetActive(false);
        }
        else
        {
            _repeatButton.gameObject.SetActive(true);
            _shareButton.gameObject.SetActive(true);
            _shareSocialButton.gameObject.SetActive(shareIsVisible);
        }

        long challengerId = Convert.ToInt64(_pvpLadderCombatFinishResult.challenger.id);
        long rivalerId = Convert.ToInt64(_pvpLadderCombatFinishResult.rivaler.id);

        RivalVO challenger;
        RivalVO rivaler;
        Mercenary challengerMercenary;
        Mercenary rivalerMercenary;

        if (challengerId == GameData.actor.id)
        {
            challenger = RivalVO.Initialize(_pvpLadderCombatFinishResult.challenger);
            rivaler = RivalVO.Initialize(_pvpLadderCombatFinishResult.rivaler);
            // GetShowMercenary sorts each team's member list in place. The attack team belongs to
            // whichever side was the challenger.
            challengerMercenary = GetShowMercenary(_pvpLadderCombatFinishResult.combatInitDataVo.initTeamAttack.members);
            rivalerMercenary = GetShowMercenary(_pvpLadderCombatFinishResult.combatInitDataVo.initTeamDefense.members);
        }
        else
        {
            challenger = RivalVO.Initialize(_pvpLadderCombatFinishResult.rivaler);
            rivaler = RivalVO.Initialize(_pvpLadderCombatFinishResult.challenger);
            challengerMercenary = GetShowMercenary(_pvpLadderCombatFinishResult.combatInitDataVo.initTeamDefense.members);
            rivalerMercenary = GetShowMercenary(_pvpLadderCombatFinishResult.combatInitDataVo.initTeamAttack.members);
        }

        _playerHeadUp.UpdatePrefab(challenger, 0);
        _playerHeadDown.UpdatePrefab(rivaler, 0);
        _challengerName.text = challenger.name;
        _challengerGuild.text = challenger.guildName;
        if (challenger.guild != null)
        {
            _challengerGuildIcon.gameObject.SetActive(true);
            UIUtils.SetSprite(_challengerGuildIcon, challenger.guild.GuildIcon.icon);
        }
        else
        {
            _challengerGuildIcon.gameObject.SetActive(false);
        }
        _rivalerName.text = rivaler.name;
        _rivalerGuild.text = rivaler.guildName;
        if (rivaler.guild != null)
        {
            _rivalerGuildIcon.gameObject.SetActive(true);
            UIUtils.SetSprite(_rivalerGuildIcon, rivaler.guild.GuildIcon.icon);
        }
        else
        {
            _rivalerGuildIcon.gameObject.SetActive(false);
        }
        // A win means winnerId equals the local actor id, whichever side attacked.
        bool won = _pvpLadderCombatFinishResult.winnerId == GameData.actor.id ? true : false;

        if (won)
        {
            // On a win the two rankings are swapped. challenger.ranking, which is later passed to
            // EVALUATE_LADDER_SCORE, then holds the rival's former ranking: own 120 and rival 95
            // fire 95. On a loss it keeps the player's own ranking.
            int rank = challenger.ranking;
            challenger.ranking = rivaler.ranking;
            rivaler.ranking = rank;

            Action<Transform> func = delegate (Transform _tf)
            {
                UIText _winText = _tf.GetComponent<UIComponents>().texts[0] as UIText;
                _winText.text = APIGame.LOC_TEXT("COMBAT_REPORT_002");
            };
            ShowUIEffect("ui_combat_report_pvp_victory", "ui_combat_report_pvp_victory", _pvpeffectPos.transform, "ui_effect", func, "FontUI");

            _playerUpRank.StyleType = UITextStyleType.ARENA_UP;
            // On a win the score change sits next to the up icon. On a loss the down icon shows
            // its absolute value, so -15 displays 15. The text stays hidden when IsTrailMode is
            // true, under PRETEST, and when scoreChange is 0.
            _playerUpRank.text = StringUtils.fmt("<img src=$<1> scale=1.2 />\n$<2>",
                "icon_1_up",
                _pvpLadderCombatFinishResult.scoreChange
                );
            _playerUpRank.gameObject.SetActive(APIGame.viewModelManager.ladderActivatedViewModel.IsTrailMode() ? false : true);
            _playerDownRank.gameObject.SetActive(false);
            if (_pvpLadderCombatFinishResult.scoreChange == 0 || LadderUtils.PRETEST)
            {
                _playerUpRank.gameObject.SetActive(false);
            }
            APIGame.audioManager.PlaySoundFx("pvp_win", "pvp_win");

            superFunction.SuperFunction.Instance.DispatchEvent<int>(GuideWeakManager.eventGo, "guideWeakEventName", 5);

            // Guide event 22 is also sent when IsTrailFinallyStep returns true.
            if (APIGame.viewModelManager.ladderActivatedViewModel.IsTrailFinallyStep())
            {
                superFunction.SuperFunction.Instance.DispatchEvent<int>(GuideWeakManager.eventGo, "guideWeakEventName", 22);
            }
        }
        else
        {
            Action<Transform> func = delegate (Transform _tf)
            {
                UIText _loseText = _tf.GetComponent<UIComponents>().texts[0] as UIText;
                _loseText.text = APIGame.LOC_TEXT("COMBAT_REPORT_001");
            };
            ShowUIEffect("ui_combat_report_pvp_defeated", "ui_combat_report_pvp_defeated", _pvpeffectPos.transform, "ui_effect", func, "FontUI");

            _playerUpRank.StyleType = UITextStyleType.ARENA_DOWN;
            _playerUpRank.text = StringUtils.fmt("<img src=$<1> scale=1.2 />\n$<2>",
                "icon_1_down",
                Math.Abs(_pvpLadderCombatFinishResult.scoreChange)
                );
            _playerUpRank.gameObject.SetActive(APIGame.viewModelManager.ladderActivatedViewModel.IsTrailMode() ? false : true);
            _playerDownRank.gameObject.SetActive(false);
            if (_pvpLadderCombatFinishResult.scoreChange == 0 || LadderUtils.PRETEST)
            {
                _playerUpRank.gameObject.SetActive(false);
            }
            APIGame.audioManager.PlaySoundFx("pvp_lose", "pvp_lose");

            superFunction.SuperFunction.Instance.DispatchEvent<int>(GuideWeakManager.eventGo, "guideWeakEventName", 6);
        }

        _leftHeroImage.gameObject.SetActive(false);
        _rightHeroImage.gameObject.SetActive(false);

        // The win streak gets +1 for a win and -1 for a loss. The game flow event carries the
        // result and LadderUtils.GAME_ID as strings.
        GameUtil.RecordLadderWinStreak(won ? 1 : -1);

        APIGame.ddnaManager.SendGameFlow("GAMEFLOW_LADDER_COMBAT_END", won.ToString(), LadderUtils.GAME_ID.ToString());

        Trigger.Fire("EVALUATE_LADDER_SCORE", challenger.ranking);

        if (won)
        {
            Trigger.Fire("LADDER_COMBAT_WIN", null);
        }
    }

    /// <summary>
    /// Shared layout for weekly event and guild friendly duel results, called with the fields of
    /// the cached result. Like the ladder path it puts the local player on the upper card, but it
    /// never shows rank changes.
    /// </summary>
    public void ShowPVPReport(int combatType, long winnerId, CombatInitDataVO combatInitData, RaceActor challenger, RaceActor rivaler)
    {
        _combatType = combatType;
        // Friendly duels hide the share-to-chat button. The social share button follows
        // shareIsVisible for both types.
        bool canBeShared = combatType != CombatConstant.COMBAT_TYPE_FRIENDLY_DUEL;

        _arenaReport.gameObject.SetActive(true);
        _repeatButton.gameObject.SetActive(true);
        _shareButton.gameObject.SetActive(canBeShared);
        _shareSocialButton.gameObject.SetActive(shareIsVisible);

        // Ids arrive as strings and are converted with Convert.ToInt64, which throws on
        // non-numeric text.
        long challengerId = Convert.ToInt64(challenger.id);
        long rivalerId = Convert.ToInt64(rivaler.id);

        RivalVO challengerRolvaVO;
        RivalVO rivalerRolvaVO;

        Mercenary challengerMercenary;
        Mercenary rivalerMercenary;

        if (challengerId == GameData.actor.id)
        {
            challengerRolvaVO = RivalVO.Initialize(challenger);
            rivalerRolvaVO = RivalVO.Initialize(rivaler);
            challengerMercenary = GetShowMercenary(combatInitData.initTeamAttack.members);
            rivalerMercenary = GetShowMercenary(combatInitData.initTeamDefense.members);
        }
        else
        {
            challengerRolvaVO = RivalVO.Initialize(rivaler);
            rivalerRolvaVO = RivalVO.Initialize(challenger);
            challengerMercenary = GetShowMercenary(combatInitData.initTeamDefense.members);
            rivalerMercenary = GetShowMercenary(combatInitData.initTeamAttack.members);
        }
        // Weekly event cards use the UpdatePrefab overload with 0; friendly duels use the default
        // one.
        if (combatType == CombatConstant.COMBAT_TYPE_WEEKLY_EVENT)
        {
            _playerHeadUp.UpdatePrefab(challengerRolvaVO, 0);
            _playerHeadDown.UpdatePrefab(rivalerRolvaVO, 0);
        }
        else
        {
            _playerHeadUp.UpdatePrefab(challengerRolvaVO);
            _playerHeadDown.UpdatePrefab(rivalerRolvaVO);
        }
        _challengerName.text = challengerRolvaVO.name;
        _challengerGuild.text = challengerRolvaVO.guildName;
        if (challengerRolvaVO.guild != null)
        {
            _challengerGuildIcon.gameObject.SetActive(true);
            UIUtils.SetSprite(_challengerGuildIcon, challengerRolvaVO.guild.GuildIcon.icon);
        }
        else
        {
            _challengerGuildIcon.gameObject.SetActive(false);
        }
        _rivalerName.text = rivalerRolvaVO.name;
        _rivalerGuild.text = rivalerRolvaVO.guildName;

        if (rivalerRolvaVO.guild != null)
        {
            _rivalerGuildIcon.gameObject.SetActive(true);
            UIUtils.SetSprite(_rivalerGuildIcon, rivalerRolvaVO.guild.GuildIcon.icon);
        }
        else
        {
            _rivalerGuildIcon.gameObject.SetActive(false);
        }
        // The result is judged from the local player's side only: winnerId must equal
        // GameData.actor.id.
        bool won = winnerId == GameData.actor.id ? true : false;

        if (won)
        {
            int rank = challengerRolvaVO.ranking;
            challengerRolvaVO.ranking = rivalerRolvaVO.ranking;
            rivalerRolvaVO.ranking = rank;

            Action<Transform> func = (_tf) =>
            {
                UIText _winText = _tf.GetComponent<UIComponents>().texts[0] as UIText;
                _winText.text = APIGame.LOC_TEXT("COMBAT_REPORT_002");
            };

            ShowUIEffect("ui_combat_report_pvp_victory", "ui_combat_report_pvp_victory", _pvpeffectPos.transform, "ui_effect", func, "FontUI");
            _playerUpRank.gameObject.SetActive(false);
            _playerDownRank.gameObject.SetActive(false);

            APIGame.audioManager.PlaySoundFx("pvp_win", "pvp_win");

            superFunction.SuperFunction.Instance.DispatchEvent<int>(GuideWeakManager.eventGo, "guideWeakEventName", 5);
        }
        else
        {
            Action<Transform> func = delegate (Transform _tf)
            {
                UIText _loseText = _tf.GetComponent<UIComponents>().texts[0] as UIText;
                _loseText.text = APIGame.LOC_TEXT("COMBAT_REPORT_001");
            };
            ShowUIEffect("ui_combat_report_pvp_defeated", "ui_combat_report_pvp_defeated", _pvpeffectPos.transform, "ui_effect", func, "FontUI");

            _playerUpRank.gameObject.SetActive(false);
            _playerDownRank.gameObject.SetActive(false);

            APIGame.audioManager.PlaySoundFx("pvp_lose", "pvp_lose");

            superFunction.SuperFunction.Instance.DispatchEvent<int>(GuideWeakManager.eventGo, "guideWeakEventName", 6);
        }

        _leftHeroImage.gameObject.SetActive(false);
        _rightHeroImage.gameObject.SetActive(false);
    }

    /// <summary>
    /// Reacts to the toggle's new state. On opens EmotionView and shows the mask and lock toggle;
    /// off closes EmotionView and hides both.
    /// </summary>
    void OnEmotionButtonClick(GameObject obj)
    {
        if (_emotionToggle.isOn)
        {
            _emotionMask.gameObject.SetActive(true);
            APIGame.viewManager.ShowView<EmotionView>();
            _emotionLockToggle.gameObject.SetActive(true);
        }
        else
        {
            _emotionMask.gameObject.SetActive(false);
            APIGame.viewManager.GetView<EmotionView>().Close();
            _emotionLockToggle.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Handles the local player choosing an emotion. It closes EmotionView, hides the toggle and
    /// shows the emotion under the own root, then sends it JSON-encoded to CombatLogic with the
    /// local actor id and LadderUtils.GAME_ID.
    /// </summary>
    void LadderSendEmotion(object obj)
    {
        _emotionToggle.isOn = false;
        _emotionToggle.gameObject.SetActive(false);
        _emotionMask.gameObject.SetActive(false);
        _emotionLockToggle.gameObject.SetActive(false);
        APIGame.viewManager.GetView<EmotionView>().Close();
        ShowEmotion(obj, _selfEmotionRoot.transform, true);
        // The timeout reads IsTrailMode when it fires 3 seconds later, not when the emotion was
        // sent.
        Utils.SetTimeout(() => { _emotionToggle.gameObject.SetActive(!APIGame.viewModelManager.ladderActivatedViewModel.IsTrailMode()); }, 3f);
        SingletonBase<CombatLogic>.GetInstance().LadderEmotion(GameData.actor.id, LadderUtils.GAME_ID, JSON.Encode(obj));
    }

    /// <summary>
    /// Opponent emotions go under the other root and are dropped while the lock toggle is on.
    /// </summary>
    void ShowPollEmotion(object obj)
    {
        ShowEmotion(obj, _otherEmotionRoot.transform, false);
    }

    /// <summary>
    /// The lock toggle filters only calls with isSelf false, so the player's own emotions always
    /// show. Payloads other than EmotionAnimation and EmotionPhrase are ignored.
    /// </summary>
    void ShowEmotion(object obj, Transform parent, bool isSelf = false)
    {
        if (_emotionLockToggle.isOn && !isSelf)
        {
            return;
        }

        if (obj is EmotionAnimation)
        {
            EmotionAnimation eAmin = obj as EmotionAnimation;

            // Two callback loads run in sequence: first the emotion_report_animation container,
            // then the emotion's own animation, which is placed under selfRoot or otherRoot inside
            // the container. The container is destroyed 3 seconds after the inner load completes,
            // and its child goes with it.
            Action<GameObject> emotionAction = (GameObject instance) =>
            {
                instance.transform.SetParent(parent, false);

                Action<GameObject> starAction = (GameObject instance1) =>
                {
                    Transform starRoot;
                    if (isSelf)
                    {
                        starRoot = instance.transform.Find("selfRoot");
                    }
                    else
                    {
                        starRoot = instance.transform.Find("otherRoot");
                    }
                    instance1.transform.SetParent(starRoot, false);
                    APIGame.audioManager.PlaySoundFx(eAmin.sound, eAmin.sound, false, 0);
                    UnityEngine.Object.Destroy(instance, 3);
                };
                gameObjectFactory.GameObjectFactory.Instance.GetGameObject(eAmin.resource.animation, starAction);
            };

            gameObjectFactory.GameObjectFactory.Instance.GetGameObject("emotion_report_animation", emotionAction);
        }
        else if (obj is EmotionPhrase)
        {
            EmotionPhrase ePhrase = obj as EmotionPhrase;

            // Both labels get the phrase, but only the one matching isSelf is shown. The instance
            // is destroyed after 3 seconds.
            Action<GameObject> emotionAction = (GameObject instance) =>
            {
                instance.transform.SetParent(parent, false);
                UIText selfText = instance.transform.Find("selfText").GetComponent<UIText>();
                UIText otherText = instance.transform.Find("otherText").GetComponent<UIText>();
                selfText.text = ePhrase.text;
                otherText.text = ePhrase.text;

                if (isSelf)
                {
                    selfText.gameObject.SetActive(true);
                    otherText.gameObject.SetActive(false);
                }
                else
                {
                    selfText.gameObject.SetActive(false);
                    otherText.gameObject.SetActive(true);
                }

                UnityEngine.Object.Destroy(instance, 3);
            };
            gameObjectFactory.GameObjectFactory.Instance.GetGameObject("emotion_report_text", emotionAction);
        }
    }

    /// <summary>
    /// Clicking the mask ends in the same state as turning the toggle off: the toggle is cleared,
    /// the mask and lock toggle are hidden, and EmotionView is closed.
    /// </summary>
    void OnEmotionMaskClick(GameObject obj)
    {
        _emotionToggle.isOn = false;
        _emotionMask.gameObject.SetActive(false);
        _emotionLockToggle.gameObject.SetActive(false);
        APIGame.viewManager.GetView<EmotionView>().Close();
    }

    /// <summary>
    /// Uploads by the current combat id from CombatLogic's combat manager, converted to a string.
    /// </summary>
    void OnUploadClick(GameObject go)
    {
        APIGame.viewModelManager.tvideoWallViewModel.UploadVideo(SingletonBase<CombatLogic>.GetInstance().GetCombatManager().combatId.ToString());
    }

    /// <summary>
    /// Sends a like for the current combat id. The callback rewrites the count, switches icon and
    /// background between the liked and unliked sprites, and tells the replay list it changed.
    /// </summary>
    void OnGoodClick(GameObject go)
    {
        APIGame.viewModelManager.tvideoWallViewModel.LikeReplay(SingletonBase<CombatLogic>.GetInstance().GetCombatManager().combatId.ToString(), (vo) =>
        {
            _goodBtnText.text = vo.likes.ToString();
            string str = vo.liked ? "good" : "un_good";
            UIUtils.SetSprite(_goodBtnImg, str);
            str = vo.liked ? "button_019" : "button_002";
            UIUtils.SetSprite(_goodBtn.GetComponent<Image>(), str);
            APIGame.viewModelManager.tvideoWallViewModel.GetReplayListVo(true).Notify("REPLAY_LIST_VO_CHANGED", null);
        });
    }

    /// <summary>
    /// The like button is tied to the bIsTvideoReplay flag of the view model.
    /// </summary>
    private bool IsShowGoodBtn()
    {
        return APIGame.viewModelManager.tvideoWallViewModel.bIsTvideoReplay;
    }

    /// <summary>
    /// Live ladder results show the upload button whenever IsShowUploadBtn allows it. A replay also
    /// needs the local actor as attacker or defender, the ladder game type, and bIsTvideoReplay
    /// false. Every other data type hides the button.
    /// </summary>
    private void ShowUploadBtn()
    {
        if (data is PvpLadderCombatFinishResult)
        {
            _uploadBtn.gameObject.SetActive(APIGame.viewModelManager.tvideoWallViewModel.IsShowUploadBtn());
        }
        else if (data is ReplayCombatVO)
        {
            ReplayCombatVO replayData = (data as ReplayCombatVO);
            bool check1 = (replayData.attacker.id == GameData.actorId
                || replayData.defender.id == GameData.actorId);

            bool check2 = check1
                && replayData.gameType == CombatConstant.COMBAT_TYPE_PVP_LADDER_BASIC
                && APIGame.viewModelManager.tvideoWallViewModel.bIsTvideoReplay == false;

            _uploadBtn.gameObject.SetActive(check2 && APIGame.viewModelManager.tvideoWallViewModel.IsShowUploadBtn());
        }
        else
        {
            _uploadBtn.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Resets both share buttons to visible and the like button to hidden. For replays under
    /// bIsTvideoReplay it then shows the like button with the count and liked state from
    /// GetReplayVo and hides both share buttons.
    /// </summary>
    private void ShowGoodBtn()
    {
        _shareButton.gameObject.SetActive(true);
        _shareSocialButton.gameObject.SetActive(true);
        _goodBtn.gameObject.SetActive(false);
        if (data is ReplayCombatVO && IsShowGoodBtn())
        {
            ReplayInfoVO vo = APIGame.viewModelManager.tvideoWallViewModel.GetReplayVo((data as ReplayCombatVO).gameId);
            _goodBtnText.text = vo.likes.ToString();
            string str = vo.liked ? "good" : "un_good";
            UIUtils.SetSprite(_goodBtnImg, str);
            str = vo.liked ? "button_019" : "button_002";
            UIUtils.SetSprite(_goodBtn.GetComponent<Image>(), str);
            _shareButton.gameObject.SetActive(false);
            _shareSocialButton.gameObject.SetActive(false);
            _goodBtn.gameObject.SetActive(true);
        }
    }
}
