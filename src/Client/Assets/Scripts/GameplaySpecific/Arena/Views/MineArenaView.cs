/*
 * Drives the full-screen mine arena panel from the dashboard held by the shared mine arena view
 * model. The view model's ChangeHandler calls Refresh, which redraws the header, the player's
 * mine, the defense team, the opponent list and any pending chest. Challenging an opponent follows
 * a set order: PlunderOpponent may first ask the player to pay, StartMineGame stores the opponent
 * and opens the formation module, and the COMBAT_FORM_FINISH event then starts the server combat
 * against that stored opponent. While time remains and no chest is pending, a per-second tick
 * counts down the expiry, adds resource and moves the slider, then asks the server for a fresh
 * dashboard when time runs out or the upgrade limit is reached.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using superFunction;
using superTween;

/// <summary>
/// Reads its widgets by fixed index from uiComponents and from the mine and hero box child
/// UIComponents, so reordering those arrays in the prefab silently rebinds fields.
/// </summary>
public class MineArenaView : FullScreenWindowView
{
	public const string UI_RES_NAME = "MineArenaPanel";

	/// <summary>
	/// Same value as the 340f literal that UpdateMyMine multiplies by to place the downgrade
	/// marker.
	/// </summary>
	public const int SLIDER_HEIGHT = 340;

	private MineArenaViewModel _viewModel;

	private UIButton _refreshButton;

	private UIButton _changeButton;

	private UIButton _addButton;

	private UIText _defenseText;

	private UIText _changeText;

	private UIText _refreshText;

	private UIText _challengeText;

	private UIText _challengeCountText;

	private UIText _gongxi;

	private UIText _bestInfoText;

	private Image _baseMine;

	private GameObject _herosBox;

	private GameObject _mineGameObject;

	private GameObject _plunderLayout;

	private GameObject _plunderItem;

	private UIComponents _mineUiComponents;

	private UIButton _infoButton;

	private UIButton _historyButton;

	private UIButton _lookMineListButton;

	private UIText _layerNumText;

	private UIText _kuangNumText;

	private UIText _preMinKuangText;

	private UIText _timeRemainingText;

	private UIText _lookMineText;

	private Image _sliderBgImage;

	private Image _levelDownImage;

	private Image _levelUpImage;

	private Image _kuangShiImage;

	private Image _fillImage;

	private Image _levelDownLight;

	private Image _mineTop;

	private Image _mineBG;

	private Image _door;

	private Slider _slider;

	private GameObject _redPoint;

	private UIComponents _herosBoxComponents;

	private List<GameObject> _heroSlots;

	private GameObject _defenseHeroGroup;

	/// <summary>
	/// The opponent chosen in StartMineGame. OnCombatFormFinish reads its actor id later, so it
	/// must be set before the attack formation is confirmed.
	/// </summary>
	private ActorSegPvpStateVO _plunderOpponentStateVo;

	/// <summary>
	/// Kept from the combat start response until the combat report closes. OnMineCombatReportClose
	/// uses it to decide between the chest and a refresh, then clears it to null.
	/// </summary>
	private Result<ActorSegPvpFigntResultVO> _mineCombatResult;

	/// <summary>
	/// Set while a mine combat is in flight. UpdateWelcome checks it so that the welcome popup does
	/// not open over a combat.
	/// </summary>
	private bool _startCombat;

	/// <summary>
	/// Local countdown copy. RefreshLaseTime lowers it by 1000 on each tick and writes it back into
	/// the dashboard's actorState.
	/// </summary>
	private long expireLeftTime;

	/// <summary>
	/// Binds the widgets, subscribes Refresh to the view model's ChangeHandler, and sets the static
	/// localized labels. It also wires the particle toggles and the membership payment event, none
	/// of which RemoveListener undoes.
	/// </summary>
	public override void Init()
	{
		base.Init();
		viewParams.viewType = ViewType.MODAL_WINDOW_FULL;
		InitComponent();
		_viewModel = APIGame.viewModelManager.mineArenaViewModel;
		_viewModel.ChangeHandler = (Action)Delegate.Combine(_viewModel.ChangeHandler, new Action(Refresh));
		// Whenever this view becomes the top of the view stack, restores the header. The localized
		// fallback title is used before any dashboard has arrived, and the mine's name after that.
		APIGame.eventManager.Register(EventNotifyType.VIEW_STACK_CHANGED, delegate(object stackTopView)
		{
			if (stackTopView as BaseView == this)
			{
				if (_viewModel.dashboard == null)
				{
					APIGame.eventManager.Dispatcher(EventNotifyType.HEADER_TEXT_CHANGED, APIGame.LOC_TEXT("MINE_ARENA_001"));
				}
				else
				{
					APIGame.eventManager.Dispatcher(EventNotifyType.HEADER_TEXT_CHANGED, _viewModel.dashboard.actorState.mine.name);
				}
			}
		});
		_lookMineText.text = APIGame.LOC_TEXT("MINE_ARENA_004");
		_defenseText.text = APIGame.LOC_TEXT("MINE_ARENA_005");
		_refreshText.text = APIGame.LOC_TEXT("ARENA_BTN_01");
		_challengeText.text = APIGame.LOC_TEXT("MINE_ARENA_006");
		_changeText.text = APIGame.LOC_TEXT("ARENA_BTN_03");
		_gongxi.text = APIGame.LOC_TEXT("MINE_ARENA_009");
		_bestInfoText.text = APIGame.LOC_TEXT("MINE_ARENA_010");
		// objs[4] raises the "hideParticle" and "showParticle" events, and the handlers switch the
		// objs[5] particle object off or on.
		GameObject particle = uiComponents.objs[5];
		GameObject behaviour = uiComponents.objs[4];
		SuperFunction.SuperFunctionCallBack0 value = delegate
		{
			particle.SetActive(value: false);
		};
		SuperFunction.SuperFunctionCallBack0 value2 = delegate
		{
			particle.SetActive(value: true);
		};
		SuperFunction.Instance.AddEventListener(behaviour, "hideParticle", value);
		SuperFunction.Instance.AddEventListener(behaviour, "showParticle", value2);
		// The bool from this event decides whether the add-challenge button is greyed out (see
		// MembershipPurchaseCancel).
		SuperFunction.Instance.AddEventListener<bool>(APIGame.Instance().gameObject, "MEMBERSHIP_DURING_PAYMENT", MembershipPurchaseCancel);
	}

	private void InitComponent()
	{
		_refreshButton = (uiComponents.buttons[0] as UIButton);
		_changeButton = (uiComponents.buttons[1] as UIButton);
		_addButton = (uiComponents.buttons[2] as UIButton);
		_defenseText = (uiComponents.texts[0] as UIText);
		_refreshText = (uiComponents.texts[1] as UIText);
		_challengeText = (uiComponents.texts[2] as UIText);
		_challengeCountText = (uiComponents.texts[3] as UIText);
		_changeText = (uiComponents.texts[4] as UIText);
		_gongxi = (uiComponents.texts[5] as UIText);
		_bestInfoText = (uiComponents.texts[6] as UIText);
		_baseMine = uiComponents.images[0];
		_herosBox = uiComponents.objs[0];
		_herosBoxComponents = _herosBox.GetComponent<UIComponents>();
		// Five fixed hero slots. UpdateDefenseTeam fills at most this many.
		_heroSlots = new List<GameObject>(5)
		{
			_herosBoxComponents.objs[0],
			_herosBoxComponents.objs[1],
			_herosBoxComponents.objs[2],
			_herosBoxComponents.objs[3],
			_herosBoxComponents.objs[4]
		};
		// Template card that UpdateDefenseTeam clones into empty slots. It is hidden so the
		// template itself never shows.
		_defenseHeroGroup = _herosBoxComponents.objs[5];
		_defenseHeroGroup.SetActive(value: false);
		_mineGameObject = uiComponents.objs[1];
		_mineUiComponents = _mineGameObject.GetComponent<UIComponents>();
		_infoButton = (_mineUiComponents.buttons[0] as UIButton);
		_historyButton = (_mineUiComponents.buttons[1] as UIButton);
		_lookMineListButton = (_mineUiComponents.buttons[2] as UIButton);
		_layerNumText = (_mineUiComponents.texts[0] as UIText);
		_kuangNumText = (_mineUiComponents.texts[2] as UIText);
		_preMinKuangText = (_mineUiComponents.texts[3] as UIText);
		_timeRemainingText = (_mineUiComponents.texts[4] as UIText);
		_lookMineText = (_mineUiComponents.texts[5] as UIText);
		_sliderBgImage = _mineUiComponents.images[0];
		_levelDownImage = _mineUiComponents.images[1];
		_levelUpImage = _mineUiComponents.images[2];
		_kuangShiImage = _mineUiComponents.images[3];
		_levelDownLight = _mineUiComponents.images[4];
		_fillImage = _mineUiComponents.images[5];
		_mineTop = _mineUiComponents.images[6];
		_mineBG = _mineUiComponents.images[7];
		_door = _mineUiComponents.images[8];
		_slider = _mineUiComponents.sliders[0];
		_redPoint = _mineUiComponents.objs[0];
		_plunderLayout = uiComponents.objs[2];
		_plunderItem = uiComponents.objs[3];
		// PlunderItem is added once to the template, so every clone made in UpdateCanRobMember
		// already carries it.
		_plunderItem.AddComponent<PlunderItem>();
		_plunderItem.SetActive(value: false);
		// Moving the template under the view keeps it out of _plunderLayout, whose children
		// UpdateCanRobMember destroys on each refresh.
		_plunderItem.transform.SetParent(base.transform);
	}

	public override void RefreshData(object data)
	{
		base.RefreshData(data);
		// The incoming data is cast with as, so any other type stores null as the dashboard.
		// Refresh and the update methods read the dashboard without a null check.
		_viewModel.dashboard = (data as ActorSegPvpDashboard);
		// The guide event is deferred by one frame so that it fires after this frame's data and
		// layout work. It dispatches the fixed argument 17 on GuideWeakManager.eventGo.
		SuperTween.Instance.NextFrameCall(delegate
		{
			SuperFunction.Instance.DispatchEvent(GuideWeakManager.eventGo, "guideWeakEventName", 17);
		});
	}

	public override void OnEnter()
	{
		base.OnEnter();
	}

	public override void OnExitComplete()
	{
		base.OnExitComplete();
		// Stops the expiry countdown so it does not keep ticking against this view's widgets after
		// the exit.
		TickUtil.StopPerSecondTick(RefreshLaseTime);
	}

	/// <summary>
	/// Full redraw from the current dashboard, run through the view model's ChangeHandler.
	/// UpdateChest may pop views and show the chest. UpdateRedPoint runs last, so the red point
	/// ends up reflecting CheckDefenseFailed even if UpdateChest hid it.
	/// </summary>
	private void Refresh()
	{
		APIGame.eventManager.Dispatcher(EventNotifyType.HEADER_TEXT_CHANGED, _viewModel.dashboard.actorState.mine.name);
		UpdateWelcome();
		UpdateMyMine();
		UpdateDefenseTeam();
		UpdateCanRobMember();
		UpdateChest();
		// The door tip is rebuilt on every refresh so it captures the current dashboard. Any
		// MineTipsView still open is hidden so a tip made from older data does not stay on screen.
		UIEventTrigger.Get(_door).onTips = delegate
		{
			TipsManager.TipsData data = new TipsManager.TipsData
			{
				trigger = _door.gameObject,
				data = _viewModel.dashboard,
				direction = TipsDirection.VERTICAL
			};
			APIGame.tipsManager.ShowTips<MineTipsView>(data);
		};
		MineTipsView view = APIGame.viewManager.GetView<MineTipsView>();
		if (view != null && view.gameObject.activeSelf)
		{
			APIGame.viewManager.HideView<MineTipsView>();
		}
		UpdateRedPoint();
	}

	/// <summary>
	/// Shows the mine introduction popup at most once per mine level for each actor. The level it
	/// was shown for is stored in PlayerPrefs under a key that ends with the actor id.
	/// </summary>
	private void UpdateWelcome()
	{
		bool flag = false;
		// An open OpenChestView counts as busy, in the same way a pending chest or a running
		// combat does.
		OpenChestView view = APIGame.viewManager.GetView<OpenChestView>();
		if (view != null && view.gameObject.activeSelf)
		{
			flag = true;
		}
		string text = PlayerPrefs.GetString("prefs_key_first_join_in_mine" + GameData.actor.id);
		// Returns early when the stored value parsed by Utils.CheckInt equals the current level.
		// For example, a stored "3" at level 3 skips the popup, and after promotion to level 4 it
		// shows again.
		if (!string.IsNullOrEmpty(text) && Utils.CheckInt(text) == _viewModel.dashboard.actorState.level)
		{
			return;
		}
		// The level is saved only when the popup is actually shown. When a chest, the chest view
		// or a combat blocks it, nothing is stored and the next refresh tries again.
		if (_viewModel.dashboard.chest == null && !flag && !_startCombat)
		{
			PlayerPrefs.SetString("prefs_key_first_join_in_mine" + GameData.actor.id, _viewModel.dashboard.actorState.level.ToString());
			PlayerPrefs.Save();
			string arg = TimeUtil.FormatCountdown(_viewModel.dashboard.actorState.expireLeftTime);
			APIGame.moduleManager.DispaterEventToModule("ArenaModule", "MineArena_Chest_show", APIGame.LOC_TEXT("MINE_ARENA_035", arg, StringUtils.FormatNumberThousands(_viewModel.dashboard.downgradeLimit), StringUtils.FormatNumberThousands(_viewModel.dashboard.upgradeLimit)));
		}
	}

	private void UpdateRedPoint()
	{
		_redPoint.SetActive(APIGame.viewModelManager.mineArenaViewModel.CheckDefenseFailed());
	}

	private void OnMineChestReceive()
	{
		UpdateWelcome();
	}

	public override void AddListener()
	{
		base.AddListener();
		UIEventTrigger.Get(_refreshButton).onClick = OnRefreshButtonClick;
		UIEventTrigger.Get(_infoButton).onClick = OnInfoButtonClick;
		UIEventTrigger.Get(_historyButton).onClick = OnHisToryButtonClick;
		UIEventTrigger.Get(_lookMineListButton).onClick = OnLookMineListButtonClick;
		UIEventTrigger.Get(_changeButton).onClick = OnChangeButtonClick;
		UIEventTrigger.Get(_addButton).onClick = OnAddChallengeButtonClick;
		// Each view model callback is added with Delegate.Combine here and taken off with
		// Delegate.Remove in RemoveListener. Method-group delegates compare equal, so the removal
		// matches the handler added here.
		_viewModel.OnMercenaryLevelUpChanged = (Action)Delegate.Combine(_viewModel.OnMercenaryLevelUpChanged, new Action(OnMercenaryLevelUpChanged));
		_viewModel.FormationClickSave = (Action)Delegate.Combine(_viewModel.FormationClickSave, new Action(UpdateDefenseTeam));
		_viewModel.OnMineCombatReportClose = (Action)Delegate.Combine(_viewModel.OnMineCombatReportClose, new Action(OnMineCombatReportClose));
		_viewModel.OnMineChestReceive = (Action)Delegate.Combine(_viewModel.OnMineChestReceive, new Action(OnMineChestReceive));
		_viewModel.OnMembershipChange = (Action)Delegate.Combine(_viewModel.OnMembershipChange, new Action(OnMembershipChange));
		APIGame.eventManager.Register(EventNotifyType.COMBAT_FORM_FINISH, OnCombatFormFinish);
	}

	public override void RemoveListener()
	{
		base.RemoveListener();
		UIEventTrigger.Get(_refreshButton).onClick = null;
		UIEventTrigger.Get(_addButton).onClick = null;
		_viewModel.OnMercenaryLevelUpChanged = (Action)Delegate.Remove(_viewModel.OnMercenaryLevelUpChanged, new Action(OnMercenaryLevelUpChanged));
		_viewModel.FormationClickSave = (Action)Delegate.Remove(_viewModel.FormationClickSave, new Action(UpdateDefenseTeam));
		_viewModel.OnMineCombatReportClose = (Action)Delegate.Remove(_viewModel.OnMineCombatReportClose, new Action(OnMineCombatReportClose));
		_viewModel.OnMineChestReceive = (Action)Delegate.Remove(_viewModel.OnMineChestReceive, new Action(OnMineChestReceive));
		_viewModel.OnMembershipChange = (Action)Delegate.Remove(_viewModel.OnMembershipChange, new Action(OnMembershipChange));
		APIGame.eventManager.UnRegister(EventNotifyType.COMBAT_FORM_FINISH, OnCombatFormFinish);
	}

	/// <summary>
	/// Runs after the membership changes. It ungreys the add button and reloads the dashboard, and
	/// UpdateCanRobMember then hides the button if the membership is held.
	/// </summary>
	private void OnMembershipChange()
	{
		UIUtils.SetButtonGray(_addButton, false);
		_viewModel.RefreshDashBoard();
	}

	/// <summary>
	/// Handles the result of the formation module for both purposes it is opened for. An attack
	/// formation starts a server combat against _plunderOpponentStateVo, and a defense formation is
	/// saved. The event is ignored while this view is inactive.
	/// </summary>
	protected void OnCombatFormFinish(object data)
	{
		if (base.gameObject.activeSelf)
		{
			FormationVO formationVo = data as FormationVO;
			if (formationVo.formationType == FormationVO.FormType.Attack)
			{
				CombatForm combatForm = CombatForm.TransformFromFormationVO(formationVo.attackForm);
				HUDView.Show();
				// The cost is sent as "0" when actorState has no challengeCost, and otherwise as
				// CostAmount in text form.
				string costAmount = (_viewModel.dashboard.actorState.challengeCost != null) ? _viewModel.dashboard.actorState.CostAmount.ToString() : "0";
				GameService.StartMineCombat(_plunderOpponentStateVo.actor.id, JSON.Encode(combatForm), costAmount, delegate(ServiceResponse response)
				{
					// Set on any response, before the response is checked. A result code other
					// than 1 sets it back to false.
					_startCombat = true;
					HUDView.Remove();
					if (GameUtil.CheckResponse(response))
					{
						_mineCombatResult = (response.message as Result<ActorSegPvpFigntResultVO>);
						ActorSegPvpFigntResultVO result = _mineCombatResult.result;
						// Only result code 1 starts the combat. Any other code shows the error
						// alert and reports the code to analytics.
						if (result.code == 1)
						{
							APIGame.ddnaManager.SendGameFlow("GAMEFLOW_MINECOMBAT_START", "<NULL>", string.Empty, string.Empty);
							_viewModel.StartMineArenaCombat(_viewModel.dashboard.actorState, _plunderOpponentStateVo, formationVo, result.game);
							List<Acquisition> acquisitions = _mineCombatResult.changes.acquisitions;
							if (!Utils.IsEmpty(acquisitions))
							{
								// Picks the acquisition with targetType 4 and targetId 91 for the
								// money-acquired event. Find returns null when none matches.
								Acquisition acqu = acquisitions.Find((Acquisition entry) => entry.targetType == 4 && entry.targetId == 91);
								GameUtil.SendMoneyAcquiredEvent(acqu, "acquire_from_mine", null);
							}
						}
						else
						{
							_startCombat = false;
							Log.Debug("起战斗服务器报错");
							OnStartComabtError();
							APIGame.ddnaManager.SendUserAction("mine", "challengeerror", result.code.ToString());
						}
					}
					else
					{
						OnStartComabtError();
					}
				});
			}
			else if (formationVo.formationType == FormationVO.FormType.Defense)
			{
				_viewModel.SaveCombatForm(formationVo.defenseForm);
				APIGame.ddnaManager.SendUserAction("mine", "format", _viewModel.dashboard.actorState.level.ToString());
			}
		}
	}

	/// <summary>
	/// An alert whose confirm action returns the view stack to this view and reloads the dashboard,
	/// so the screen no longer reflects the failed challenge.
	/// </summary>
	private void OnStartComabtError()
	{
		TipContent data = TipContent.CreateAlertTip(APIGame.LOC_TEXT("MINE_ARENA_047"), APIGame.LOC_TEXT("BUTTON_011"));
		SmallWindowView.Show(data, delegate
		{
			APIGame.viewManager.PopViewUntil<MineArenaView>();
			_viewModel.RefreshDashBoard();
		});
	}

	/// <summary>
	/// Called when the combat report closes. A win, found by matching the game's winnerId to the
	/// local actor id, shows the chest module with the stored combat result. A loss or a result
	/// with no game reloads the dashboard. Either way the stored result is cleared.
	/// </summary>
	private void OnMineCombatReportClose()
	{
		_startCombat = false;
		if (_mineCombatResult == null)
		{
			return;
		}
		if (_mineCombatResult.result.game != null && long.Parse(_mineCombatResult.result.game.winnerId) == GameData.actor.id)
		{
			APIGame.moduleManager.DispaterEventToModule("ArenaModule", "MineArena_Chest_show", _mineCombatResult);
			APIGame.ddnaManager.SendUserAction("mine", "challengesuccess", _mineCombatResult.result.dashboard.actorState.level.ToString());
		}
		else
		{
			_viewModel.RefreshDashBoard();
			APIGame.ddnaManager.SendUserAction("mine", "challengefail", _mineCombatResult.result.dashboard.actorState.level.ToString());
		}
		_mineCombatResult = null;
	}

	private void OnRefreshButtonClick(GameObject obj)
	{
		_viewModel.RefreshDashBoard();
	}

	private void OnInfoButtonClick(GameObject obj)
	{
		List<RankingAwardVO> award = _viewModel.GetAward();
		// The tuple packs the award list, the localized mine rules, an empty string, a localized
		// title and 0 for the ArenaModule rule popup.
		Tuple<List<RankingAwardVO>, string, string, string, int> data = new Tuple<List<RankingAwardVO>, string, string, string, int>(award, APIGame.LOC_TEXT_N("RULES_MINE"), string.Empty, APIGame.LOC_TEXT("MINE_ARENA_036"), 0);
		APIGame.moduleManager.DispaterEventToModule("ArenaModule", "MineArena_rule_show", data);
	}

	private void OnHisToryButtonClick(GameObject obj)
	{
		// Opening the history counts as seeing it, so the red point is hidden before the view
		// model loads the list.
		_redPoint.SetActive(value: false);
		HUDView.Show();
		_viewModel.OpenMineHisTory(true);
		APIGame.ddnaManager.SendUserAction("mine", "replayList", _viewModel.dashboard.actorState.level.ToString());
	}

	private void OnLookMineListButtonClick(GameObject obj)
	{
		HUDView.Show();
		// The loading overlay is removed as soon as any response arrives. The floor list opens
		// only when CheckResponse accepts the response.
		GameService.MineFloorList(delegate(ServiceResponse response)
		{
			HUDView.Remove();
			if (GameUtil.CheckResponse(response))
			{
				Result<ActorSegPvpFloorListResultVO> result = response.message as Result<ActorSegPvpFloorListResultVO>;
				ActorSegPvpFloorListResultVO data = result.result;
				APIGame.moduleManager.DispaterEventToModule("ArenaModule", "MineArena_FloorList_show", data);
			}
		});
	}

	private void OnChangeButtonClick(GameObject obj)
	{
		FormationVO data = _viewModel.GetSelfDefenseFormation();
		APIGame.moduleManager.DispaterEventToModule("FormationModule", "FormationModule_show", data);
	}

	private void OnAddChallengeButtonClick(GameObject obj)
	{
		APIGame.viewManager.ShowView<SubscriptionView>(MembershipParams.SEGPVP_FREE_CHANCE);
	}

	/// <summary>
	/// Handler for the MEMBERSHIP_DURING_PAYMENT event. The int argument is not used, and the bool
	/// greys the button (true) or ungreys it (false).
	/// </summary>
	private void MembershipPurchaseCancel(int _index, bool disable)
	{
		UIUtils.SetButtonGray(_addButton, disable);
	}

	/// <summary>
	/// Draws the player's mine: its sprites, countdown, floor, resource and rate, free challenges,
	/// and a progress slider scaled between the downgrade and upgrade limits.
	/// </summary>
	private void UpdateMyMine()
	{
		ActorSegPvpStateVO actorSegPvpStateVO = _viewModel.dashboard.actorState;
		UIUtils.SetSprite(_mineTop, actorSegPvpStateVO.mine.resource.image);
		UIUtils.SetSprite(_kuangShiImage, actorSegPvpStateVO.mine.resource.icon);
		expireLeftTime = _viewModel.dashboard.actorState.expireLeftTime;
		if (expireLeftTime <= 0)
		{
			_timeRemainingText.text = string.Empty;
		}
		else
		{
			_timeRemainingText.text = APIGame.LOC_TEXT("MINE_ARENA_012", TimeUtil.FormatCountdown(expireLeftTime));
		}
		// The countdown is stopped before it is started, so repeated refreshes never register
		// RefreshLaseTime twice. It runs only while no chest is pending and time remains.
		if (_viewModel.dashboard.chest == null && expireLeftTime > 0)
		{
			TickUtil.StopPerSecondTick(RefreshLaseTime);
			TickUtil.TickPerSecond(RefreshLaseTime);
		}
		else
		{
			TickUtil.StopPerSecondTick(RefreshLaseTime);
		}
		_layerNumText.text = actorSegPvpStateVO.floor.ToString();
		_kuangNumText.text = StringUtils.FormatNumberThousands(actorSegPvpStateVO.resource);
		_preMinKuangText.text = APIGame.LOC_TEXT("MINE_ARENA_003", actorSegPvpStateVO.resourceSpeed);
		_challengeCountText.text = actorSegPvpStateVO.freeChallengeRemains.ToString();
		_levelDownLight.gameObject.SetActive(value: false);
		// Below the downgrade limit the fill turns red and the warning light shows. At or above an
		// upgrade limit other than -1 it turns green, and otherwise it is blue.
		if (actorSegPvpStateVO.resource < _viewModel.dashboard.downgradeLimit)
		{
			UIUtils.SetSprite(_fillImage, "mine_slider_red");
			_levelDownLight.gameObject.SetActive(value: true);
		}
		else if (actorSegPvpStateVO.resource >= _viewModel.dashboard.upgradeLimit && _viewModel.dashboard.upgradeLimit != -1)
		{
			UIUtils.SetSprite(_fillImage, "mine_slider_greed");
		}
		else
		{
			UIUtils.SetSprite(_fillImage, "mine_slider_bule");
		}
		// The slider's full scale is the upgrade limit. When that limit is -1 or 0, twice the
		// downgrade limit is used instead, and 1 replaces a zero scale to avoid dividing by zero.
		// For example, with limits of 400 and 1000 the marker sits at 400/1000*340 = 136 and a
		// resource of 500 fills the slider to 0.5. With an upgrade limit of -1 the scale is 800
		// and the marker sits at 170.
		float num = _viewModel.dashboard.upgradeLimit;
		if (_viewModel.dashboard.upgradeLimit == -1 || _viewModel.dashboard.upgradeLimit == 0)
		{
			num = _viewModel.dashboard.downgradeLimit * 2;
		}
		num = ((num == 0f) ? 1 : num);
		float y = (float)_viewModel.dashboard.downgradeLimit / num * 340f;
		// A zero-length tween places the marker immediately.
		_levelDownImage.rectTransform.DOAnchorPosY(y, 0f);
		_slider.value = (float)_viewModel.dashboard.actorState.resource / num;
	}

	private void OnMercenaryLevelUpChanged()
	{
		_viewModel.RefreshDefenseFormation();
	}

	/// <summary>
	/// Hides the first child of every slot, then shows one card per defense hero, up to five. An
	/// existing card is reused and the template is cloned only into empty slots, so slots past the
	/// formation's count stay hidden.
	/// </summary>
	private void UpdateDefenseTeam()
	{
		foreach (GameObject heroSlot in _heroSlots)
		{
			int childCount = heroSlot.transform.childCount;
			if (childCount > 0)
			{
				heroSlot.transform.GetChild(0).gameObject.SetActive(value: false);
			}
		}
		List<HeroCardVO> formationData = _viewModel.GetFormationData();
		for (int i = 0; i < formationData.Count && i < 5; i++)
		{
			GameObject obj = _heroSlots[i];
			int childCount2 = obj.transform.childCount;
			GameObject gameObject = (childCount2 > 0) ? obj.transform.GetChild(0).gameObject : UnityEngine.Object.Instantiate(_defenseHeroGroup, obj.transform, worldPositionStays: false);
			gameObject.SetActive(value: true);
			FormationCard formationCard = gameObject.GetComponent<FormationCard>();
			if (formationCard == null)
			{
				formationCard = gameObject.AddComponent<FormationCard>();
			}
			formationCard.Initialize();
			// Tapping a card opens the hero detail. The next-level information also opens, but
			// only when the mercenary's level data has a next level.
			formationCard.OnClick = delegate(HeroCardVO cardVo)
			{
				APIGame.moduleManager.DispaterEventToModule("HeroesModule", "HeroDetailModule_show", cardVo.id, true);
				MercenaryLevel mercenaryLevel = DataHelper.GetMercenaryLevel(cardVo.id, cardVo.level);
				if (mercenaryLevel.GetNext() != null)
				{
					APIGame.moduleManager.DispaterEventToModule("HeroesModule", "HeroNextLevelInformationModule_show", cardVo.id);
				}
			};
			formationCard.UpdatePrafab(formationData[i]);
			formationCard.FlipHeaderImage();
		}
	}

	/// <summary>
	/// Rebuilds the opponent list from scratch on every refresh. The add-challenge button shows
	/// only when the free-chance membership is not held.
	/// </summary>
	private void UpdateCanRobMember()
	{
		if (GameUtil.CheckMemberShip(MembershipParams.SEGPVP_FREE_CHANCE))
		{
			_addButton.gameObject.SetActive(value: false);
		}
		else
		{
			_addButton.gameObject.SetActive(value: true);
		}
		TransFormUtil.DestroyChildren(_plunderLayout.transform);
		List<ActorSegPvpStateVO> opponents = _viewModel.dashboard.opponents;
		_baseMine.gameObject.SetActive(value: false);
		// With no opponents, the base mine image shows in place of the list.
		if (opponents == null || opponents.Count == 0)
		{
			_baseMine.gameObject.SetActive(value: true);
			Log.Debug("可攻击对象为空");
			return;
		}
		_plunderLayout.gameObject.SetActive(value: true);
		// Sorts the dashboard's opponent list in place by floor, ascending.
		opponents.Sort((ActorSegPvpStateVO x, ActorSegPvpStateVO y) => x.floor.CompareTo(y.floor));
		foreach (ActorSegPvpStateVO item in opponents)
		{
			GameObject gameObject = UnityEngine.Object.Instantiate(_plunderItem, _plunderLayout.transform);
			gameObject.SetActive(value: true);
			PlunderItem component = gameObject.GetComponent<PlunderItem>();
			component.Init(gameObject.gameObject);
			// Each item receives this view, which is how a chosen opponent comes back through
			// PlunderOpponent.
			component.UpdateComponent(_viewModel.dashboard.actorState, item, this);
		}
	}

	/// <summary>
	/// A pending chest returns the view stack to this view, shows the chest module with the whole
	/// dashboard, and hides the red point.
	/// </summary>
	private void UpdateChest()
	{
		if (_viewModel.dashboard.chest != null)
		{
			APIGame.viewManager.PopViewUntil<MineArenaView>();
			APIGame.moduleManager.DispaterEventToModule("ArenaModule", "MineArena_Chest_show", _viewModel.dashboard);
			_redPoint.SetActive(value: false);
		}
	}

	/// <summary>
	/// Entry point for challenging an opponent. When free challenges remain it goes straight to
	/// StartMineGame. When none remain, a paid confirmation is shown, and the price is checked
	/// against the balance of the cost currency.
	/// </summary>
	public void PlunderOpponent(ActorSegPvpStateVO opponentstateVo)
	{
		if (_viewModel.dashboard.actorState.freeChallengeRemains == 0)
		{
			string cancelText = APIGame.LOC_TEXT_N("BUTTON_007");
			string okText = APIGame.LOC_TEXT_N("BUTTON_011");
			string message = APIGame.LOC_TEXT("MINE_ARENA_037", _viewModel.dashboard.actorState.CostAmount, _viewModel.dashboard.actorState.CostCurrency.name);
			TipContent data = TipContent.CreateTodoTip(message, okText, cancelText).SetTextStyle(UITextStyleType.BODY_SIZE_2_BLUE_WHITE_CENTER);
			SmallWindowView.Show(data, delegate(AlertDialog type)
			{
				if (type == AlertDialog.OK)
				{
					// Only currency ids 91 and 92 are handled. Each is checked through a different
					// balance check, and confirming any other id does nothing.
					if (_viewModel.dashboard.actorState.CostCurrency.id == 91)
					{
						if (GameData.actor.CheckGold(_viewModel.dashboard.actorState.CostAmount))
						{
							StartMineGame(opponentstateVo);
							APIGame.ddnaManager.SendUserAction("mine", "paytochallenge", _viewModel.dashboard.actorState.CostAmount.ToString());
						}
						else
						{
							UIUtils.ShowGoldNotEnoughTipWindow();
						}
					}
					else if (_viewModel.dashboard.actorState.CostCurrency.id == 92)
					{
						if (GameData.actor.CheckCrystal(_viewModel.dashboard.actorState.CostAmount))
						{
							StartMineGame(opponentstateVo);
							APIGame.ddnaManager.SendUserAction("mine", "paytochallenge", _viewModel.dashboard.actorState.CostAmount.ToString());
							APIGame.ddnaManager.SendUserAction("money", "minechallenge", _viewModel.dashboard.actorState.CostAmount.ToString(), GameData.actor.level.ToString());
							FBAnalytics.LogSpentCreditsEvent(2, "0", "minechallenge", _viewModel.dashboard.actorState.CostAmount);
						}
						else
						{
							UIUtils.ShowCrystalNotEnoughTipWindow(_viewModel.dashboard.actorState.CostAmount);
						}
					}
				}
			});
		}
		else
		{
			StartMineGame(opponentstateVo);
		}
	}

	/// <summary>
	/// Stores the opponent before opening the attack formation, because OnCombatFormFinish uses it
	/// when the formation is confirmed. An opponent with no team is logged and nothing opens.
	/// </summary>
	private void StartMineGame(ActorSegPvpStateVO opponentstateVo)
	{
		_plunderOpponentStateVo = opponentstateVo;
		if (_plunderOpponentStateVo.team == null)
		{
			Log.Debug("对手防守信息为空");
			return;
		}
		FormationVO data = _viewModel.GetOpponentDefenseFormation(_plunderOpponentStateVo);
		APIGame.moduleManager.DispaterEventToModule("FormationModule", "FormationModule_show", data);
	}

	/// <summary>
	/// One countdown step. At zero it clamps the time, stops the tick, and starts TimeOutRefresh to
	/// fetch the new dashboard. The text and the resource are still updated on that last step.
	/// </summary>
	private void RefreshLaseTime()
	{
		expireLeftTime -= 1000;
		_viewModel.dashboard.actorState.expireLeftTime = expireLeftTime;
		if (expireLeftTime <= 0)
		{
			expireLeftTime = 0L;
			_viewModel.dashboard.actorState.expireLeftTime = 0L;
			StartCoroutine(TimeOutRefresh());
			TickUtil.StopPerSecondTick(RefreshLaseTime);
		}
		RefreshLastTimeText(expireLeftTime);
		RefreshResource();
	}

	/// <summary>
	/// Adds one tick's share of resource, shows a floating "+n" for it, and redraws the slider and
	/// fill with the same scale and thresholds as UpdateMyMine. The cast comes before the division,
	/// so a speed of 90 gives 90/60 = 1 per tick and any speed below 60 adds 0.
	/// </summary>
	private void RefreshResource()
	{
		ActorSegPvpStateVO actorSegPvpStateVO = _viewModel.dashboard.actorState;
		actorSegPvpStateVO.resource += (int)actorSegPvpStateVO.resourceSpeed / 60;
		_kuangNumText.text = StringUtils.FormatNumberThousands(actorSegPvpStateVO.resource);
		JumpAddTest(APIGame.LOC_TEXT("MINE_ARENA_017", (int)actorSegPvpStateVO.resourceSpeed / 60));
		int num = _viewModel.dashboard.upgradeLimit;
		if (_viewModel.dashboard.upgradeLimit == -1 || _viewModel.dashboard.upgradeLimit == 0)
		{
			num = _viewModel.dashboard.downgradeLimit * 2;
		}
		num = ((num == 0) ? 1 : num);
		_slider.value = (float)_viewModel.dashboard.actorState.resource / (float)num;
		if (actorSegPvpStateVO.resource < _viewModel.dashboard.downgradeLimit)
		{
			UIUtils.SetSprite(_fillImage, "mine_slider_red");
			_levelDownLight.gameObject.SetActive(value: true);
		}
		else if (actorSegPvpStateVO.resource >= _viewModel.dashboard.upgradeLimit && _viewModel.dashboard.upgradeLimit != -1)
		{
			UIUtils.SetSprite(_fillImage, "mine_slider_greed");
		}
		else
		{
			UIUtils.SetSprite(_fillImage, "mine_slider_bule");
		}
		// Reaching the upgrade limit before the time is up stops the countdown early and asks the
		// server for the new state.
		if (_viewModel.dashboard.actorState.resource >= _viewModel.dashboard.upgradeLimit && _viewModel.dashboard.upgradeLimit != -1 && expireLeftTime != 0)
		{
			StartCoroutine(TimeOutRefresh());
			TickUtil.StopPerSecondTick(RefreshLaseTime);
		}
	}

	/// <summary>
	/// Reloads the dashboard after 3 seconds. After 5 more seconds it reloads again if a dashboard
	/// exists but no chest has appeared yet, which covers a server that has not settled the mine on
	/// the first reload.
	/// </summary>
	private IEnumerator TimeOutRefresh()
	{
		yield return new WaitForSeconds(3f);
		_viewModel.RefreshDashBoard();
		yield return new WaitForSeconds(5f);
		if (_viewModel.dashboard != null && _viewModel.dashboard.chest == null)
		{
			_viewModel.RefreshDashBoard();
		}
	}

	private void RefreshLastTimeText(long countDown)
	{
		_timeRemainingText.text = APIGame.LOC_TEXT("MINE_ARENA_012", TimeUtil.FormatCountdown(countDown));
	}

	/// <summary>
	/// Builds a throwaway text above the resource counter. It rises 40 units in 1 second, fades
	/// over 0.5 seconds, and is destroyed after 2 seconds, once both tweens have finished.
	/// </summary>
	private void JumpAddTest(string text)
	{
		GameObject gameObject = new GameObject();
		UIText uIText = gameObject.AddComponent<UIText>();
		uIText.text = text;
		uIText.SetStyle(UITextStyleType.NUMBER_SIZE_4);
		uIText.alignment = TextAnchor.MiddleCenter;
		RectTransform rectTransform = gameObject.transform as RectTransform;
		rectTransform.SetParent(_kuangNumText.transform.parent);
		rectTransform.anchoredPosition = new Vector2(0f, 0f);
		rectTransform.localScale = Vector3.one;
		Sequence s = DOTween.Sequence();
		s.Append(rectTransform.DOAnchorPosY(40f, 1f).SetEase(Ease.OutQuad));
		s.Append(uIText.DOFade(0f, 0.5f));
		UnityEngine.Object.Destroy(gameObject, 2f);
	}
}
