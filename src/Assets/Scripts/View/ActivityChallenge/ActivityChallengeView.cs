/*
 * Shows a full-screen challenge window: a scrolling list of the actor's PvP events with the newest
 * season first, and a bottom panel whose content depends on the player's tournament state. Init
 * hooks the view model's change handler to Refresh and reads its components from indexed
 * uiComponents slots. OnEnter and each view-model change run Refresh, which rebuilds the sorted
 * event list, resets the table and picks one of three bottom states. The _twitchTournamentStateVO
 * field is written by Refresh, by the code-entry response and by the join event, and read by
 * SetBottomUI and the per-second countdown. AddListener and RemoveListener attach and detach the
 * same button handlers and join listener.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class ActivityChallengeView : FullScreenWindowView, ITableViewDataSource
{
	public const string UI_RES_NAME = "ActivityChallengePanel";
	private UIButton _topInfoButton;
	private UIButton _historyButton;
	private UIButton _TopRankButton;
	private UIText _titleText;
	private UIText _rankButtonText;
	private ScrollRect _scrollRect;
	private TableView _tableView;
	private GameObject _activityChallengeItem;
	private ActivityChallengeCell _tableViewCell;
	private ActivityChallengeViewModel _viewModel;
	private List<ActorPvpEventVO> _actorPvpEvents;
	private int _rowNum;
	private int _joinTwitchListenerId;
	private UIButton _infoBtn1;
	private UIButton _infoBtn2;
	private UIButton _enterBtn;
	private UIButton _tournamentBtn;
	private UIButton _rankingsBtn;

	private UIText _descText;
	private UIText _searchBtnText;
	private UIText _tournamentBtnText;
	private UIText _brTitleText;
	private UIText _rankText;
	private UIText _ranknumberText;
	private UIText _scoreText;
	private UIText _scoreNumberText;
	private UIText _rankingsBtnText;
	private UIText _timeText;

	private UIText _bottomTitleText;
	private Text _inputDescText;
	private InputField _inputCodeField;

	private GameObject _accessCodeObj;
	private GameObject _turnamentListObj;
	private GameObject _enteredObj;

	private TwitchTournamentStateVO _twitchTournamentStateVO;
	private List<TwitchTournamentVO> _tournaments;

	/// <summary>
	/// Each value maps to exactly one of the three bottom child objects that SetBottomUI toggles.
	/// </summary>
	private enum BottomState
	{
		UnInputActiveCode = 0,//未输入激活码
		UnEnterActive = 1,//未参加活动
		EnterActiveing = 2 //已加入活动
	}

	public ActivityChallengeView()
	{
	}

	//=================override======================
	public override void Init()
	{
		base.Init();
		viewParams.viewType = ViewType.MODAL_WINDOW_FULL;
		_viewModel = APIGame.viewModelManager.activityChallengeViewModel;
		_viewModel.ChangeHandler += Refresh;
		InitComponent();
		// The header text is pushed only when this view becomes the top of the view stack, so
		// other windows on top keep their own header.
		APIGame.eventManager.Register(EventNotifyType.VIEW_STACK_CHANGED, delegate(object stackTopView)
		{
			if (stackTopView as BaseView == this)
			{
				APIGame.eventManager.Dispatcher(EventNotifyType.HEADER_TEXT_CHANGED, APIGame.LOC_TEXT("ACTIVITY_VIEW_015"));
			}
		});
	}

	/// <summary>
	/// Components are read by index, so the prefab's order of buttons, texts, scroll rects and
	/// objects must match these indices.
	/// </summary>
	private void InitComponent()
	{
		_topInfoButton = uiComponents.buttons[0] as UIButton;
		_historyButton = uiComponents.buttons[1] as UIButton;
		_TopRankButton = uiComponents.buttons[2] as UIButton;
		_titleText = uiComponents.texts[0] as UIText;
		_rankButtonText = uiComponents.texts[1] as UIText;
		_rankButtonText.text = APIGame.LOC_TEXT("RANK_LIST_020");

		_scrollRect = uiComponents.scrollRects[0];
		_tableView = _scrollRect.gameObject.AddComponent<TableView>();

		_activityChallengeItem = uiComponents.objs[0];
		// The template cell is hidden and reparented to the window itself, so it never shows in
		// the scroll content; GetCellForRowInTableView clones it into the content on demand.
		_tableViewCell = _activityChallengeItem.AddComponent<ActivityChallengeCell>();
		_activityChallengeItem.SetActive(false);
		_activityChallengeItem.transform.SetParent(transform);


		InitBottomCom();
	}

	private void InitBottomCom()
	{
		// The bottom panel under objs[1] has its own UIComponents, whose objs[0], objs[1] and
		// objs[2] are the access-code, tournament-list and entered panels.
		UIComponents bottomUiComponents = uiComponents.objs[1].GetComponent<UIComponents>();
		_accessCodeObj = bottomUiComponents.objs[0];
		_turnamentListObj = bottomUiComponents.objs[1];
		_enteredObj = bottomUiComponents.objs[2];

		//AccessCodeObj
		_descText = bottomUiComponents.texts[0] as UIText;
		UIUtils.SetFixFontSize(_descText);
		_descText.text = APIGame.LOC_TEXT_N("ACTIVITY_VIEW_026");
		_inputDescText = bottomUiComponents.texts[1] as Text;
		_inputDescText.text = APIGame.LOC_TEXT("ARENA_TEXT_32");
		_searchBtnText = bottomUiComponents.texts[2] as UIText;
		_searchBtnText.text = APIGame.LOC_TEXT("COMMON_JOIN");
		_tournamentBtnText = bottomUiComponents.texts[3] as UIText;
		_tournamentBtnText.text = APIGame.LOC_TEXT("BUTTON_045");

		//EnteredObj
		_brTitleText = bottomUiComponents.texts[4] as UIText;
		_rankText = bottomUiComponents.texts[5] as UIText;
		_rankText.text = APIGame.LOC_TEXT("LADDER_TEXT_14");
		_ranknumberText = bottomUiComponents.texts[6] as UIText;
		_scoreText = bottomUiComponents.texts[7] as UIText;
		_scoreText.text = APIGame.LOC_TEXT("LADDER_TEXT_03");
		_scoreNumberText = bottomUiComponents.texts[8] as UIText;
		_rankingsBtnText = bottomUiComponents.texts[9] as UIText;
		_rankingsBtnText.text = APIGame.LOC_TEXT("BUTTON_046");
		_timeText = bottomUiComponents.texts[10] as UIText;
		_bottomTitleText = bottomUiComponents.texts[11] as UIText;
		_bottomTitleText.text = APIGame.LOC_TEXT("ACTIVITY_VIEW_025");

		_inputCodeField = bottomUiComponents.inputs[0];
		_infoBtn1 = bottomUiComponents.buttons[0] as UIButton;
		// Button indices do not follow declaration order: slot 3 is the second info button and
		// slot 4 is the rankings button.
		_infoBtn2 = bottomUiComponents.buttons[3] as UIButton;
		_enterBtn = bottomUiComponents.buttons[1] as UIButton;
		_tournamentBtn = bottomUiComponents.buttons[2] as UIButton;
		_rankingsBtn = bottomUiComponents.buttons[4] as UIButton;
	}

	private void SetBottomUI(BottomState emBstate)
	{
		// All three panels are turned off first, so exactly one is visible after the switch.
		_accessCodeObj.SetActive(false);
		_turnamentListObj.SetActive(false);
		_enteredObj.SetActive(false);
		switch (emBstate)
		{
			case BottomState.UnInputActiveCode:
				_accessCodeObj.SetActive(true);
				break;
			case BottomState.UnEnterActive:
				_turnamentListObj.SetActive(true);
				break;
			case BottomState.EnterActiveing:
				_enteredObj.SetActive(true);

				// This state reads _twitchTournamentStateVO.tournament, so callers pick it only
				// after checking that tournament is not null.
				_brTitleText.text = _twitchTournamentStateVO.tournament.title;

				// A zero rank or score is shown as "--" rather than 0; for example, rank 0
				// displays "--" while rank 7 displays "7".
				if (_twitchTournamentStateVO.rank == 0)
				{
					_ranknumberText.text = "--";
				}
				else
				{
					_ranknumberText.text = _twitchTournamentStateVO.rank.ToString();
				}

				if (_twitchTournamentStateVO.score == 0)
				{
					_scoreNumberText.text = "--";
				}
				else
				{
					_scoreNumberText.text = _twitchTournamentStateVO.score.ToString();
				}

				// Remaining time is the tournament end minus server time in milliseconds; for an
				// end 90,000 ms away, the formatter receives 90000.
				var remainingTimes = _twitchTournamentStateVO.tournament.endTime - TimeUtil.ServerMilliseconds;
				_timeText.text = APIGame.LOC_TEXT("MINE_ARENA_012", TimeUtil.FormatDdHhmmss(remainingTimes));

				// Starts a per-second tick that keeps the countdown text current until time runs
				// out or OnExitComplete stops it.
				TickUtil.TickPerSecond(RefreshCountDownTime);
				break;
		}
	}

	private void RefreshCountDownTime()
	{
		var remainingTimes = _twitchTournamentStateVO.tournament.endTime - TimeUtil.ServerMilliseconds;
		// When the end is reached, the value is clamped to 0, the tick stops and the panel falls
		// back to the tournament list, and the text then shows a zero countdown.
		if (remainingTimes <= 0)
		{
			remainingTimes = 0;
			TickUtil.StopPerSecondTick(RefreshCountDownTime);
			SetBottomUI(BottomState.UnEnterActive);
		}
		_timeText.text = APIGame.LOC_TEXT("MINE_ARENA_012", TimeUtil.FormatDdHhmmss(remainingTimes));
	}

	//信息按钮
	private void ClickInfo(GameObject go)
	{
		APIGame.moduleManager.DispaterEventToModule("CheckInModule", "checkInRuleModule_show", APIGame.LOC_TEXT_N("ACTIVITY_VIEW_034"));
	}

	//参加页签点击激活码
	private void ClickEnter(GameObject go)
	{
		// The loading overlay is shown before the request and removed first in the callback,
		// whether or not the response passes the check.
		HUDView.Show();
		var code = _inputCodeField.text;

		if (string.IsNullOrEmpty(code))
		{
			code = "123";
		}
		GameService.PostEnterTwitchCode(GameData.actorId, code, delegate(ServiceResponse response)
		{
			HUDView.Remove();
			if (GameUtil.CheckResponse(response))
			{
				var message = response.message as Result<TwitchTournamentStateUpdateVO>;
				// The returned state is stored only in this view's field, not in the view model,
				// and then drives the same three-way panel choice as Refresh.
				_twitchTournamentStateVO = message.result.twitchTournamentState;

				if (_twitchTournamentStateVO == null || _twitchTournamentStateVO.codeEntered == false)
				{
					SetBottomUI(BottomState.UnInputActiveCode);
				}
				else
				{
					if (_twitchTournamentStateVO.tournament != null)
					{
						SetBottomUI(BottomState.EnterActiveing);
					}
					else
					{
						SetBottomUI(BottomState.UnEnterActive);
					}
				}

			}
		});
	}

	//未参加活动页签点击转码列表
	private void ClickTurnamentList(GameObject go)
	{
		HUDView.Show();
		GameService.PostGetTwitchList(GameData.actorId, delegate(ServiceResponse response)
		{
			HUDView.Remove();
			if (GameUtil.CheckResponse(response))
			{
				var message = response.message as Result<TwitchTournamentListResponseVO>;
				// The fetched list is kept in _tournaments and handed to TournamentListView as its
				// data.
				_tournaments = message.result.tournaments;
				APIGame.viewManager.ShowView<TournamentListView>(_tournaments);
			}
		});
	}

	//排行榜点击
	private void ClickRanking(GameObject go)
	{
		APIGame.viewModelManager.rankListViewModel.GetTournamentRank(true);
	}


	//=================override======================
	public override void RefreshData(object data)
	{
		base.RefreshData(data);
	}

	public override void OnEnter()
	{
		base.OnEnter();
		UpdateView();
	}

	private void UpdateView()
	{
		Refresh();
	}

	private void Refresh()
	{
		var map = _viewModel.GetActorPvpEvents();
		// Nothing is redrawn while the view model has no event map, so the table and bottom panel
		// keep their previous contents.
		if (map == null)
		{
			return;
		}
		_actorPvpEvents = map.Values.ToList();
		// The negated comparison sorts by sn in descending order; for example, sns 3, 5, 4 become
		// 5, 4, 3.
		_actorPvpEvents.Sort((x, y) => -x.pvpEvent.sn.CompareTo(y.pvpEvent.sn));// 倒序，保证当前赛季进度显示在最上面
		// The row count is cached here because the table reads it through
		// GetNumberOfRowsForTableView.
		_rowNum = _actorPvpEvents.Count;

		// The scroll is reset to the top (1 is the top on Unity's normalized scale) before the
		// data source is reassigned, so the newest season is visible.
		_scrollRect.verticalNormalizedPosition = 1f;
		_tableView.dataSource = this;

		_twitchTournamentStateVO = _viewModel.GetTwitchTournamentStateVo();

		// A null state or no entered code gives the access-code panel, an entered code with a
		// tournament gives the entered panel with its countdown, and an entered code without one
		// gives the tournament list.
		if (_twitchTournamentStateVO == null || _twitchTournamentStateVO.codeEntered == false)
		{
			SetBottomUI(BottomState.UnInputActiveCode);
		}
		else
		{
			if (_twitchTournamentStateVO.tournament != null)
			{
				SetBottomUI(BottomState.EnterActiveing);
			}
			else
			{
				SetBottomUI(BottomState.UnEnterActive);
			}
		}

	}

	/// <summary>
	/// Handles the join event: it closes the list, stores the new state in both the view model and
	/// the field, then shows the entered panel, which reads vo.tournament, so vo must carry one.
	/// </summary>
	private void JoinTwitchChange(TwitchTournamentStateVO vo)
	{
		APIGame.viewManager.HideView<TournamentListView>();
		_viewModel.SetTwitchTournamentStateVo(vo);
		_twitchTournamentStateVO = vo;
		SetBottomUI(BottomState.EnterActiveing);

	}

	//=====================ITableViewDataSource==========================
	public int GetNumberOfRowsForTableView(TableView tableView)
	{
		return _rowNum;
	}

	public float GetHeightForRowInTableView(TableView tableView, int row)
	{
		return GetHeightOfRow(row);
	}

	public TableViewCell GetCellForRowInTableView(TableView tableView, int row)
	{
		// Cells are reused from the table's pool by the template's reuse identifier; only when
		// none is free is a new clone made under the scroll content, activated and initialised
		// once.
		ActivityChallengeCell cell = tableView.GetReusableCell(_tableViewCell.reuseIdentifier) as ActivityChallengeCell;
		if (cell == null)
		{
			cell = Instantiate(_tableViewCell, _scrollRect.content, false) as ActivityChallengeCell;
			cell.gameObject.SetActive(true);
			cell.InitComponent();
		}

		ActorPvpEventVO pvpEventVO = _actorPvpEvents[row];
		// The window title comes from row 0's category name, which after the sort is the event
		// with the highest sn; it changes only when row 0 is requested.
		if (row == 0)
		{
			_titleText.text = pvpEventVO.pvpEvent.category.name;
		}
		cell.name = "ActivityChallengeCell" + row;
		cell.RefreshCell(pvpEventVO);
		tableView.NotifyCellDimensionsChanged(row);
		return cell;
	}

	/// <summary>
	/// Every row has the same height of 255, so no row differs in size.
	/// </summary>
	private float GetHeightOfRow(int row)
	{
		return 255f;
	}
	//=====================ITableViewDataSource==========================

	public override void OnExitComplete()
	{
		base.OnExitComplete();
		// Leaving clears the ActivityWeekly.activity flag and stops the countdown tick, so it does
		// not keep updating a hidden window.
		ActivityWeekly.activity = false;
		TickUtil.StopPerSecondTick(RefreshCountDownTime);
	}

	public override void AddListener()
	{
		base.AddListener();
		_viewModel.OnMembershipChange += OnMembershipChange;
		UIEventTrigger.Get(_infoBtn1).onClick = ClickInfo;
		UIEventTrigger.Get(_infoBtn2).onClick = ClickInfo;
		UIEventTrigger.Get(_enterBtn).onClick = ClickEnter;
		UIEventTrigger.Get(_tournamentBtn).onClick = ClickTurnamentList;
		UIEventTrigger.Get(_rankingsBtn).onClick = ClickRanking;
		UIEventTrigger.Get(_TopRankButton).onClick = OnTopRankButtonClick;
		UIEventTrigger.Get(_historyButton).onClick = OnHistoryButtonClick;
		UIEventTrigger.Get(_topInfoButton).onClick = OnTopInfoButtonClick;
		// The returned id is the handle RemoveListener passes to unregister the join event.
		_joinTwitchListenerId = Game.AddEventListener<TwitchTournamentStateVO>("JOIN_TWITCHTOURNAMENT_CHANGE", JoinTwitchChange);
	}

	public override void RemoveListener()
	{
		base.RemoveListener();
		_viewModel.OnMembershipChange -= OnMembershipChange;
		UIEventTrigger.Get(_infoBtn1).onClick = null;
		UIEventTrigger.Get(_infoBtn2).onClick = null;
		UIEventTrigger.Get(_enterBtn).onClick = null;
		UIEventTrigger.Get(_tournamentBtn).onClick = null;
		UIEventTrigger.Get(_rankingsBtn).onClick = null;
		UIEventTrigger.Get(_TopRankButton).onClick = null;
		UIEventTrigger.Get(_historyButton).onClick = null;
		UIEventTrigger.Get(_topInfoButton).onClick = null;
		Game.RemoveEventListener(_joinTwitchListenerId);
	}
		
	private void OnMembershipChange()
	{
		_viewModel.OpenActivityChallenge(false);
	}

	//排行
	private void OnTopRankButtonClick(GameObject obj)
	{
		APIGame.viewModelManager.rankListViewModel.GetWeeklyChallengeRank(true, 0);
	}

	//历史成绩
	private void OnHistoryButtonClick(GameObject obj)
	{
		_viewModel.OpenEventCombatHistory((int)GameData.actor.id);
	}

	//信息
	private void OnTopInfoButtonClick(GameObject obj)
	{
		// Does nothing until Refresh has loaded at least one event, since the rules and chests
		// come from the first, newest event.
		if (_actorPvpEvents == null || _actorPvpEvents.Count == 0)
		{
			return;
		}
		var awardVO = APIGame.viewModelManager.activityChallengeViewModel.GetActorPvpEventChests(_actorPvpEvents[0]);
		// Literal backslash-n sequences in the rule text become real newlines; the two empty
		// strings and 0 fill the remaining tuple slots.
		var tuple = new Tuple<List<RankingAwardVO>, string, string, string, int>(awardVO,
											_actorPvpEvents[0].pvpEvent.category.rule.Replace("\\n", "\n"),
											String.Empty,
											String.Empty,
											0);
		APIGame.moduleManager.DispaterEventToModule("LadderModule", "LadderModule_ladderGroupRuleView_show", tuple);
	}

}
