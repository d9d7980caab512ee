/*
 * Runs the header bar shown over full-screen windows, which holds the gold and crystal counters, a
 * back button with headline, and entry buttons for tasks, check-in, activity and daily top-up
 * welfare. Init binds widgets by index through InitComponent, subscribes Refresh to the header
 * view model and registers event handlers for headline text and activity visibility. OnEnter
 * writes the current amounts and records the counters' anchored positions, which the Reset methods
 * restore after the Pop methods lift a counter into the front canvas container. Refresh writes a
 * lower amount at once and otherwise defers the write by two seconds.
 */
using System;
using DG.Tweening;
using superFunction;
using UnityEngine;
using UnityEngine.UI;

public class HeaderView : HeaderFullScreenWindowView
{
	public const string EVENT_NAME = "ActivityView_over";
	public const string UI_RES_NAME = "HeaderPanel";

	private HeaderViewModel _viewModel;

	private Text _headLine;
	private Text _crystalLabel;
	private Text _goldLabel;
	private Button _backButton;
	private Button _diamondButton;
	private Button _goldButton;
	private Button _fitnessButton;
	private Button _taskButton;

	private Image _taskLight;
	private Image _taskRedPoint;
	private UIText _taskText;

	private UIButton _checkInButton;
	private UIText _checkInText;
	private Image _checkInRedPoint;

	private UIButton _activityButton;
	private UIText _activityText;
	private GameObject _activityLight;

	private Image _goldImage;
	private Image _diamondImage;
	private GameObject _goldGameObject;
	private GameObject _diamondGameObject;
	private Transform _goldOldParent;
	private Transform _diamondOldParent;
	private Vector3 _goldBegainPos;
	private Vector3 _diamondBeginPos;
	private GameObject _diamondEffect;
	private GameObject _goldEffect;
	private GameObject _diamondBG;
	private GameObject _goldBG;
	private Animation _goldAnimator;
	private Animation _diamondAnimator;

	private UIButton _dailyWelfareButton;
	private UIText _welfareText;

	private GameObject _buttonLayout;

	private Image _welfareRed;

	public HeaderView()
	{
	}

	public override void Init()
	{
		base.Init();
		currentSortingOrder = 3000;
		viewParams.viewType = ViewType.MODAL_WINDOW_UNKNOW;
		// Must run before the label and back-button lines below, because those fields stay null
		// until InitComponent binds them.
		InitComponent();

		// Placeholders until OnEnter writes the view model amounts.
		_crystalLabel.text = "-";
		_goldLabel.text = "-";

		// Also hides the headline, since SetBackButtonActive toggles both objects.
		this.SetBackButtonActive(false);

		_viewModel = APIGame.viewModelManager.headerViewModel;
		_viewModel.ChangeHandler += Refresh;

		_taskText.text = APIGame.LOC_TEXT("TASK_TEXT_001");
		_checkInText.text = APIGame.LOC_TEXT("PRIZE_001");
		_activityText.text = APIGame.LOC_TEXT("MAIN_CITY_003");
		
		// A payload that is not a string becomes null through the as cast.
		APIGame.eventManager.Register(EventNotifyType.HEADER_TEXT_CHANGED, (object text) =>
		{
			_headLine.text = text as string;
		});

		// The payload is unboxed to bool, so any other payload type throws; true shows the
		// activity button and its light, false hides both.
		APIGame.eventManager.Register(EventNotifyType.ACTIVITY_CLOSE, (object p) =>
		{
			bool status = (bool)p;
			_activityLight.gameObject.SetActive(status);
			_activityButton.gameObject.SetActive(status);
		});

		// Runs after the ACTIVITY_CLOSE handler is registered, so that notification would already
		// be handled if this check raised it.
		_viewModel.CheckActivity();
	}

	public void ChangeTopBtnFromShop(bool bShow)
	{
		_buttonLayout.gameObject.SetActive(bShow);
	}

	/// <summary>
	/// Each index must match the order of the panel's uiComponents arrays; elements cast with as
	/// become null when they are not UIButton or UIText.
	/// </summary>
	private void InitComponent()
	{
		_headLine = uiComponents.texts[0];
		_crystalLabel = uiComponents.texts[1];
		_goldLabel = uiComponents.texts[2];
		_backButton = uiComponents.buttons[3];
		_diamondButton = uiComponents.buttons[0];
		_goldButton = uiComponents.buttons[1];
		_taskButton = uiComponents.buttons[4];
		_taskText = uiComponents.texts[4] as UIText;
		_taskRedPoint = uiComponents.images[0];
		_taskLight = uiComponents.images[1];
		_checkInButton = uiComponents.buttons[5] as UIButton;
		_checkInText = uiComponents.texts[5] as UIText;
		_checkInRedPoint = uiComponents.images[2];
		_activityButton = uiComponents.buttons[6] as UIButton;
		_activityText = uiComponents.texts[6] as UIText;
		_activityLight = uiComponents.objs[0];
		_goldImage = uiComponents.images[4];
		_diamondImage = uiComponents.images[5];
		_goldGameObject = uiComponents.objs[2];
		// The original parent is kept so that ResetGoldPostion can put the counter back after
		// PopGoldPosition re-parents it.
		_goldOldParent = _goldGameObject.transform.parent;

		_diamondGameObject = uiComponents.objs[1];
		_diamondOldParent = _diamondGameObject.transform.parent;

		_diamondEffect = uiComponents.objs[3];

		_goldEffect = uiComponents.objs[4];

		_diamondBG = uiComponents.objs[5];
		_diamondAnimator = _diamondBG.GetComponent<Animation>();

		_goldBG = uiComponents.objs[6];
		_goldAnimator = _goldBG.GetComponent<Animation>();

		SuperFunction.Instance.AddEventListener(APIGame.Instance().gameObject, "GOLD_ARRIVE_ANIMATOR", PlayGoldAnimator);
		SuperFunction.Instance.AddEventListener(APIGame.Instance().gameObject, "DIAMOND_ARRIVE_ANIMATOR", PlayDiamondAnimator);

		_dailyWelfareButton = uiComponents.buttons[7] as UIButton;
		// Sets the starting visibility from the channel flag; UpdateDailyTopupReward then refines
		// it.
		_dailyWelfareButton.gameObject.SetActive(GameConfig.Channel.isDailyTopupReward);
		_welfareText = uiComponents.texts[7] as UIText;
		_buttonLayout = uiComponents.objs[7];

		_welfareRed = uiComponents.images[6];
		// These run last because they read _taskButton, _dailyWelfareButton and _welfareRed, which
		// are bound above.
		UpdateTaskButton();
		UpdateDailyTopupReward();
	}

	public void PlayGoldAnimator(int _index)
	{
		// A fade time of zero switches straight to the clip; turning the effect off and then on
		// restarts it even when it is already active.
		_goldAnimator.CrossFade("GoldBG", 0f);
		_goldEffect.SetActive(false);
		_goldEffect.SetActive(true);
	}

	public void PlayDiamondAnimator(int _index)
	{
		// Uses the same clip name as the gold counter, played on the diamond background's own
		// Animation.
		_diamondAnimator.CrossFade("GoldBG", 0f);
		_diamondEffect.SetActive(false);
		_diamondEffect.SetActive(true);
	}

	/// <summary>
	/// SetParent with one argument keeps the world position, so the counter stays on screen while
	/// its button is disabled.
	/// </summary>
	public void PopGoldPosition()
	{
		_goldButton.interactable = false;
		_goldAnimator.enabled = true;
		_goldGameObject.transform.SetParent(APIGame.viewManager.CanvasFrontContainer);
	}

	public void ResetGoldPostion()
	{
		_goldButton.interactable = true;
		_goldAnimator.enabled = false;
		_goldEffect.SetActive(false);
		// Re-parents without keeping the world position, then restores the anchored position saved
		// in OnEnter; before any OnEnter that saved value is the zero vector.
		_goldGameObject.transform.SetParent(_goldOldParent, false);
		_goldGameObject.GetComponent<RectTransform>().anchoredPosition = _goldBegainPos;
	}

	public void PopDiamondPostion()
	{
		_diamondButton.interactable = false;
		_diamondAnimator.enabled = true;
		_diamondGameObject.transform.SetParent(APIGame.viewManager.CanvasFrontContainer);
	}

	public void ResetDiamondPostion()
	{
		_diamondButton.interactable = true;
		_diamondAnimator.enabled = false;
		_diamondEffect.SetActive(false);
		_diamondGameObject.transform.SetParent(_diamondOldParent, false);
		_diamondGameObject.GetComponent<RectTransform>().anchoredPosition = _diamondBeginPos;
	}

	public GameObject GetGoldGameObject()
	{
		// Returns the icon's object, which is a separate entry from the _goldGameObject container
		// that the Pop methods move.
		return _goldImage.gameObject;
	}

	public GameObject GetDiamondGameObject()
	{
		return _diamondImage.gameObject;
	}

	/// <summary>
	/// Tweens each label from the number it currently shows to the view model amount over 0.5 s.
	/// For example, a label at 100 with a model value of 150 counts up through each integer setter
	/// value and ends at 150.
	/// </summary>
	public void GoldAndDiamondAnimation()
	{
		int beginGold = Utils.CheckInt(_goldLabel.text);
		DOTween.To(() => { return beginGold; },
	 (x) => { _goldLabel.text = x.ToString(); },
	_viewModel.GetGold(),
	 0.5f);


		int beginDiamond = Utils.CheckInt(_crystalLabel.text);
		DOTween.To(() => { return beginDiamond; },
	 (x) => { _crystalLabel.text = x.ToString(); },
	_viewModel.GetCrystal(),
	 0.5f);

	}
 
	/// <summary>
	/// Int overload; a long argument selects SetGoldText(long) below.
	/// </summary>
	public void SetGoldText(int amont)
	{
		_goldLabel.text = amont.ToString();
	}

	public void SetDiamondText(int amont)
	{
		_crystalLabel.text = amont.ToString();
	}

	public override void RefreshData(object data)
	{
		base.RefreshData(data);

		normalCheckIn();
		_diamondEffect.SetActive(false);
		_goldEffect.SetActive(false);

		// On iPhone X layouts, insets the header 122 units from the left and right edges.
		if (APIGame.viewManager.isIphoneX)
		{
			var _RectTransform = GetComponent<RectTransform>();
			_RectTransform.offsetMax = new Vector2(-122, 0);
			_RectTransform.offsetMin = new Vector2(122, 0);
		}
	}

	public void SetGoldText(long goldCount)
	{
		_goldLabel.text = goldCount.ToString();
	}

	public void SetCrystalText(long crystalCount)
	{
		_crystalLabel.text = crystalCount.ToString();
	}

	public override void OnEnter()
	{
		base.OnEnter();
		int activityConfig = 0;
		// A third entry of 0 hides the activity entry; any other value leaves the current state.
		activityConfig = GameConfig.Channel.activityConfig[2];

		if (activityConfig == 0)
		{
			_activityLight.gameObject.SetActive(false);
			_activityButton.gameObject.SetActive(false);
		}
		_goldLabel.text = _viewModel.GetGold().ToString();
		_crystalLabel.text = _viewModel.GetCrystal().ToString();
		// Saved on each entry for ResetGoldPostion and ResetDiamondPostion.
		_goldBegainPos = _goldGameObject.GetComponent<RectTransform>().anchoredPosition;
		_diamondBeginPos = _diamondGameObject.GetComponent<RectTransform>().anchoredPosition;

	}

	public override void AddListener()
	{
		UIEventTrigger.Get(_backButton).onClick = OnClickBack;
		UIEventTrigger.Get(_diamondButton).onClick = OnClickAdd;
		UIEventTrigger.Get(_goldButton).onClick = OnClickAdd;
		UIEventTrigger.Get(_taskButton).onClick = OpenTaskView;
		UIEventTrigger.Get(_checkInButton).onClick = OpenCheckIn;
		UIEventTrigger.Get(_dailyWelfareButton).onClick = OpenDailyWelfare;
		// Paired with the removal in RemoveListener, so enter and exit cycles do not stack
		// handlers.
		APIGame.viewModelManager.prizeCheckInMainPageViewModel.ChangeHandler += CheckInClockDisplay;
		UIEventTrigger.Get(_activityButton).onClick = OpenActivity;
	}

	public override void RemoveListener()
	{
		APIGame.viewModelManager.prizeCheckInMainPageViewModel.ChangeHandler -= CheckInClockDisplay;
	}

	private void OnClickBack(GameObject go)
	{
		Debug.Log("back button");
		APIGame.viewManager.PopView(true);
		Game.DispatchEvent("HEADER_VIEW_CLOSE");
	}

	/// <summary>
	/// Both currency buttons share this handler. The clicked object selects the analytics event and
	/// the shop argument (6 for crystal, 7 for gold); when a ShopTotalView is already open, the
	/// views above it are popped first.
	/// </summary>
	private void OnClickAdd(GameObject go)
	{
		if (go == _diamondButton.gameObject)
		{
			APIGame.ddnaManager.SendGameFlow("HEADER_ADD_CRYSTAL_OPEN_STORE", "<NULL>", System.String.Empty, System.String.Empty);
			if (APIGame.viewManager.GetView<ShopTotalView>() != null)
			{
				APIGame.viewManager.PopViewUntil<ShopTotalView>();
			}
			GameUtil.OpenShop(6, true);
		}
		else if (go == _goldButton.gameObject)
		{
			APIGame.ddnaManager.SendGameFlow("HEADER_ADD_GOLD_OPEN_STORE", "<NULL>", System.String.Empty, System.String.Empty);
			if (APIGame.viewManager.GetView<ShopTotalView>() != null)
			{
				APIGame.viewManager.PopViewUntil<ShopTotalView>();
			}
		    GameUtil.OpenShop(7, true);
		}
	}

	private void OpenCheckIn(GameObject go)
	{
		APIGame.moduleManager.DispaterEventToModule("CheckInModule", "CheckInModule_show ", null);
	}

	private void OpenActivity(GameObject go)
	{
		_viewModel.OpenActivity(false);
        APIGame.ddnaManager.SendUserAction("banner", "OPEN", System.String.Empty, System.String.Empty, System.String.Empty);
    }

	public bool BackButtonIsActive()
	{
		return _backButton.gameObject.activeSelf;
	}

	public void SetBackButtonActive(bool active)
	{
		_backButton.gameObject.SetActive(active);
		_headLine.gameObject.SetActive(active);
	}

	public void Refresh()
	{
		// With a model value of 80 and a label at 100 the difference is −20, so the label drops at
		// once. With 150 against 100, or equal values, the write waits for DelayRefresh.
		if (_viewModel.GetGold() - Utils.CheckInt(_goldLabel.text) < 0)
		{
			_goldLabel.text = _viewModel.GetGold().ToString();
		}
		else
		{
			// When neither amount dropped, DelayRefresh is scheduled twice, and each call writes
			// both labels.
			DelayRefresh();
		}

		if (_viewModel.GetCrystal() - Utils.CheckInt(_crystalLabel.text) < 0)
		{
			_crystalLabel.text = _viewModel.GetCrystal().ToString();
		}
		else
		{
			DelayRefresh();
		}

		UpdateTaskStatus();
		UpdateTaskButton();

		UpdateDailyTopupReward();
	}

	private void DelayRefresh()
	{
		// Writes both labels from the model after two seconds, whichever currency scheduled it.
		Utils.SetTimeout(() =>
		{
			_goldLabel.text = _viewModel.GetGold().ToString();
			_crystalLabel.text = _viewModel.GetCrystal().ToString();
		}, 2f);
	}


	private void UpdateTaskButton()
	{
		GameFunction gameFunction = DataHelper.GetGameFunction("task");
		// Shows the task button only while the "task" game function is active.
		if (gameFunction.CheckActive())
		{
			_taskButton.gameObject.SetActive(true);
		}
		else
		{
			_taskButton.gameObject.SetActive(false);
		}
	}

	public void UpdateTaskStatus()
	{
		// One completion flag drives both the light and the red dot.
		bool taskStatus = _viewModel.TaskStatusCompleted();
		_taskLight.gameObject.SetActive(taskStatus);
		_taskRedPoint.gameObject.SetActive(taskStatus);
	}

	private void OpenTaskView(GameObject taskObj)
	{
		APIGame.viewModelManager.taskViewModel.OpenTaskView(true);
	}

	private void normalCheckIn()
	{
		// Status 0 hides the red dot and 1 shows it; any other value leaves it unchanged.
		int checkInRedPoint = APIGame.viewModelManager.prizeCheckInMainPageViewModel.GetStatus();
		if (checkInRedPoint == 0)
		{
            _checkInRedPoint.gameObject.SetActive(false);
        }
		else if (checkInRedPoint == 1)
		{
			_checkInRedPoint.gameObject.SetActive(true);
		}
	}

	private void CheckInClockDisplay()
	{
		normalCheckIn();
	}

	private void OpenDailyWelfare(GameObject obj)
	{
		APIGame.viewModelManager.shopViewModel.OpenDailyWelfare();
	}

	/// <summary>
	/// When the channel flag is off, this hides the button and stops. Otherwise the button and red
	/// dot start hidden, and a null record leaves them hidden. Any unclaimed reward (claimTime 0)
	/// shows the button; an unclaimed reward whose amount is at or below topupPoints also shows the
	/// red dot. For example, with 60 points and unclaimed rewards at 30 and 100, both are shown; if
	/// the 30 reward is claimed, only the button stays.
	/// </summary>
	private void UpdateDailyTopupReward()
	{
		if (!GameConfig.Channel.isDailyTopupReward)
		{
			_dailyWelfareButton.gameObject.SetActive(GameConfig.Channel.isDailyTopupReward);
			return;
		}

		_dailyWelfareButton.gameObject.SetActive(false);
		_welfareRed.gameObject.SetActive(false);

		ActorDailyTopupRewardRecordVO actorDailyTopupRewardRecord = APIGame.viewModelManager.shopViewModel.GetDailyTopupReward();
		if (actorDailyTopupRewardRecord == null)
		{
			return;
		}

		IntJsonMap<ActorDailyTopupRewardDetailVO> rewardGroup = actorDailyTopupRewardRecord.rewardGroup;
		foreach (var pair in rewardGroup)
		{
			ActorDailyTopupRewardDetailVO actorDailyTopupRewardDetail = pair.Value;
			if (actorDailyTopupRewardDetail.config.amount <= actorDailyTopupRewardRecord.topupPoints && actorDailyTopupRewardDetail.claimTime == 0)
			{
				_welfareRed.gameObject.SetActive(true);
			}
			if (actorDailyTopupRewardDetail.claimTime == 0)
			{
				_dailyWelfareButton.gameObject.SetActive(true);
			}
		}
	}
}
