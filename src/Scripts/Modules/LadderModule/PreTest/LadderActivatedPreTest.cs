/*
 * Drives the full-screen pre-test ladder panel: it shows the player's score, grade art, ranking,
 * season and settlement countdowns, the weekly award group and a three-hero formation with a
 * reserve slot, and it routes button presses to the shared ladder view model. RefreshData switches
 * the game into pre-test mode, and OnExit and OnExitComplete switch it back. UpdateView pulls a
 * fresh LadderVo from the view model and redraws every section from it. View-model events and a
 * combat-form event trigger partial redraws, and per-second ticks count down to the points where a
 * dashboard request is sent.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using superFunction;
using superTween;
using gameObjectFactory;
using System.Collections.Generic;
using System.Linq;

public class LadderActivatedPreTestView : FullScreenWindowView
{
	public const string UI_RES_NAME = "LadderActivatedPanel";

	private LadderActivatedViewModel _viewModel;
	private LadderVo _ladderVo;
    private UIButton _battleBtn;
	private UIButton _historyBtn;
	private UIButton _changeBtn;
    private UIButton _infoBtn;
    private UIButton _rankButton;

    private UIText _changeBtnText;
    private UIText _battleBtnText;

	private UIText _scoreText;
	private UIText _titleText;
	private UIText _rankingText;
    private UIText _levelText;
	private LadderAwardGroup _weekAwardGroup;
    private RawImage _weekChestImage;

    private List<GameObject> _slots;

    private GameObject _defenseHeroGroup;
    private GameObject _reserveObj;

	/// <summary>
	/// Milliseconds left until settlement ends; set only while status is 2 and reduced by 1000 on
	/// each tick.
	/// </summary>
	private long _settleLeftCoutdown;
	/// <summary>
	/// Milliseconds left until the season ends (status 1) or begins (any other status); clamped to
	/// 0 once it runs out.
	/// </summary>
	private long _seasonCountdown;

    // 显示向上或向下的图标
    private Image _downImage;
    private Image _stageImage;
	private Image _cupImage;

	private Image _touchImage;
	private Image _cupDownImage;

	private GameObject _stage;
	private GameObject _legendary;

	/// <summary>
	/// Upper limits for formation heroes at or above each rarity, checked in OutLimit. They default
	/// to 1 and are replaced from the config array, whose indexes 4..1 map to orange, purple, blue
	/// and green.
	/// </summary>
	private int _orangeCount = 1;
	private int _purpleCount = 1;
	private int _blueCount = 1;
	private int _greenCount = 1;

	private GameObject _currentStage;
	private GameObject _currentLegendary;

    private UIComponents _ladderTaskComponent;
    private GameObject _taskComplete;
    private GameObject _taskProgress;
    private UIText _taskDescribeText;
    private UIText _taskProgressText;
    private UIText _taskbeOpenText;
    private AwardHeroCard _taskAwardCard;

    private UIText _ladderTaskNum;
    

    public LadderActivatedPreTestView () : base() { }

    public override void Init() 
	{
		base.Init();

        // Marks the view as a modal full-screen window for the view stack.
        this.viewParams.viewType = ViewType.MODAL_WINDOW_FULL;

		_viewModel = APIGame.viewModelManager.ladderActivatedViewModel;
		InitComponents();		
		InitStaticalLable();

		// Whenever the view stack changes and this view ends up on top, the shared header text is
		// set to this panel's title.
		APIGame.eventManager.Register(EventNotifyType.VIEW_STACK_CHANGED, (stackTopView) => {
			if(stackTopView as BaseView == this)
			{
				APIGame.eventManager.Dispatcher(EventNotifyType.HEADER_TEXT_CHANGED, APIGame.LOC_TEXT("HEADER_TEXT_011"));
			}
		});
        _taskbeOpenText.text = APIGame.LOC_TEXT("TASK_TEXT_005");


		// The limits are read by rarity index, so the config array must have at least five
		// entries. If it is null, the defaults of 1 stay in place.
		var pvpRarityLimit = ConfigValue.GetPvpRarityLimit();
		if(pvpRarityLimit != null)
		{
			_orangeCount = pvpRarityLimit[4];
			_purpleCount = pvpRarityLimit[3];
			_blueCount = pvpRarityLimit[2];
			_greenCount = pvpRarityLimit[1];
		}
    }

    private void OnCupImageClick( GameObject go )
    {
        TipsManager.TipsData data = new TipsManager.TipsData();
        data.trigger = go;
        data.direction = TipsDirection.HORIZONTAL;
        data.data = APIGame.LOC_TEXT("LADDER_TEXT_46");
        APIGame.tipsManager.ShowTips<TipsClickView>(data);
    }

    private void OnStageImageClick( GameObject go )
    {
        // Opens the grade view for the grade that UpdateStageImage last stored on _ladderVo.
        APIGame.moduleManager.DispaterEventToModule ("LadderModule", "LadderModule_LadderGradeView_show", _ladderVo.grade);
    }

    private void OnClickRankButton( GameObject go )
    {
        _viewModel.OpenLadderRankList ();
		// The analytics category is "laddertest" in pre-test mode and "ladder" otherwise. The
		// current score is sent as the event value.
		if(LadderUtils.PRETEST)
		{
			APIGame.ddnaManager.SendUserAction("laddertest", "rank", _ladderVo.score.ToString(), string.Empty, string.Empty);
		}
		else
		{
			APIGame.ddnaManager.SendUserAction("ladder", "rank", _ladderVo.score.ToString(), string.Empty, string.Empty);
		}
    }

	/// <summary>
	/// Each subscription here has a matching removal in RemoveListener. Any handler added here must
	/// also be removed there, so the view model does not keep calling into a closed view.
	/// </summary>
	public override void AddListener()
	{
		base.AddListener();
		UIEventTrigger.Get(_battleBtn).onClick = OnBattleBtnClick;
		UIEventTrigger.Get(_changeBtn).onClick = OnChangeBtnClick;
        UIEventTrigger.Get(_infoBtn).onClick = OnSeasonInfoBtnClick;
        APIGame.eventManager.Register(EventNotifyType.COMBAT_FORM_FINISH, OnCombatFormFinish);
		_viewModel.SeasonChanged += OnSeasonChanged;
        _viewModel.OnMercenaryLevelUpChanged += UpdateFormationBox;
		_viewModel.CombatEnd += OncombatEnd;
		_viewModel.DashBoardChanged += UpdateView;
        _viewModel.OnSeaonChestOpend += CheckAllAlertView;
    
        _viewModel.OnLadderTaskPickChange += UpdateLadderTask;
	}

	public override void RemoveListener()
	{
		base.RemoveListener();
		UIEventTrigger.Get(_battleBtn).onClick = null;
        UIEventTrigger.Get(_infoBtn).onClick = null;
		UIEventTrigger.Get(_changeBtn).onClick = null;
		APIGame.eventManager.UnRegister(EventNotifyType.COMBAT_FORM_FINISH, OnCombatFormFinish);
		_viewModel.SeasonChanged -= OnSeasonChanged;
		_viewModel.CombatEnd -= OncombatEnd;
		_viewModel.DashBoardChanged -= UpdateView;

        _viewModel.OnMercenaryLevelUpChanged -= UpdateFormationBox;
        _viewModel.OnSeaonChestOpend -= CheckAllAlertView;
        _viewModel.OnLadderTaskPickChange -= UpdateLadderTask;
	}

	public override void RefreshData(object data)
	{
		base.RefreshData(data);

        // Entering this panel turns on pre-test mode in three places: the ladder flag, the data
        // helper and the combat bridge. OnExit and OnExitComplete set all three back to false.
        LadderUtils.PRETEST = true;
        DataHelper.SetPretestMode(LadderUtils.PRETEST);
        CombatBridge.GetInstance().ChangeCombatMode(LadderUtils.PRETEST);
        UpdateLadderTask();
	}

	public override void OnEnter()
	{
		base.OnEnter();
        UpdateView();

        // Closes weak-guide step 9 right away. Step 14 is started on the next frame, after the
        // view has finished entering.
        SuperFunction.Instance.DispatchEvent<int>(GuideWeakManager.eventGo, "guideWeakFinishEventName", 9);
        System.Action enterCall = delegate()
        {
            SuperFunction.Instance.DispatchEvent<int>(GuideWeakManager.eventGo, "guideWeakEventName", 14);
        };
        SuperTween.Instance.NextFrameCall(enterCall);
	}

	public void UpdateView()
	{
		// Each section below reads from this snapshot, so it must be fetched before any Update
		// call.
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
        // The rank, down-arrow and history controls are hidden on every redraw, whatever the
        // LadderVo holds.
        _rankButton.gameObject.SetActive(false);
        _downImage.gameObject.SetActive(false);

        _historyBtn.gameObject.SetActive(false);
	}

    private void CheckAllAlertView()
    {
        if (_ladderVo.seasonAwardVo.awardVo != null)
        {
        }
    }

	private void UpdateStageImage()
	{
        // Derives the grade from the score and writes it back onto _ladderVo. UpdateGradeTitle and
        // OnStageImageClick read that stored value.
        int grade = GameUtil.GetActorGrade(_ladderVo.score);
		_ladderVo.grade = grade;
        
		// Both containers are emptied and hidden first, so prefabs loaded by an earlier redraw do
		// not pile up.
		_stage.SetActive(false);
		TransFormUtil.DestroyChildren(_stage.transform);
		_legendary.SetActive(false);
		TransFormUtil.DestroyChildren(_legendary.transform);

		// Grades 0 and 1 use a plain sprite named stage_<grade>. Higher grades load a prefab into
		// _stage instead.
		if(grade <=1)
		{
			_stageImage.gameObject.SetActive(true);
            UIUtils.SetSprite(_stageImage, "stage_" + (grade).ToString(), delegate(){
                _stageImage.SetNativeSize();
            });

		}
		else
		{
			_stageImage.gameObject.SetActive(false);
			_stage.SetActive(true);
			// Grades above 9 load the generic "stage_0" base into _stage. For example, grade 12
			// loads stage_0 here and stage_12 into _legendary below, while grade 5 loads only
			// stage_5.
			int tempGrade = grade > 9 ? 0 : grade;
            System.Action<GameObject> callback = delegate(GameObject instance)
            {
                _currentStage = instance;
                // The loaded instance is parented without keeping world position, so it takes on
                // the container's layout.
                instance.transform.SetParent(_stage.transform, false);
            };

            GameObjectFactory.Instance.GetGameObject("stage_" + (tempGrade).ToString(), callback);
		}

		if(grade > 9)
		{
			_legendary.SetActive(true);
            System.Action<GameObject> callback = delegate(GameObject instance)
            {
                _currentLegendary = instance;
                instance.transform.SetParent(_legendary.transform, false);
            };

            GameObjectFactory.Instance.GetGameObject("stage_" + (grade).ToString(), callback);
		}
        UpdateGradeTitle();
	}

    /// <summary>
    /// 更新阵容框
    /// </summary>
    private void UpdateFormationBox()
    {
        var cardVos = _viewModel.GetBetaFormationData();
        // 阵容刷新
        for (int i = 0; i < cardVos.Count && i < 3; i++)
        {
            GameObject slot = _slots[i];
            int count = slot.transform.childCount;
            // Reuses the slot's existing first child if there is one; otherwise it clones the
            // _defenseHeroGroup template into the slot.
            GameObject cardObj = count <= 0 ? GameObject.Instantiate(_defenseHeroGroup, slot.transform, false) : slot.transform.GetChild(0).gameObject;
            cardObj.SetActive(true);
            var card = cardObj.GetComponent<FormationCard>();
            // The FormationCard component and its click handler are added only the first time a
            // slot's card object is set up. Later redraws just push new data into it.
            if (card == null)
            {
                card = cardObj.AddComponent<FormationCard>();
                card.Initialize();
                card.OnClick = delegate(HeroCardVO cardVo) {
                    APIGame.moduleManager.DispaterEventToModule("HeroesModule", "HeroDetailModule_show", cardVo.id, true);
                };
            }
            card.UpdatePrafab(cardVos[i]);
            card.FlipHeaderImage();
        }

        // Hides the card in every slot past the number of formation cards, so a shorter formation
        // does not leave earlier heroes showing.
        for (int i = cardVos.Count; i < _slots.Count; i++)
        {
            GameObject slot = _slots[i];            
            if (slot.transform.childCount > 0)
            {
                slot.transform.GetChild(0).gameObject.SetActive(false);
            }
        }
        UpdateReserveHero();
    }

    private void UpdateReserveHero()
    {
        // Starts from rarities 1 to 4 and removes one entry for each of the first three formation
        // heroes. For each hero it removes the first remaining rarity that is greater than or
        // equal to the hero's rarity.
        List<int> availableRarities = new List<int>() { 1, 2, 3, 4 };
        var formations = _viewModel.GetBetaFormationData();
        for (int i = 0; i < formations.Count && i < 3; i++)
        {
            HeroCardVO vo = formations[i];
            for(int j = 0; j < availableRarities.Count;j++)
            {
                if (vo.rarity <= availableRarities[j])
                {
                    // Example: heroes of rarity 4, 2 and 1 remove 4, then 2, then 1, which leaves
                    // [3]. A hero whose rarity is above 4 removes nothing.
                    availableRarities.RemoveAt(j);
                    break;
                }
            }
        }        
        // At most three of the four entries can be removed, so the list is never empty. The
        // highest remaining rarity chooses the reserve card's border sprite.
        int resveRarity = availableRarities[availableRarities.Count - 1];
        string borderNamePath = string.Format("hero_card_border_{0}", resveRarity);
        // The border image is the second image of the first child of the reserve object.
        UIComponents ui = _reserveObj.transform.GetChild(0).gameObject.GetComponent<UIComponents>();
        UIUtils.SetSprite(ui.images[1], borderNamePath);
    }


    private void OnChangeBtnClick( GameObject go)
    {
        _viewModel.OpenFormationView(FormationVO.ButtonType.Save);       
    }

	private void OnSeasonChanged()
	{
		_ladderVo = _viewModel.GetLadderVo();
		UpdateBattleBtn();		
	}

	private void UpdateScoreText()
	{
		_scoreText.text = _ladderVo.score.ToString();
	}

	private void UpdateRankingText()
	{
		_rankingText.text = string.Format("{0} {1}", APIGame.LOC_TEXT("LADDER_TEXT_18"), _ladderVo.ranking);
	}



	private void UpdateSettleLeftCoutdown()
	{
		// The settlement countdown runs only when status is 2. For any other status, the retry
		// counter is reset so the next settlement again allows dashboard requests.
		if(_ladderVo.status == 2)
		{
			_settleLeftCoutdown = _ladderVo.settleLeftTime - TimeUtil.ServerMilliseconds;
			if(_settleLeftCoutdown > 0)
			{
				// Removes any earlier registration of this tick callback before adding it again,
				// because UpdateView can run many times while status stays 2.
				TickUtil.StopPerSecondTick(RefreshSettleLeftCoutdown);
				TickUtil.TickPerSecond(RefreshSettleLeftCoutdown);
			}
		}
		else
		{
			sendDashBoardCount = 0;		
		}
	}

	/// <summary>
	/// Counts how many times the settlement countdown has reached zero since the counter was last
	/// reset.
	/// </summary>
	int sendDashBoardCount = 0;
	private void RefreshSettleLeftCoutdown()
	{
		_settleLeftCoutdown -= 1000;
		if(_settleLeftCoutdown <= 0)
		{
			// The counter is increased before the check, so only the first and second expiries
			// send a dashboard request. A third expiry stops the tick without sending one.
			sendDashBoardCount++;
			TickUtil.StopPerSecondTick(RefreshSettleLeftCoutdown);
			if( sendDashBoardCount < 3)
			{
				_viewModel.SendPvpLadderDashboardRequest();
			}
		}
	}


	/// <summary>
	/// After a combat, only the score-related sections and the task box are redrawn. The season
	/// countdown and formation are left as they are.
	/// </summary>
	private void OncombatEnd()
	{
		_ladderVo = _viewModel.GetLadderVo();
		  
		UpdateWeekAwardGroup();	   
		UpdateScoreText();
		UpdateRankingText();
		UpdateStageImage();
        UpdateLadderTask();
	}

	private void ShowNewSeasonTipView()
	{
		// PlayerPrefs keeps the last season number whose tip was shown. GetInt returns 0 when the
		// key is absent, so the tip appears for any season number above 0 the first time.
		int localSeasonNumber = PlayerPrefs.GetInt("ladder_season_number");
		if(localSeasonNumber >= _ladderVo.seasonSn)
			return;
		
		var data = new Tuple<int, long>(_ladderVo.seasonSn, _ladderVo.seasonEndTime);
		APIGame.moduleManager.DispaterEventToModule("LadderModule", "LadderModule_LadderNewSeasonTipView_show", data);
		// The season number is saved only after the tip is dispatched, so each season's tip is
		// shown once per device.
		PlayerPrefs.SetInt("ladder_season_number", _ladderVo.seasonSn);
	}

    private void ShowSeasonChestView()
	{
		// Shows the season chest only when there is an unclaimed season award, passing the season
		// number and the chest animation name.
		if(_ladderVo.seasonAwardVo.awardVo != null)
		{	
			var data = new Tuple<int, string>(_ladderVo.seasonSn, _ladderVo.seasonAwardVo.chestAnimationName);
			APIGame.moduleManager.DispaterEventToModule("LadderModule", "LadderModule_ladderSeasonChestView_show", data);
		}
	}

	private void UpdateGradeTitle()
	{
		// Depends on _ladderVo.grade, which UpdateStageImage sets from the score.
		LadderGrade gradeMeta = DataHelper.GetLadderGrade(_ladderVo.grade);
		_titleText.text = gradeMeta.name;
        _levelText.text = APIGame.LOC_TEXT("LADDER_TEXT_39", _ladderVo.grade);
	}

	private void UpdateSeaonCountDownText()
	{
		// Status 1 counts down to the season end; any other status counts down to the season
		// start.
		if(_ladderVo.status == 1)
		{
			_seasonCountdown = _ladderVo.seasonEndTime - TimeUtil.ServerMilliseconds;
		}
		else
		{
			_seasonCountdown = _ladderVo.seasonBeginTime - TimeUtil.ServerMilliseconds;
		}

		if(_seasonCountdown > 0)
		{
			TickUtil.TickPerSecond(RefreshSeasonCountdown);
		}
		else
		{
			_seasonCountdown = 0;
			Utils.SetTimeout(()=>
			{
				_viewModel.SendPvpLadderDashboardRequest();
			},30f, true);
		}
	}

	private void RefreshSeasonCountdown()
	{
		_seasonCountdown -= 1000;
		// When the season countdown reaches zero, the tick stops itself and asks the server for a
		// new dashboard. The reply arrives through DashBoardChanged and redraws the view.
		if(_seasonCountdown <= 0)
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
        var img = _battleBtn.GetComponent<Image>();
		// The battle button is greyed only when status is not 1 and there is no season award to
		// claim. For status 1, or whenever a season award is waiting, it shows the gold style.
		if(_ladderVo.status != 1)
		{
			if(_ladderVo.seasonAwardVo.awardVo == null)
			{
                UIUtils.GreyImage(img);
                _battleBtnText.StyleType = UITextStyleType.BUTTON_SMALL_DISABLE;
			}
			else
			{
				UIUtils.UnGreyImage(img);
                _battleBtnText.StyleType = UITextStyleType.SMALL_BUTTON_GOLD;
			}
		}
		else
		{
            UIUtils.UnGreyImage(img);
            _battleBtnText.StyleType = UITextStyleType.SMALL_BUTTON_GOLD;
		}
	}
    private void UpdateLadderTask() 
    {
        // Hides the task box and task counter on every call, so the task section stays out of view
        // on this panel.
        _ladderTaskComponent.gameObject.SetActive(false);
        _ladderTaskNum.gameObject.SetActive(false);
    }
    private void RefreshLadderTaskCallBack(ActorTask actorTask)
    {
        // A null task hides the box and leaves its old contents unchanged.
        if (actorTask == null)
        {
            _ladderTaskComponent.gameObject.SetActive(false);
            return;
        }
        _ladderTaskComponent.gameObject.SetActive(true);
        List<Acquisition> awards = actorTask.task.awards.awards.Values.ToList();
        // Only the first award is shown on the card, while every award is passed to the reward
        // view.
        StaticalCardVO vo = StaticalCardVO.Initialize(awards[0]);
        _taskAwardCard.UpdatePrafab(vo);
        _taskDescribeText.text = actorTask.task.task.description;
        // Completed tasks show the done state and make the box clickable to claim the reward.
        // Unfinished tasks show progress and clear the click handler, so an earlier claim handler
        // cannot fire.
        if (actorTask.status == GameConstant.TASK_STATUS_COMPLETED)
        {            
            _taskComplete.gameObject.SetActive(true);
            _taskProgress.gameObject.SetActive(false);
            UIEventTrigger.Get(_ladderTaskComponent).onClick = (GameObject p) =>
            {
                OpenTaskAward(awards, actorTask);
            };
        }
        else
        {
            _taskComplete.gameObject.SetActive(false);
            _taskProgress.gameObject.SetActive(true);
            // The progress text is filled from the task's template only when progress data exists;
            // otherwise the previous text remains.
            if (actorTask.progress != null)
            {
                _taskProgressText.text = StringUtils.fmt(actorTask.task.task.progressTemplate, actorTask.progress);
            }
            UIEventTrigger.Get(_ladderTaskComponent).onClick = null;
        }
    }

    private void OpenTaskAward(List<Acquisition> awards, ActorTask actorTask) 
    {
        TaskRewardView.TaskRewardViewVO vo = new TaskRewardView.TaskRewardViewVO();
        vo.title = actorTask.task.task.name;
        vo.rewardList = new List<Acquisition>();
        // Copies the awards into a new list for the reward view.
        for (int i = 0; i < awards.Count; i++)
        {
            vo.rewardList.Add(awards[i]);
        }
        vo.callBack = () =>
        {
            Log.Debug("领取天梯任务奖励");
            // The claim is sent only from the reward view's callback. It passes the task box's
            // world position to PickTaskAward.
            APIGame.viewModelManager.taskViewModel.PickTaskAward(actorTask, _ladderTaskComponent.gameObject.transform.position);

        };
        APIGame.moduleManager.DispaterEventToModule("TaskModule", "TaskModule_TaskReward_show", vo);
    }
	private void InitComponents()
	{
		// The prefab's UIComponents arrays are read by fixed index. These indexes must match the
		// prefab's arrays, or the wrong widgets are bound or the lookup throws.
		_battleBtn = uiComponents.buttons[0] as UIButton;
		_historyBtn = uiComponents.buttons[1] as UIButton;
        _changeBtn = uiComponents.buttons[2] as UIButton;
        _infoBtn = uiComponents.buttons[3] as UIButton;
        _rankButton = uiComponents.buttons[4] as UIButton;

		_changeBtnText = uiComponents.texts[1] as UIText;
		_battleBtnText = uiComponents.texts[2] as UIText;	
		_scoreText = uiComponents.texts[3] as UIText;
		_titleText = uiComponents.texts[4] as UIText;
		_rankingText = uiComponents.texts[7] as UIText;
        _levelText = uiComponents.texts[8] as UIText;

        _stageImage = uiComponents.images[0];
        _cupImage = uiComponents.images[1];
        _downImage = uiComponents.images[2];
		_touchImage = uiComponents.images[3];
		_cupDownImage = uiComponents.images[4];
		_cupDownImage.gameObject.SetActive(false);
		_stage = uiComponents.objs[4];
		_legendary = uiComponents.objs[5];

		// The weekly award group is added as a component at runtime. When its countdown finishes,
		// it asks for a new dashboard.
		_weekAwardGroup = uiComponents.objs[1].AddComponent<WeeklyAwardGroup>();
		_weekAwardGroup.Initialize();
		_weekAwardGroup.countDownCallback = () =>
		{
			_viewModel.SendPvpLadderDashboardRequest();
		};
        UIComponents objCom = uiComponents.objs[2].GetComponent<UIComponents>();

        // The task box, its parts and the task counter are found inside the weekly award group's
        // own UIComponents, not in the panel's.
        _ladderTaskComponent = _weekAwardGroup.GetComponent<UIComponents>().objs[4].GetComponent<UIComponents>();
        _ladderTaskComponent.gameObject.SetActive(false);
        _taskComplete = _ladderTaskComponent.objs[0];
        _taskProgress = _ladderTaskComponent.objs[1];
        _taskAwardCard = _ladderTaskComponent.objs[2].AddComponent<AwardHeroCard>();

        _taskProgressText = _ladderTaskComponent.texts[1] as UIText;
        _taskDescribeText = _ladderTaskComponent.texts[0] as UIText;
        _taskbeOpenText = _ladderTaskComponent.texts[2] as UIText;
        _taskAwardCard.Initialize();

        _ladderTaskNum = _weekAwardGroup.GetComponent<UIComponents>().texts[2] as UIText;

        // Only three formation slots are registered, which caps UpdateFormationBox at three
        // heroes.
        _slots = new List<GameObject>(5) {
            objCom.objs[0],
            objCom.objs[1],
            objCom.objs[2]
        };
        _reserveObj = objCom.objs[4];
        _defenseHeroGroup = objCom.objs[5];        
        _weekChestImage = uiComponents.objs[3].GetComponent<RawImage>();
	}

	private void InitStaticalLable()
	{
		_battleBtnText.text = APIGame.LOC_TEXT("BUTTON_003");
		_changeBtnText.text = APIGame.LOC_TEXT("BUTTON_032");
	}

	private void OnCombatFormFinish(object data)
	{
		// Runs after the formation screen finishes. It opens the waiting view and then sends the
		// match request with the chosen formation.
		APIGame.moduleManager.DispaterEventToModule("LadderModule", "LadderModule_LadderWaitView_show", null);
		FormationVO formationData = data as FormationVO;
		_viewModel.SendBasicMatch(formationData);
		if(LadderUtils.PRETEST)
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

		// Any unclaimed season or daily award blocks matching, and a toast asks the player to
		// claim it first.
		if(_ladderVo.seasonAwardVo.awardVo != null || _ladderVo.dailyAwardVo.awardVo != null)
		{
			Toast.Show(APIGame.LOC_TEXT("LADDER_TEXT_30"), 2, UITextStyleType.MESSAGE_FLOAT);
			return;
		}

		if(_ladderVo.status == 1)
		{
			// While status is 1, a formation that breaks the rarity limits opens an alert whose
			// button goes back to the formation screen. Otherwise matching proceeds.
			var overLimit = OutLimit();
			if(overLimit)
			{
				var alertContent = TipContent.CreateAlertTip(APIGame.LOC_TEXT("LADDER_TEXT_49"), APIGame.LOC_TEXT("BUTTON_011"));
				SmallWindowView.Show(alertContent, type => 
				{
					_viewModel.OpenFormationView(FormationVO.ButtonType.Save);
				});
			}
			else
			{
                
				_viewModel.MatchOrDeduce();
                // When the pre-test dashboard already holds a combat game, a "rejoindeduce" action
                // is also logged with that game's id.
                if (GameData.initialBean.pvpTestDashboard.combatGame != null)
                {
                    APIGame.ddnaManager.SendUserAction("laddertest", "rejoindeduce", GameData.actor.id.ToString(), LadderUtils.AI.ToString(), GameData.initialBean.pvpTestDashboard.combatGame.game.id);
                }
			}
		}
		else if(_ladderVo.status == 0)
		{
			Toast.Show(APIGame.LOC_TEXT("LADDER_TEXT_22"),2, UITextStyleType.MESSAGE_FLOAT);	
		}
		else if(_ladderVo.status == 2)
		{
			Toast.Show(APIGame.LOC_TEXT("LADDER_TEXT_23"), 2, UITextStyleType.MESSAGE_FLOAT);
		}
		else if(_ladderVo.status == 4)
		{
			Toast.Show(APIGame.LOC_TEXT("LADDER_TEXT_22"), 2, UITextStyleType.MESSAGE_FLOAT);
		}       
        

    }

	private bool OutLimit()
	{
		int orangeCount = 0;
		int purpleCount = 0;
		int blueCount = 0;

		var overLimit = false;
		// Counts the first three formation heroes by rarity in slots 0 to 4, so every hero rarity
		// must be between 0 and 4.
		var rarityList = new List<int>{0,0,0,0,0};
		var formationCards = _viewModel.GetBetaFormationData();
		for(int i = 0; i < formationCards.Count && i < 3; i++)
		{
			var card = formationCards[i];
			rarityList[card.rarity] += 1;
		}

		// The three totals are cumulative: orange counts rarity 4 and up, purple counts 3 and up,
		// blue counts 2 and up. Example with heroes of rarity 4, 3 and 2 and limits of 1: orange
		// is 1, purple is 2 and blue is 3, so the formation is over the limit.
		for(int i = 4; i < rarityList.Count; i++)
		{
			var orangeNum = rarityList[i];
			orangeCount += orangeNum;
		}

		for(int i = 3; i < rarityList.Count; i++)
		{
			var purpleNum = rarityList[i];
			purpleCount += purpleNum;
		}

		for(int i = 2; i < rarityList.Count; i++)
		{
			var blueNum = rarityList[i];
			blueCount += blueNum;
		}

		// A formation with fewer than three cards also counts as over the limit.
		if(formationCards.Count < 3 || orangeCount > _orangeCount || purpleCount > _purpleCount || blueCount > _blueCount)
		{
			overLimit = true;
		}

		return overLimit;
	}

	private void OnHistoryBtnClick(GameObject obj)
	{
		_viewModel.SendLoadCombatHistoryRequest();
	}

	private void OnWeekChestImageClick(GameObject go)
	{	
		// If a daily award is waiting, the open request's callback refreshes the LadderVo and
		// redraws the weekly award group. With no award, the predefined chest view opens instead.
		if(_ladderVo.dailyAwardVo.awardVo != null)
		{
			_viewModel.SendOpenDailyChestRequest(
                _ladderVo.dailyAwardVo.chestAnimationName,
                () =>
                {
				_ladderVo = _viewModel.GetLadderVo();
				UpdateWeekAwardGroup();
			});

			if(LadderUtils.PRETEST)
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
			var predefinedVo = _viewModel.GetActorPredefinedChestVo();
            APIGame.viewManager.ShowView<PredefinedChestView>(predefinedVo);
		}
	}

	private void OnSeasonInfoBtnClick(GameObject go)
	{
		APIGame.moduleManager.DispaterEventToModule("CheckInModule", "checkInRuleModule_show", APIGame.LOC_TEXT_N("RULES_LADDER_TEST"));
	}

	public override void OnExit()
	{
		base.OnExit();

		Log.RememberLog(false);
        // Turns pre-test mode off in all three places that RefreshData turned it on, then stops
        // both countdown ticks and the weekly award countdown. Without this, they would keep
        // calling into the closed view.
        LadderUtils.PRETEST = false;
        DataHelper.SetPretestMode(LadderUtils.PRETEST);
        CombatBridge.GetInstance().ChangeCombatMode(LadderUtils.PRETEST);

		TickUtil.StopPerSecondTick(this.RefreshSeasonCountdown);
		TickUtil.StopPerSecondTick(this.RefreshSettleLeftCoutdown);
		_weekAwardGroup.RemoveCountDown();
	}
    public override void OnExitComplete()
    {
        base.OnExitComplete();
        // Repeats the pre-test reset after the exit transition completes, so normal mode is in
        // place when this view is fully gone.
        Log.RememberLog(false);
        LadderUtils.PRETEST = false;
        DataHelper.SetPretestMode(LadderUtils.PRETEST);
        CombatBridge.GetInstance().ChangeCombatMode(LadderUtils.PRETEST);
    }
}
