/*
 * Runs the full-screen ladder (PVP) screen. It shows the player's score, grade model and a score
 * bar with tick marks every 50 points, the defense formation of up to three heroes checked against
 * rarity limits, the daily award group and ladder tasks, and the season and settlement countdowns;
 * in trial mode most season UI is hidden. Init resolves widgets by fixed index and reads config,
 * AddListener binds clicks and view-model events, and OnEnter calls UpdateView and then
 * TrialModeDispose. UpdateView re-reads the shared _ladderVo before redrawing each section. The
 * countdowns and the award-group timer send dashboard requests, and the view model's
 * DashBoardChanged event calls UpdateView again.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System;
using gameObjectFactory;
using superFunction;
using superTween;
using DG.Tweening;

/// <summary>
/// Widgets are taken from uiComponents by position in InitComponents, so the prefab's button, text,
/// image, object and slider lists must keep the order those indices assume.
/// </summary>
public class LadderActivatedView : FullScreenWindowView
{
    public const string UI_RES_NAME = "LadderActivatedPanel";

    private LadderActivatedViewModel _viewModel;
    private LadderVo _ladderVo;

    private UIButton _battleBtn;
    private UIButton _historyBtn;
    private UIButton _changeBtn;
    private UIButton _infoBtn;
    private UIButton _rankButton;
    private UIButton chestInfoBt;
    private UIButton _addMembershipButton;
    private UIText _changeBtnText;
    private UIText _battleBtnText;
    private UIText _scoreText;
    private UIText _titleText;
    private UIText _rankingText;
    private UIText _levelText;
    private UIText _seasonTipText;
    private UIText _scoreText1;
    private UnityEngine.UI.RawImage _weekChestImage;

    private LadderAwardGroup _weekAwardGroup;
    private List<GameObject> _slots;
    private GameObject _defenseHeroGroup;
    private GameObject _reserveObj;
    /// <summary>
    /// Milliseconds left until settlement ends, computed from the server clock and reduced by 1000
    /// on each per-second tick.
    /// </summary>
    private long _settleLeftCoutdown;

    /// <summary>
    /// Milliseconds until the season ends (status 1) or begins (any other status); it is clamped to
    /// 0 once it runs out.
    /// </summary>
    private long _seasonCountdown;

    /// <summary>
    /// Rarity caps, 1 each by default and overwritten from config in Init; OutLimit uses the first
    /// three as cumulative caps, so _purpleCount limits heroes of rarity 3 or higher, not rarity 3
    /// alone.
    /// </summary>
    private int _orangeCount = 1;
    private int _purpleCount = 1;
    private int _blueCount = 1;
    private int _greenCount = 1;
    private Image _stageImage;

    private Image _cupImage;

    private Image _touchImage;

    private Image _scoreAwardImg;

    private Image _scoreAwardLightImg;

    private GameObject _stage;

    private GameObject _legendary;

    private GameObject _currentStage;

    private GameObject _currentLegendary;

    private GameObject _seasonChestObj;

    private UIComponents _ladderTaskComponent;

    private GameObject _taskComplete;

    private GameObject _taskProgress;

    private UIText _taskDescribeText;

    private UIText _taskProgressText;

    private UIText _taskbeOpenText;

    private AwardHeroCard _taskAwardCard;

    private UIText _ladderTaskNum;

    private Button _tvideoWallBtn;

    private UIText _tvideoWallText;

    private Slider _scoreSlider;
    private GameObject _rootDeepObj;
    private GameObject _rootShadowObj;
    private GameObject _itemLineObj;
    /// <summary>
    /// Pool of tick-mark copies for the score bar. UpdateScoreText grows it on demand and never
    /// shrinks it; surplus entries are hidden.
    /// </summary>
    private List<GameObject> _lineObjs;

    //奖杯进度条长度
    private float _scoreRootWidth = 0;
    //奖杯进度条上标准间隔条的位置
    private Vector3 _itemLineOldPos;
    private GameObject _bottomImgObj;

    /// <summary>
    /// Tutorial step seen at the last check; OncombatEnd compares it with the current step to
    /// decide whether trial data needs another dashboard fetch.
    /// </summary>
    private int _curTurorialStep;
    /// <summary>
    /// Counts how many times the settlement countdown has expired. Requests go out only while it is
    /// below 3, so at most two dashboard requests are sent per settlement period.
    /// UpdateSettleLeftCoutdown resets it to 0 once status is no longer 2.
    /// </summary>
    private int sendDashBoardCount = 0;
    /// <summary>
    /// The order matters: InitComponents must fill the widget fields before InitStaticalLable and
    /// the _taskbeOpenText assignment below use them.
    /// </summary>
    public override void Init()
    {
        base.Init();
        _lineObjs= new List<GameObject>();
        viewParams.viewType = ViewType.MODAL_WINDOW_FULL;
        _viewModel = APIGame.viewModelManager.ladderActivatedViewModel;
        InitComponents();
        InitStaticalLable();
        // Whenever the view stack changes and this view ends up on top, the shared header is
        // switched to the ladder menu title.
        APIGame.eventManager.Register(EventNotifyType.VIEW_STACK_CHANGED, (stackTopView) =>
        {
            if (stackTopView as BaseView == this)
            {
                APIGame.eventManager.Dispatcher(EventNotifyType.HEADER_TEXT_CHANGED, APIGame.LOC_TEXT("PVP_MENU_002"));
            }
        });
        _taskbeOpenText.text = APIGame.LOC_TEXT("TASK_TEXT_005");
      

        // The config maps rarity levels to caps. A null result keeps the defaults of 1, while a
        // non-null dictionary missing any key from 1 to 4 makes the indexer throw
        // KeyNotFoundException.
        Dictionary<int, int> pvpRarity = ConfigValue.GetPvpRarityLimit();
        if (pvpRarity != null)
        {
            _orangeCount = pvpRarity[4];
            _purpleCount = pvpRarity[3];
            _blueCount = pvpRarity[2];
            _greenCount = pvpRarity[1];
        }
       
        // During a membership payment this event grays or ungrays the add-membership button
        // through MembershipPurchaseCancel.
        SuperFunction.Instance.AddEventListener<bool>(APIGame.Instance().gameObject, "MEMBERSHIP_DURING_PAYMENT", MembershipPurchaseCancel);
        // Initial snapshot of the tutorial step, compared again after each combat.
        _curTurorialStep = _viewModel.GetTurorialStep();
    }
    
    private void OnScoreAwardClick(GameObject go)
    {
        // _ladderVo.grade here is the value UpdateStageImage wrote back from the score, not
        // necessarily the server's field.
        APIGame.moduleManager.DispaterEventToModule("LadderModule", "LadderModule_LadderGradeView_show", _ladderVo.grade);
    }
    private void OnCupImageClick(GameObject go)
    {
    }
    private void OnStageImageClick(GameObject go)
    {
        // In trial mode, tapping the stage model does nothing; in ranked mode it opens the same
        // grade view as the score award icon.
        if (APIGame.viewModelManager.ladderActivatedViewModel.IsTrailMode())
        {
            return;
        }
        APIGame.moduleManager.DispaterEventToModule("LadderModule", "LadderModule_LadderGradeView_show", _ladderVo.grade);
    }
    private void OnClickRankButton(GameObject go)
    {
        APIGame.viewModelManager.rankListViewModel.OpenRankList();
        // Analytics events go under the "laddertest" category while PRETEST is set and under
        // "ladder" otherwise, with the current score as the value; the match-start and chest-open
        // events follow the same pattern.
        if (LadderUtils.PRETEST)
        {
            APIGame.ddnaManager.SendUserAction("laddertest", "rank", _ladderVo.score.ToString(), string.Empty, string.Empty);
        }
        else
        {
            APIGame.ddnaManager.SendUserAction("ladder", "rank", _ladderVo.score.ToString(), string.Empty, string.Empty);
        }
    }
    private void OnClickChestInfoBt(GameObject go)
    {
        APIGame.moduleManager.DispaterEventToModule("CheckInModule", "checkInRuleModule_show", APIGame.LOC_TEXT_N("RULES_LADDER_DAILY_CHEST"));
    }
    private void OnClickTvideoWall(GameObject go)
    {
        APIGame.viewModelManager.tvideoWallViewModel.OpenTvideoWall();
    }
    /// <summary>
    /// Click handlers are assigned with =, so binding again replaces them. View-model events use
    /// +=, so every subscription here needs its -= in RemoveListener, or UpdateView and the other
    /// handlers would fire more than once.
    /// </summary>
    public override void AddListener()
    {
        base.AddListener();
        UIEventTrigger.Get(_battleBtn).onClick = OnBattleBtnClick;
        UIEventTrigger.Get(_historyBtn).onClick = OnHistoryBtnClick;
        UIEventTrigger.Get(_weekChestImage).onClick = OnWeekChestImageClick;

        UIEventTrigger.Get(_changeBtn).onClick = OnChangeBtnClick;
        UIEventTrigger.Get(_infoBtn).onClick = OnSeasonInfoBtnClick;
        UIEventTrigger.Get(_cupImage).onClick = OnCupImageClick;
        UIEventTrigger.Get(_scoreAwardImg).onClick = OnScoreAwardClick;
        UIEventTrigger.Get(_touchImage).onClick = OnStageImageClick;
        UIEventTrigger.Get(_rankButton).onClick = OnClickRankButton;
        UIEventTrigger.Get(chestInfoBt).onClick = OnClickChestInfoBt;
        UIEventTrigger.Get(_addMembershipButton).onClick = OnClickAddMembership;

        APIGame.eventManager.Register(EventNotifyType.COMBAT_FORM_FINISH, OnCombatFormFinish);
        _viewModel.SeasonChanged += OnSeasonChanged;
        _viewModel.OnMercenaryLevelUpChanged += UpdateFormationBox;
        _viewModel.CombatEnd += OncombatEnd;
        // This is the main redraw path: each dashboard refresh, including those sent by the
        // countdowns, comes back through here to UpdateView.
        _viewModel.DashBoardChanged += UpdateView;
        _viewModel.OnSeaonChestOpend += OnChestOpend;
        _viewModel.OnLadderTaskPickChange += UpdateLadderTask;

        _viewModel.OnMembershipChange += OnMembershipChange;
        UIEventTrigger.Get(_tvideoWallBtn).onClick = OnClickTvideoWall;
    }

    public override void RemoveListener()
    {
        base.RemoveListener();

        UIEventTrigger.Get(_battleBtn).onClick = null;
        UIEventTrigger.Get(_historyBtn).onClick = null;
        UIEventTrigger.Get(_weekChestImage).onClick = null;
        UIEventTrigger.Get(_infoBtn).onClick = null;
        UIEventTrigger.Get(_cupImage).onClick = null;
        UIEventTrigger.Get(_scoreAwardImg).onClick = null;
        UIEventTrigger.Get(_changeBtn).onClick = null;
        UIEventTrigger.Get(_touchImage).onClick = null;
        UIEventTrigger.Get(_rankButton).onClick = null;
        UIEventTrigger.Get(chestInfoBt).onClick = null;
        UIEventTrigger.Get(_addMembershipButton).onClick = null;
        APIGame.eventManager.UnRegister(EventNotifyType.COMBAT_FORM_FINISH, OnCombatFormFinish);
        _viewModel.SeasonChanged -= OnSeasonChanged;
        _viewModel.CombatEnd -= OncombatEnd;
        _viewModel.DashBoardChanged -= UpdateView;
        _viewModel.OnMercenaryLevelUpChanged -= UpdateFormationBox;
        _viewModel.OnSeaonChestOpend -= OnChestOpend;
        _viewModel.OnLadderTaskPickChange -= UpdateLadderTask;
        _viewModel.OnMembershipChange -= OnMembershipChange;
        UIEventTrigger.Get(_tvideoWallBtn).onClick = null;
    }

    public override void RefreshData(object data)
    {
        // Each data refresh re-queries the ladder tasks and decides whether the TV wall button is
        // shown.
        base.RefreshData(data);

        UpdateLadderTask();
        _tvideoWallBtn.gameObject.SetActive(APIGame.viewModelManager.tvideoWallViewModel.IsShowTvWallUI());
    }

    public override void OnEnterComplete()
    {
        base.OnEnterComplete();
    }

    public override void OnEnter()
    {
        // UpdateView must run before TrialModeDispose and any click handler, because they all read
        // _ladderVo, which UpdateView loads.
        base.OnEnter();
        APIGame.audioManager.PlayBGM("bgm_pvp");
        UpdateView();
        // Reports the weak-guide finish event now and schedules the next weak-guide event for the
        // following frame through NextFrameCall, so the guide sees the screen after this frame's
        // setup.
        superFunction.SuperFunction.Instance.DispatchEvent<int>(GuideWeakManager.eventGo, "guideWeakFinishEventName", 9);
        Action delayEndAction = delegate {
            superFunction.SuperFunction.Instance.DispatchEvent<int>(GuideWeakManager.eventGo, "guideWeakEventName", 14);
        };
        SuperTween.Instance.NextFrameCall(delayEndAction);
        TrialModeDispose();
    }

    /// <summary>
    /// The bottom image and the score slider are mutually exclusive: the slider shows only while a
    /// score award can be claimed.
    /// </summary>
    private void GetScoreAwardEndUIChange()
    {
        _bottomImgObj.SetActive(!_viewModel.IsCanGetScoreAward());
        _scoreSlider.gameObject.SetActive(_viewModel.IsCanGetScoreAward());
    }
    private bool IsTrialMode()
    {
        return _viewModel.IsTrailMode();
    }

    /// <summary>
    /// Hides the season chest, weekly awards, rank, level, history and info widgets in trial mode
    /// and shows them otherwise. It then sets the mode-specific title, battle label and tip text,
    /// and finally refreshes the score-award state.
    /// </summary>
    private void TrialModeDispose()
    {
        var state = !IsTrialMode();
        _seasonChestObj.SetActive(state);
        _weekAwardGroup.gameObject.SetActive(state);
        _rankButton.gameObject.SetActive(state);
        _levelText.gameObject.SetActive(state);
        _historyBtn.gameObject.SetActive(state);
        _infoBtn.gameObject.SetActive(state);

        if (IsTrialMode())
        {
            // In trial mode the task panel is filled by the view model, with OpenTaskAward passed
            // as the handler for claiming the reward.
            _viewModel.RefreshLadderTrialTask(OpenTaskAward);
            _titleText.text = APIGame.LOC_TEXT("LADDER_TEXT_56");
            _battleBtnText.text = APIGame.LOC_TEXT("BUTTON_054");
            // The tip shows tutorial progress as the current step out of the total number of
            // steps.
            _seasonTipText.text = APIGame.LOC_TEXT("MAIN_LOADING_002", _viewModel.GetTurorialStep(), _viewModel.GetTurorialSum());
        }
        else
        {
            _battleBtnText.text = APIGame.LOC_TEXT("BUTTON_003");
            UpdateLadderChallengeText();
        }
        GetScoreAwardUpdate();
    }

    public void GetScoreAwardUpdate()
    {
        // The task dashboard check runs asynchronously, so the award glow and the slider/bottom
        // swap are only updated in its callback.
        _viewModel.CheckActorTaskDashboard(() =>{
            _scoreAwardLightImg.gameObject.SetActive(_viewModel.IsCanGetScoreAward());
            GetScoreAwardEndUIChange();
        });
    }
    
    /// <summary>
    /// Reads a fresh LadderVo, then redraws each section. UpdateStageImage must come before
    /// UpdateGradeTitle because it writes the grade derived from the score into _ladderVo.grade.
    /// </summary>
    public void UpdateView()
    {
        _ladderVo = _viewModel.GetLadderVo();

        UpdateStageImage();
        UpdateGradeTitle();
        UpdateSeaonCountDownText();
        UpdateWeekAwardGroup();
        UpdateScoreText();
        UpdateRankingText();
        UpdateBattleBtn();
        UpdateSettleLeftCoutdown();

        UpdateFormationBox();
        CheckAllAlertView();
        CheckPvpMembershipCondition();

        UpdateLadderChallengeText();
    }

    private void CheckAllAlertView()
    {
       
        // A pending season award or group award opens the season chest view each time the view
        // redraws.
        if (_ladderVo.seasonAwardVo.awardVo != null || _ladderVo.groupAwardVo.awardVo != null)
        {
            ShowSeasonChestView();
        }
    }
    private void UpdateStageImage()
    {
        // The grade is recomputed from the score and stored back on the shared VO, where
        // UpdateGradeTitle and the grade-view clicks read it.
        int grade = GameUtil.GetActorGrade(_ladderVo.score);
        _ladderVo.grade = grade;
        _stage.SetActive(false);
        // Old stage models are destroyed before the new one loads, so repeated updates don't stack
        // models.
        TransFormUtil.DestroyChildren(_stage.transform);

        _legendary.SetActive(false);
        TransFormUtil.DestroyChildren(_legendary.transform);
        _stageImage.gameObject.SetActive(false);
        _stage.SetActive(true);
        // The prefab loads asynchronously. The callback attaches it under _stage with
        // worldPositionStays false, so it keeps its own local layout. For example, grade 5 loads
        // "stage_5", while trial mode always loads "stage_1".
        Action<GameObject> callback = (instance) =>
        {
            _currentStage = instance;
            instance.transform.SetParent(_stage.transform, false);
        };
        if (IsTrialMode())
        {
            GameObjectFactory.Instance.GetGameObject("stage_1", callback);
        }
        else
        {
            GameObjectFactory.Instance.GetGameObject("stage_" + grade, callback);
        }
           
        UpdateGradeTitle();
    }

    /// <summary>
    /// Fills at most three slots from the formation. A slot's existing first child is reused,
    /// otherwise a copy of the _defenseHeroGroup template is created. The FormationCard component
    /// and its click handler are set up only the first time a card object is seen.
    /// </summary>
    private void UpdateFormationBox()
    {
        List<HeroCardVO> heroCardVOs = _viewModel.GetFormationData();
        int i;
        for (i = 0; i < heroCardVOs.Count && i < 3; i++)
        {
            var slot = _slots[i];
            var childCount = slot.transform.childCount;
            GameObject heroCardObj = (childCount <= 0) ? Instantiate<GameObject>(_defenseHeroGroup, slot.transform, false) : slot.transform.GetChild(0).gameObject;
            heroCardObj.SetActive(true);

            var formationCard = heroCardObj.GetComponent<FormationCard>();
            if (formationCard == null)
            {
                formationCard = heroCardObj.AddComponent<FormationCard>();
                formationCard.Initialize();
                formationCard.OnClick = cardVo =>
                {
                    APIGame.moduleManager.DispaterEventToModule("HeroesModule", "HeroDetailModule_show", cardVo.id,true);
                    var mercenaryLevel = DataHelper.GetMercenaryLevel(cardVo.id, cardVo.level);
                    // The next-level information view opens on top of the hero details only when
                    // the mercenary has a next level.
                    if (mercenaryLevel.GetNext() != null)
                    {
                        APIGame.moduleManager.DispaterEventToModule("HeroesModule", "HeroNextLevelInformationModule_show", cardVo.id);
                    }
                };
            }
            formationCard.UpdatePrafab(heroCardVOs[i]);
            formationCard.FlipHeaderImage();
        }

        // Slots past the last formation hero hide their card instead of destroying it. For
        // example, with two heroes, slot 2's card is hidden.
        for (; i < _slots.Count; i++)
        {
            var slot = _slots[i];
            if (slot.transform.childCount > 0)
            {
                slot.transform.GetChild(0).gameObject.SetActive(false);
            }
        }
        UpdateReserveHero();
    }

    /// <summary>
    /// Starts from rarities 1 to 4. Each of up to three heroes removes the smallest remaining
    /// rarity that is at least its own, and the largest one left picks the reserve border. For
    /// heroes of rarity 4, 2 and 1, the list goes {1,2,3}, then {1,3}, then {3}, giving
    /// "hero_card_border_3". At most three of the four entries can be removed, so the list is never
    /// empty at the index below.
    /// </summary>
    private void UpdateReserveHero()
    {
        List<int> pvpAwardGradeRarityHasShow = new List<int> { 1, 2, 3, 4 };
        List<HeroCardVO> heroCardVOs = _viewModel.GetFormationData();
        for (int i = 0; i < heroCardVOs.Count && i < 3; i++)
        {
            HeroCardVO heroCardVO = heroCardVOs[i];
            for (int j = 0; j < pvpAwardGradeRarityHasShow.Count; j++)
            {
                if (heroCardVO.rarity <= pvpAwardGradeRarityHasShow[j])
                {
                    pvpAwardGradeRarityHasShow.RemoveAt(j);
                    break;
                }
            }
        }
        int pvpAwardGradeRarity = pvpAwardGradeRarityHasShow[pvpAwardGradeRarityHasShow.Count - 1];
        string spriteName = string.Format("hero_card_border_{0}", pvpAwardGradeRarity);
        // The border sprite goes on image 1 of the reserve object's first child, whose
        // UIComponents must have at least two images.
        UIComponents uIComponents = _reserveObj.transform.GetChild(0).gameObject.GetComponent<UIComponents>();
        UIUtils.SetSprite(uIComponents.images[1], spriteName, null);
    }
    
    private void OnChangeBtnClick(GameObject go)
    {
        _viewModel.OpenFormationView(FormationVO.ButtonType.Save);
    }

    private void OnSeasonChanged()
    {
        // After a season change the dashboard is fetched again; the VO is re-read and the view
        // redrawn only once that response arrives.
        _viewModel.RefreshLadderDashboard(true,()=>{
            _ladderVo = _viewModel.GetLadderVo();
            UpdateView();
        });
    }

    private void OnChestOpend()
    {
        // Opening the season chest changes award state, so the dashboard is re-fetched and the
        // whole view is redrawn.
        _viewModel.RefreshLadderDashboard(true, () =>
        {
            _ladderVo = _viewModel.GetLadderVo();
            UpdateView();
        });

    }

    private void UpdateScoreText()
    {
        _scoreText.text = _ladderVo.score + "";
        _scoreText1.text = _ladderVo.score + "";
        // The bar runs from the current grade's threshold to the next grade's threshold. At the
        // top grade, GetNextGrade returns the max grade, both thresholds are equal, and the
        // minimum drops to 0 so the range stays valid.
        LadderGrade ladderGrade = _viewModel.GetGrade(GameUtil.GetActorGrade(_ladderVo.score));
        LadderGrade nextLadderGrade = GetNextGrade();
        if (ladderGrade.score == nextLadderGrade.score)
        {
            _scoreSlider.minValue = 0;
        }
        else
        {
            _scoreSlider.minValue = ladderGrade.score;
        }
        _scoreSlider.maxValue = nextLadderGrade.score;
        _scoreSlider.value = (float)_ladderVo.score;

        _lineObjs.ForEach(x => x.SetActive(false));

        // Once the score has reached the next threshold, including at the top grade, no tick marks
        // are drawn.
        if (nextLadderGrade.score <= _ladderVo.score)
            return;
        // One tick for every 50 points between thresholds. For thresholds 1000 and 1200 with a
        // score of 1120, num is 4. Ticks 0 and 1 (1050 and 1100) are passed and use "ladder_10"
        // under the shadow root. Ticks 2 and 3 (1150 and 1200) use "ladder_11" under the deep
        // root. They sit at 1/4, 2/4, 3/4 and 4/4 of the bar width.
        var num = (nextLadderGrade.score - ladderGrade.score) / 50f;
        for (int i = 0; i < num; i++)
        {
            if (_lineObjs.Count <= i)
            {
                // New ticks are created without a parent. Reparenting keeps world values, so the
                // local position and scale are set again after SetParent.
                var lingObj = Instantiate(_itemLineObj);
                _lineObjs.Add(lingObj);
            }
            if (_ladderVo.score > (ladderGrade.score + (50 * (i + 1))))
            {
                UIUtils.SetSprite(_lineObjs[i].GetComponent<Image>(), "ladder_10", null);
                _lineObjs[i].transform.SetParent(_rootShadowObj.transform);
            }
            else
            {
                UIUtils.SetSprite(_lineObjs[i].GetComponent<Image>(), "ladder_11", null);
                _lineObjs[i].transform.SetParent(_rootDeepObj.transform);
            }
            _lineObjs[i].transform.localPosition = new Vector3(_scoreRootWidth/num * (i + 1), _itemLineOldPos.y, _itemLineOldPos.z);
            _lineObjs[i].transform.localScale = Vector3.one;
            _lineObjs[i].SetActive(true);
        }
    }

    private LadderGrade GetNextGrade()
    {
        // Looks up the grade after the one derived from the score; when there is none, the highest
        // grade is used, so callers always get a grade to compare with.
        LadderGrade nextLadderGrade = _viewModel.GetGrade(GameUtil.GetActorGrade(_ladderVo.score) + 1);
        if (nextLadderGrade == null)
        {
            nextLadderGrade = _viewModel.GetMaxLadderGrade();
        }

        return nextLadderGrade;
    }

    private void UpdateRankingText()
    {
        // A ranking of zero or below shows "--" instead of a number.
        string ranking = _ladderVo.ranking <= 0 ? "--" : _ladderVo.ranking.ToString();
        _rankingText.text = $"{APIGame.LOC_TEXT("LADDER_TEXT_18")} {ranking}";
    }

    private void UpdateSettleLeftCoutdown()
    {
        // While a season or group award is pending, no settlement countdown is started.
        if (_ladderVo.seasonAwardVo.awardVo != null || _ladderVo.groupAwardVo.awardVo != null)
        {
            return;
        }
        //2:结算中
        if (_ladderVo.status == 2)
        {
            // Status 2 means settlement is in progress. Stopping before starting makes each call
            // restart the tick from the newly computed remaining time.
            _settleLeftCoutdown = _ladderVo.settleLeftTime - TimeUtil.ServerMilliseconds;
            if (_settleLeftCoutdown > 0)
            {
                TickUtil.StopPerSecondTick(RefreshSettleLeftCoutdown);
                TickUtil.TickPerSecond(RefreshSettleLeftCoutdown);
            }
        }
        else
        {
            sendDashBoardCount=0;
        }
    }

    
    /// <summary>
    /// Each tick takes 1000 ms off. On expiry it stops ticking and asks for a dashboard only on the
    /// first two expiries. If a later redraw still finds status 2 with time left, the countdown
    /// starts again, but further expiries send nothing until the counter is reset.
    /// </summary>
    private void RefreshSettleLeftCoutdown()
    {
        this._settleLeftCoutdown -= 1000L;
        if (this._settleLeftCoutdown <= 0L)
        {
            sendDashBoardCount++;
            TickUtil.StopPerSecondTick(RefreshSettleLeftCoutdown);
            if (sendDashBoardCount < 3)
            {
                _viewModel.SendPvpLadderDashboardRequest();
            }
        }
    }

    private void OncombatEnd()
    {
        // After combat only the score-related parts are redrawn, not the whole UpdateView; the VO
        // is re-read first because the combat result changed it.
        _ladderVo = _viewModel.GetLadderVo();
        UpdateWeekAwardGroup();
        UpdateScoreText();
        UpdateRankingText();
        UpdateStageImage();
        UpdateLadderTask();

        UpdateLadderChallengeText();
        // If the tutorial step has not moved since the last snapshot, the trial data may be stale.
        // The dashboard is refetched, the trial UI is redrawn, and the snapshot is updated.
        // TrialModeDispose below still runs at once with the current data.
        if (IsTrialMode() && _curTurorialStep == _viewModel.GetTurorialStep())
        {
            _viewModel.RefreshLadderDashboard(true, () =>
            {
                TrialModeDispose();
                _curTurorialStep = _viewModel.GetTurorialStep();
            });
        }
        TrialModeDispose();
    }

    private int GetSeasonCombatCount()
    {
        return _ladderVo.seasonCombatCount;
    }

    private void UpdateLadderChallengeText()
    {
        if (IsTrialMode()) {
            return;
        }
        // For example, with 10 challenges required and 7 played, the tip uses SEASON_PROGRESS_02
        // with 7 and 3. At 10 or more it switches to SEASON_PROGRESS_01 with just the count.
        if (GetSeasonCombatCount() >= ConfigValue.GetLadderSeasonChallengeRequired())
        {
            _seasonTipText.text = APIGame.LOC_TEXT("SEASON_PROGRESS_01", GetSeasonCombatCount());
        }
        else
        {
            _seasonTipText.text = APIGame.LOC_TEXT("SEASON_PROGRESS_02", GetSeasonCombatCount(), ConfigValue.GetLadderSeasonChallengeRequired() - GetSeasonCombatCount());
        }

    }

    private void ShowNewSeasonTipView()
    {
        // PlayerPrefs returns 0 when the key is missing, so the tip shows once for each new,
        // higher season number and is then recorded.
        int seasonSn = PlayerPrefs.GetInt("ladder_season_number");
        if (seasonSn >= _ladderVo.seasonSn)
        {
            return;
        }
        Tuple<int, long> data = new Tuple<int, long>(_ladderVo.seasonSn, _ladderVo.seasonEndTime);
        APIGame.moduleManager.DispaterEventToModule("LadderModule", "LadderModule_LadderNewSeasonTipView_show", data);
        PlayerPrefs.SetInt("ladder_season_number", _ladderVo.seasonSn);
    }

    private void ShowSeasonChestView()
    {
        // Both awards travel together with the season number, so the chest view can show either or
        // both.
        if (_ladderVo.seasonAwardVo.awardVo != null || _ladderVo.groupAwardVo.awardVo != null)
        {
            Tuple<int, LadderAwardVO, LadderAwardVO> data = new Tuple<int, LadderAwardVO, LadderAwardVO>(_ladderVo.seasonSn, _ladderVo.seasonAwardVo, _ladderVo.groupAwardVo);
            APIGame.moduleManager.DispaterEventToModule("LadderModule", "LadderModule_ladderSeasonChestView_show", data);
        }
    }

    private void UpdateGradeTitle()
    {
        // In trial mode the title comes from TrialModeDispose instead. Here the grade comes from
        // _ladderVo.grade, which UpdateStageImage must set first.
        if (IsTrialMode()) {
            return;
        }
        LadderGrade curLadderGrade = DataHelper.GetLadderGrade(_ladderVo.grade);
        _titleText.text = curLadderGrade.name;
        _levelText.text = APIGame.LOC_TEXT("LADDER_TEXT_39",_ladderVo.grade);
    }

    private void UpdateSeaonCountDownText()
    {
        // While an award is pending, the season countdown is left as it is.
        if (_ladderVo.seasonAwardVo.awardVo != null || _ladderVo.groupAwardVo.awardVo != null)
        {
            return;
        }
        //1:挑战中
        if (_ladderVo.status == 1)
        {
            _seasonCountdown = _ladderVo.seasonEndTime - TimeUtil.ServerMilliseconds;
        }
        else
        {
            _seasonCountdown = _ladderVo.seasonBeginTime - TimeUtil.ServerMilliseconds;
        }
        // Counting down restarts the per-second tick from the new value. If the target time has
        // already passed, the value is clamped to 0 and a single dashboard request is scheduled
        // after a delay of 30 through SetTimeout.
        if (_seasonCountdown > 0 )
        {
            TickUtil.StopPerSecondTick(RefreshSeasonCountdown);
            TickUtil.TickPerSecond(RefreshSeasonCountdown);
        } else 
        {
            _seasonCountdown = 0;
            Utils.SetTimeout(() => {
                _viewModel.SendPvpLadderDashboardRequest();
            }, 30, true);
        }
    }

    
    /// <summary>
    /// At zero the tick stops and one dashboard request is sent; the response's redraw sets up the
    /// next countdown.
    /// </summary>
    private void RefreshSeasonCountdown()
    {
        _seasonCountdown -= 1000L;
        if (_seasonCountdown <= 0L)
        {
            _seasonCountdown = 0;
            TickUtil.StopPerSecondTick(RefreshSeasonCountdown);
            _viewModel.SendPvpLadderDashboardRequest();
        }
    }   

    private void UpdateWeekAwardGroup()
    {
        _weekAwardGroup.UpdatePrafab(_ladderVo.dailyAwardVo);
    }

    private void UpdateBattleBtn()
    {
        Image image = _battleBtn.GetComponent<Image>();
        // Outside status 1, the button is greyed unless a season award is waiting. During status 1
        // it always looks active; the click handler decides what actually happens.
        if (_ladderVo.status != 1)
        {
            if (_ladderVo.seasonAwardVo.awardVo == null)
            {
                UIUtils.GreyImage(image);
                _battleBtnText.StyleType = UITextStyleType.UI_POP_TEXT_BLACK_1;
            }
            else
            {
                UIUtils.UnGreyImage(image);
                _battleBtnText.StyleType = UITextStyleType.UI_POP_TEXT_8;
            }
        }
        else
        {
            UIUtils.UnGreyImage(image);
            _battleBtnText.StyleType = UITextStyleType.UI_POP_TEXT_8;
        }
    }
    /// <summary>
    /// Both task queries answer through callbacks: type 3 fills the task panel and id 3101 fills
    /// the _ladderTaskNum label.
    /// </summary>
    private void UpdateLadderTask() {
        _viewModel.RefreshLadderTypeTask(3, RefreshLadderTaskCallBack);
        _viewModel.RefreshLadderTypeTaskNum(3101,RefreshLadderTaskNumCallBack);
    }

    private void RefreshLadderTaskCallBack(ActorTask actorTask)
    {
        // No task hides the whole panel. Otherwise the card shows the first award, so the task
        // must have at least one award.
        if (actorTask == null) {
            _ladderTaskComponent.gameObject.SetActive(false);
            return;
        } 
        _ladderTaskComponent.gameObject.SetActive(true);
        List<Award> listAwards = actorTask.task.task.awards.ToList<Award>();
        StaticalCardVO staticalCardVo = StaticalCardVO.Initialize(listAwards[0]);
        _taskAwardCard.UpdatePrafab(staticalCardVo);
        _taskDescribeText.text = actorTask.task.task.description;

        if (actorTask.status == GameConstant.TASK_STATUS_COMPLETED)
        {
            _taskComplete.gameObject.SetActive(true);
            _taskProgress.gameObject.SetActive(false);
            // Only a completed task gets a tap handler that opens the reward; the other branch
            // clears it, so a handler from an earlier completed state can't stay active.
            UIEventTrigger.Get(_ladderTaskComponent).onClick = p =>
            {
                                
                OpenTaskAward(listAwards, actorTask);
            };
        }
        else
        {
            _taskComplete.gameObject.SetActive(false);
            _taskProgress.gameObject.SetActive(true);
                if (actorTask.progress != null)
                {
                    // Progress text is written only when progress exists, so it can keep an
                    // earlier value when progress is null.
                    _taskProgressText.text = StringUtils.fmt(actorTask.task.task.progressTemplate, actorTask.progress);
                }
            UIEventTrigger.Get(_ladderTaskComponent).onClick = null;
        }
    }

   
    private void RefreshLadderTaskNumCallBack(ActorTask actorTask) {
        if (actorTask == null) {
            _ladderTaskNum.gameObject.SetActive(false);
        } else {
            _ladderTaskNum.gameObject.SetActive(true);
            if (actorTask.status == GameConstant.TASK_STATUS_COMPLETED)
            {
                // A completed task shows the limit message instead of its progress.
                _ladderTaskNum.text = APIGame.LOC_TEXT("LADDER_WIN_REWARD_LIMIT");
            }
            else
            {
                _ladderTaskNum.text = StringUtils.fmt(actorTask.task.task.progressTemplate, actorTask.progress);
            }
        }
    }

    /// <summary>
    /// Copies the awards into the reward view's list. Its confirm callback claims the award at the
    /// task panel's screen position, then drops the task from the local GameData cache by type and
    /// id if it is still there.
    /// </summary>
    private void OpenTaskAward(List<Award> awards, ActorTask actorTask)
    {
        TaskRewardView.TaskRewardViewVO data = new TaskRewardView.TaskRewardViewVO();
        data.title = actorTask.task.task.name;
        data.rewardList = new List<Acquisition>();
        for (int i = 0; i < awards.Count; i++)
        {
            data.rewardList.Add((Acquisition)awards[i]);
        }
        data.callBack = delegate
        {
            Log.Debug("领取天梯任务奖励");
            APIGame.viewModelManager.taskViewModel.PickTaskAward(actorTask, _ladderTaskComponent.gameObject.transform.position,()=> {
                if (GameData.actor.tasks[actorTask.task.task.type].ContainsKey(actorTask.task.id))
                {
                    GameData.actor.tasks[actorTask.task.task.type].Remove(actorTask.task.id);
                }
            });
        };
        APIGame.moduleManager.DispaterEventToModule("TaskModule", "TaskModule_TaskReward_show", data);
    }

    /// <summary>
    /// objs[0] serves as both the season chest object and the container of the TV wall button and
    /// text. The task panel and the task count text sit inside the UIComponents of the weekly award
    /// group added here.
    /// </summary>
    private void InitComponents()
    {
        _battleBtn = this.uiComponents.buttons[0] as UIButton;
        _historyBtn = this.uiComponents.buttons[1] as UIButton;
        _changeBtn = this.uiComponents.buttons[2] as UIButton;
        _infoBtn = this.uiComponents.buttons[3] as UIButton;
        _rankButton = this.uiComponents.buttons[4] as UIButton;
        chestInfoBt = this.uiComponents.buttons[5] as UIButton;
        _addMembershipButton= this.uiComponents.buttons[6] as UIButton;

        _changeBtnText = this.uiComponents.texts[1] as UIText;
        _battleBtnText = this.uiComponents.texts[2] as UIText;
        _scoreText = this.uiComponents.texts[3] as UIText;
        _titleText = this.uiComponents.texts[4] as UIText;
        _rankingText = this.uiComponents.texts[7] as UIText;
        _levelText = this.uiComponents.texts[8] as UIText;
        _seasonTipText = this.uiComponents.texts[9] as UIText;
        _scoreText1= this.uiComponents.texts[10] as UIText;
        UIUtils.SetFixFontSize(_seasonTipText);

        _stageImage = this.uiComponents.images[0];
        _cupImage = this.uiComponents.images[1];
        _touchImage = this.uiComponents.images[3];
        _scoreAwardImg = this.uiComponents.images[4];
        _scoreAwardLightImg= this.uiComponents.images[5];
        _stage = this.uiComponents.objs[4];
        _legendary = this.uiComponents.objs[5];

        _weekAwardGroup = this.uiComponents.objs[1].AddComponent<WeeklyAwardGroup>();
        _weekAwardGroup.Initialize();
        // When the weekly award group's countdown ends, a dashboard request refreshes the view.
        _weekAwardGroup.countDownCallback = () =>
        {
            _viewModel.SendPvpLadderDashboardRequest();
        };
        _bottomImgObj = uiComponents.objs[6];

        UIComponents ladderBottomComponent = this.uiComponents.objs[2].GetComponent<UIComponents>();
        _ladderTaskComponent = _weekAwardGroup.GetComponent<UIComponents>().objs[4].GetComponent<UIComponents>();
        _ladderTaskComponent.gameObject.SetActive(false);
        _taskComplete = _ladderTaskComponent.objs[0];
        _taskProgress = _ladderTaskComponent.objs[1];
        _taskAwardCard = _ladderTaskComponent.objs[2].AddComponent<AwardHeroCard>();
        _taskProgressText = _ladderTaskComponent.texts[1] as UIText;
        _taskDescribeText = _ladderTaskComponent.texts[0] as UIText;

        UIUtils.SetFixFontSize(_taskDescribeText);
        _taskbeOpenText = _ladderTaskComponent.texts[2] as UIText;
        _taskAwardCard.Initialize();

        _ladderTaskNum = _weekAwardGroup.GetComponent<UIComponents>().texts[2] as UIText;

        _slots = new List<GameObject> {
            ladderBottomComponent.objs[0],
            ladderBottomComponent.objs[1],
            ladderBottomComponent.objs[2]
        };
        _reserveObj = ladderBottomComponent.objs[4];
        _defenseHeroGroup = ladderBottomComponent.objs[5];
        _weekChestImage = this.uiComponents.objs[3].GetComponent<RawImage>();
        _seasonChestObj = this.uiComponents.objs[0];

        _tvideoWallBtn = this.uiComponents.objs[0].GetComponent<UIComponents>().buttons[0];
        _tvideoWallText = this.uiComponents.objs[0].GetComponent<UIComponents>().texts[0] as UIText;
        _tvideoWallText.text = APIGame.LOC_TEXT("TVWALL_06");

        _scoreSlider = uiComponents.sliders[0];
        var scoreRootObjComponent = _scoreSlider.GetComponent<UIComponents>();
        _rootDeepObj = scoreRootObjComponent.objs[0];
        _rootShadowObj = scoreRootObjComponent.objs[1];
        _itemLineObj = scoreRootObjComponent.objs[2];
        // The tick template's position and the bar width are read once here. UpdateScoreText uses
        // the bar width to space the ticks and copies the template's y and z.
        _itemLineOldPos = _itemLineObj.transform.localPosition;
        _scoreRootWidth = _rootDeepObj.GetComponent<RectTransform>().GetWidth();
    }

    private void InitStaticalLable()
    {
        _battleBtnText.text = APIGame.LOC_TEXT("BUTTON_003");
        _changeBtnText.text = APIGame.LOC_TEXT("BUTTON_032");
    }

    private void OnCombatFormFinish(object data)
    {
        // Runs when the formation screen finishes: it shows the waiting view, then sends the match
        // request with the chosen formation. Data that is not a FormationVO becomes null.
        APIGame.moduleManager.DispaterEventToModule("LadderModule", "LadderModule_LadderWaitView_show");
        FormationVO formationVO= data as FormationVO;
        _viewModel.SendBasicMatch(formationVO);
        if (LadderUtils.PRETEST)
        {
            APIGame.ddnaManager.SendUserAction("laddertest", "matchstart", _ladderVo.score.ToString(), string.Empty, string.Empty);
        }
        else
        {
            APIGame.ddnaManager.SendUserAction("ladder", "matchstart", _ladderVo.score.ToString(), string.Empty, string.Empty);
        }
    }
    
    private void OnBattleBtnClick(GameObject obj)
    {
        // A pending season or daily award blocks matching and shows a toast.
        if (_ladderVo.seasonAwardVo.awardVo != null || _ladderVo.dailyAwardVo.awardVo != null)
        {
            Toast.Show(APIGame.LOC_TEXT("LADDER_TEXT_30"), 2.0f);
        }
        else
        {
            if (_ladderVo.status == 1)
            {

                // During status 1 an invalid formation shows an alert whose close opens the
                // formation editor. Otherwise MatchOrDeduce continues.
                if (OutLimit())
                {
                    TipContent alertTip = TipContent.CreateAlertTip(APIGame.LOC_TEXT("LADDER_TEXT_49"), APIGame.LOC_TEXT("BUTTON_011"));
                    SmallWindowView.Show(alertTip, (AlertDialog type) =>
                    {
                        _viewModel.OpenFormationView(FormationVO.ButtonType.Save);
                    });
                    return;
                }
                else
                {
                    _viewModel.MatchOrDeduce();
                }
            }
            else if (_ladderVo.status == 0)
            {
                // Statuses 0 and 4 show the same toast, status 2 shows the settling toast, and any
                // other status does nothing.
                Toast.Show(APIGame.LOC_TEXT("LADDER_TEXT_22"), 2.0f);
            }
            else if (_ladderVo.status == 2)
            {
                Toast.Show(APIGame.LOC_TEXT("LADDER_TEXT_23"), 2.0f);
            }
            else if (_ladderVo.status == 4)
            {
                Toast.Show(APIGame.LOC_TEXT("LADDER_TEXT_22"), 2.0f);
            }
        }
    }
    /// <summary>
    /// Counts formation heroes by rarity into slots 0 to 4, so a rarity above 4 throws
    /// ArgumentOutOfRangeException. It then sums them cumulatively: orange counts rarity 4, purple
    /// counts 3 and up, blue counts 2 and up. With caps of 1, 2 and 3 and heroes of rarity 4, 3 and
    /// 3, purple is 3, which is over 2, so the formation is out of limit. Fewer than three heroes
    /// also counts as out of limit.
    /// </summary>
    private bool OutLimit()
    {
        int orangeCount = 0;
        int purpleCount = 0;
        int blueCount = 0;
        bool IsOut = false;
        List<int> array = new List<int> {
            0,
            0,
            0,
            0,
            0
        };
        List<HeroCardVO> heroCardVOs = _viewModel.GetFormationData();
        for (int i = 0; i < heroCardVOs.Count && i < 3; i++)
        {
            HeroCardVO heroCardVO = heroCardVOs[i];
            array[heroCardVO.rarity] = array[heroCardVO.rarity] + 1;
        }
        for (int i = 4; i < array.Count; i++)
        {
            int num = array[i];
            orangeCount += num;
        }
        for (int i = 3; i < array.Count; i++)
        {
            int num2 = array[i];
            purpleCount += num2;
        }
        for (int i = 2; i < array.Count; i++)
        {
            int num3 = array[i];
            blueCount += num3;
        }
        if (heroCardVOs.Count<3 || orangeCount > _orangeCount || purpleCount > _purpleCount || blueCount > _blueCount)
        {
            IsOut= true;
        }
        return IsOut;
    }
    private void OnHistoryBtnClick(GameObject obj)
    {
        _viewModel.SendLoadCombatHistoryRequest();
    }

    private void OnWeekChestImageClick(GameObject go)
    {
        // With a daily award pending, the chest is opened and the callback re-reads the VO and
        // redraws the weekly group. Otherwise the predefined chest preview is shown.
        if (_ladderVo.dailyAwardVo.awardVo != null)
        {
            _viewModel.SendOpenDailyChestRequest(_ladderVo.dailyAwardVo.chestAnimationName,delegate
            {
                _ladderVo = _viewModel.GetLadderVo();
                UpdateWeekAwardGroup();
            });
            if (LadderUtils.PRETEST)
            {
                APIGame.ddnaManager.SendUserAction("laddertest", "openchest", _ladderVo.score.ToString(), string.Empty, string.Empty);
            }
            else
            {
                APIGame.ddnaManager.SendUserAction("ladder", "openchest", _ladderVo.score.ToString(), string.Empty, string.Empty);
            }
        }
        else
        {
            ActorPredefinedChestVO actorPredefinedChestVO = _viewModel.GetActorPredefinedChestVo();
            APIGame.viewManager.ShowView<PredefinedChestView>(actorPredefinedChestVO);
        }
    }

    private void OnSeasonInfoBtnClick(GameObject go)
    {
        List<RankingAwardVO> seasonGradeAwards = _viewModel.GetSeasonGradeChests();
        // The rules view gets the season grade chests, the localized season rules text (filled
        // with the remaining season time and the season combat count), an empty subtitle, a title
        // and 0.
        Tuple<List<RankingAwardVO>, string, string, string, int> data = new Tuple<List<RankingAwardVO>, string, string, string, int>(seasonGradeAwards, APIGame.LOC_TEXT_N("RULES_LADDER_SEASON", TimeUtil.FormatCountdown(_ladderVo.seasonEndTime - TimeUtil.ServerMilliseconds), GetSeasonCombatCount()), "", APIGame.LOC_TEXT("LADDER_TEXT_15"), 0);
        APIGame.moduleManager.DispaterEventToModule("LadderModule", "LadderModule_ladderRuleView_show", data);
    }

    public override void OnExit()
    {
        base.OnExit();
        Log.RememberLog(false);
        // Stopping both tickers and the weekly countdown keeps this view from sending dashboard
        // requests after it has closed.
        TickUtil.StopPerSecondTick(RefreshSeasonCountdown);
        TickUtil.StopPerSecondTick(RefreshSettleLeftCoutdown);
        _weekAwardGroup.RemoveCountDown();
    }

    private void OnClickAddMembership(GameObject obj) {
        APIGame.viewManager.ShowView<SubscriptionView>(MembershipParams.PVP);
    }

    private void MembershipPurchaseCancel(int _index, bool disable) {
        // While disable is true, the add-membership button is grayed.
        UIUtils.SetButtonGray(_addMembershipButton, disable);
    }

    /**检查会员活动条件*/
    public void CheckPvpMembershipCondition()
    {
        // The gray state is cleared first, so a leftover payment state does not persist. The
        // button is then hidden when the player already has PVP membership and shown otherwise.
        UIUtils.SetButtonGray(_addMembershipButton, false);
        if (GameUtil.CheckMemberShip(MembershipParams.PVP))
        {
            _addMembershipButton.gameObject.SetActive(false);
        }
        else
        {
            _addMembershipButton.gameObject.SetActive(true);
        }
    }
    private void OnMembershipChange()
    {
        CheckPvpMembershipCondition();
    }
}
