/*
 * Runs the guild friendly-battle panel: a table of finished battles followed by matches other
 * players are waiting in, and a bottom bar to start a match or, once the player has started one,
 * wait for it under an animated label. InitComponent wires the widgets and takes the shared view
 * model; AddListener subscribes to its change event and the formation-finished event, and
 * RemoveListener undoes both. The start button and each row's join button open the formation
 * module after setting _formationType. OnCombatFormationFinish reads that flag to either start or
 * join a match through the view model.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class FriendlyBattleContainer : CustormComponent, ITableViewDataSource {

	private TableView _tableView;
	private FriendlyBattleHistoryCell _tableCell;
	private FriendlyBattleWaitingCell _tableWaitingCell;
	private Button _battleButton;
	private Button _battleInfoButton;
	private Button _cancelButton;
	private Text _noDataText;
	private Text _myStartedModeText;
	private Text _waitingJoinText;

	private FriendlyBattleViewModel _viewModel;
	private List<GuildFriendlyBattleResult> _histories;
	private List<GuildFriendlyBattleMatch> _waitingList;

	private GameObject _startObj;
	private GameObject _waitingObj;
	/// <summary>
	/// 1 means the player is starting a new match, 2 means joining _joinBattleMatch; with any other
	/// value OnCombatFormationFinish does nothing.
	/// </summary>
	private int _formationType;
	private GuildFriendlyBattleMatch _joinBattleMatch;
	private PvpActivityBean _currentActivity;

	/// <summary>
	/// Id of the repeating timer that animates the waiting text; set to 0 when no match of the
	/// player's is pending.
	/// </summary>
	private long _waitingAnimationTimerId;

	protected override void InitComponent()
	{
		base.InitComponent();

		ScrollRect scrollRect = uiComponents.scrollRects[0];
		// The TableView is added at runtime to the scroll rect's object, and Refresh later makes
		// this panel its data source.
		_tableView = scrollRect.gameObject.AddComponent<TableView>();

		_battleButton = uiComponents.buttons[0];
		_battleInfoButton = uiComponents.buttons[1];
		_cancelButton = uiComponents.buttons[2];

		_waitingJoinText = uiComponents.texts[2];

		uiComponents.texts[0].text = APIGame.LOC_TEXT("FRIENDLY_BATTLE_001");
		uiComponents.texts[4].text = APIGame.LOC_TEXT("BUTTON_007");

		_myStartedModeText = uiComponents.texts[1];
		_noDataText = uiComponents.texts[3];
		_noDataText.text = APIGame.LOC_TEXT("FRIENDLY_BATTLE_002");

		GameObject cellObj = uiComponents.objs[0];
		// Cell templates stay inactive under this panel and are cloned by GetCellForRowInTableView
		// when no reusable cell exists.
		_tableCell = cellObj.AddComponent<FriendlyBattleHistoryCell>();
		_tableCell.transform.SetParent(this.transform);
		_tableCell.gameObject.SetActive(false);

		cellObj = uiComponents.objs[1];
		_tableWaitingCell = cellObj.AddComponent<FriendlyBattleWaitingCell>();
		_tableWaitingCell.transform.SetParent(this.transform);
		_tableWaitingCell.gameObject.SetActive(false);

		_startObj = uiComponents.objs [2];
		_waitingObj = uiComponents.objs [3];

		_viewModel = APIGame.viewModelManager.friendlyBattleViewModel;
	}

	public FriendlyBattleViewModel viewModel
	{
		get
		{
			return _viewModel;
		}
	}

	public void OnShow()
	{
		Refresh();

		// Shows the cached data first, then asks the view model to reload the dashboard; the
		// change event then runs Refresh again.
		_viewModel.RefreshGuildDashboard();
	}

	private void Refresh()
	{
		// A hidden panel skips the rebuild, and OnShow refreshes it once it is shown.
		if (!this.gameObject.activeSelf)
		{
			return;
		}

		if (_viewModel.dashboard != null)
		{
			_histories = _viewModel.dashboard.finishedCombats;
			// The matches are copied so that removing the player's own entries leaves the
			// dashboard's list unchanged.
			_waitingList = new List<GuildFriendlyBattleMatch>(_viewModel.dashboard.matches);
			_waitingList.RemoveAll((GuildFriendlyBattleMatch match) => {
				// The player's own started match is shown in the bottom bar, not as a joinable
				// row.
				return Utils.CheckLong(match.actor.id) == GameData.actorId;
			});

			_tableView.dataSource = this;
			_noDataText.gameObject.SetActive(GetNumberOfRowsForTableView(_tableView) == 0);

			UpdateBottomState();

			// After matches are marked as read, the main city view, if open, refreshes its chat
			// red dot.
			_viewModel.UpdateAlreadyReadMatches();
			MainCityView mainCityView = APIGame.viewManager.GetView<MainCityView>();
			if (mainCityView != null)
			{
				mainCityView.RefreshChatReddot();
			}
		}
	}

	public void AddListener() {
		_viewModel.ChangeHandler += OnDataChanged;
		UIUtils.BindClickDelegate(_battleButton, OnBattleButton);
		UIUtils.BindClickDelegate(_battleInfoButton, OnBattleInfoButton);
		UIUtils.BindClickDelegate(_cancelButton, OnCancelButton);

		APIGame.eventManager.Register(EventNotifyType.COMBAT_FORM_FINISH, OnCombatFormationFinish);
	}

	public void RemoveListener() {
		_viewModel.ChangeHandler -= OnDataChanged;
		UIUtils.UnbindClickDelegate(_battleButton);
		UIUtils.UnbindClickDelegate(_battleInfoButton);
		UIUtils.UnbindClickDelegate(_cancelButton);
		APIGame.eventManager.UnRegister(EventNotifyType.COMBAT_FORM_FINISH, OnCombatFormationFinish);
	}

	private void OnDataChanged()
	{
		Refresh();
	}

	private void UpdateBottomState()
	{
		GuildFriendlyBattleMatch match = _viewModel.GetMyStartedMatch();

		_startObj.SetActive(match == null);
		_waitingObj.SetActive(match != null);

		if (match != null)
		{
			FriendlyBattleMode mode = _viewModel.dashboard.GetFriendlyBattleMode(match.subtype, match.activityId);
			_myStartedModeText.text = mode.name;

			// The dots cycle once per second. counter starts at 1, giving '.', then '..', then
			// '...'; after that it reaches 4, is reset to 0, and the next tick shows no dots.
			int counter = 1;
			string content = APIGame.LOC_TEXT("FRIENDLY_BATTLE_WAITING_OTHERS");
			_waitingJoinText.text = content;
			// The old timer is cleared before a new one starts, so repeated refreshes do not stack
			// intervals.
			Utils.ClearInterval(_waitingAnimationTimerId);
			_waitingAnimationTimerId = Utils.SetInterval(() => {
				_waitingJoinText.text = content + new string('.', counter % 4);
				counter++;
				if (counter == 4)
				{
					counter = 0;
				}
			}, 1f);
		}
		else
		{
			Utils.ClearInterval(_waitingAnimationTimerId);
			_waitingAnimationTimerId = 0;
		}
	}

	public int GetNumberOfRowsForTableView(TableView tableView)
	{
		// History rows come first, then waiting rows. With 3 histories and 2 waiting matches there
		// are 5 rows, and rows 3 and 4 are waiting cells.
		return Utils.Count(_histories) + Utils.Count(_waitingList);
	}
	
	public float GetHeightForRowInTableView(TableView tableView, int row)
	{
		// Waiting rows are 108 high and history rows are 265.
		return row >= _histories.Count ? 108f : 265f;
	}

	public TableViewCell GetCellForRowInTableView(TableView tableView, int row)
	{
		if (row < _histories.Count)
		{
			FriendlyBattleHistoryCell cell = tableView.GetReusableCell(_tableCell.reuseIdentifier) as FriendlyBattleHistoryCell;
			if (cell == null)
			{
				cell = Object.Instantiate<FriendlyBattleHistoryCell>(_tableCell);
				cell.gameObject.SetActive(true);
				cell.transform.localScale = Vector3.one;
				cell.Init();
			}

			GuildFriendlyBattleResult battleResult = _histories[row];
			cell.name = "FriendlyBattleHistoryCell" + row;
			cell.SetData(battleResult);

			UIUtils.BindClickDelegate(cell.detailButton, OnCellDetailButton, battleResult);
			UIUtils.BindClickDelegate(cell.watchButton, OnCellWatchButton, battleResult);
			// Watching is disabled while the view model is matching.
			UIUtils.SetButtonDisable(cell.watchButton, _viewModel.isMatching);

			return cell;
		}

		FriendlyBattleWaitingCell waitingCell = tableView.GetReusableCell(_tableWaitingCell.reuseIdentifier) as FriendlyBattleWaitingCell;
		if (waitingCell == null)
		{
			waitingCell = Object.Instantiate<FriendlyBattleWaitingCell>(_tableWaitingCell);
			waitingCell.gameObject.SetActive(true);
			waitingCell.transform.localScale = Vector3.one;
			waitingCell.Init();
		}

		// The waiting index is offset by the history count, so with 3 histories, row 4 maps to
		// _waitingList[1].
		GuildFriendlyBattleMatch battleMatch = _waitingList[row - _histories.Count];
		waitingCell.name = "FriendlyBattleWaitingCell" + row;
		waitingCell.SetData(battleMatch, _viewModel.dashboard.GetFriendlyBattleMode(battleMatch.subtype, battleMatch.activityId));

		UIUtils.BindClickDelegate(waitingCell.joinButton, OnCellJoinButton, battleMatch);
		UIUtils.SetButtonDisable(waitingCell.joinButton, _viewModel.isMatching);

		return waitingCell;
	}

	private void OnCellDetailButton(GameObject obj, GuildFriendlyBattleResult battleResult)
	{
		Log.Debug("OnCellDetailButton");

		APIGame.viewManager.ShowView<FriendlyBattleResultView>(battleResult);
	}

	private void OnCellWatchButton(GameObject obj, GuildFriendlyBattleResult battleResult)
	{
		Log.Debug("OnCellWatchButton");

		_viewModel.WatchReport(RivalVO.Initialize(battleResult.attacker), RivalVO.Initialize(battleResult.defender), battleResult.gameId);
	}

	private void OnCellJoinButton(GameObject obj, GuildFriendlyBattleMatch battleMatch) {
		Log.Debug("OnCellJoinButton:", battleMatch.mapId);

		// Only when the player confirms are the join target and its activity recorded and the
		// formation module opened.
		UIUtils.ShowToDoWindow(APIGame.LOC_TEXT("FRIENDLY_BATTLE_004"), () => {
			_formationType = 2;
			_joinBattleMatch = battleMatch;

			_currentActivity = _viewModel.GetFriendlyBattleActivity(battleMatch.subtype, battleMatch.activityId);

			APIGame.moduleManager.DispaterEventToModule("FormationModule", "FormationModule_show", FormationVO.InitializeFriendlyBattleFormation(_currentActivity, FormationVO.FormType.Attack, FormationVO.ButtonType.Start));
		});
	}

	private void OnBattleButton()
	{
		Log.Debug("OnBattleButton");

		if (_viewModel.dashboard == null)
		{
			Log.Error("FriendlyBattleDashboard is null.");
			return;
		}

		// The mode picker calls this with the chosen mode's subtype and activity id.
		System.Action<int, string> callback = (int type, string activityId) =>
		{
			_formationType = 1;

			_currentActivity = _viewModel.GetFriendlyBattleActivity(type, activityId);

			APIGame.moduleManager.DispaterEventToModule("FormationModule", "FormationModule_show", FormationVO.InitializeFriendlyBattleFormation(_currentActivity, FormationVO.FormType.Attack, FormationVO.ButtonType.Start));
		};

		APIGame.viewManager.ShowView<FriendlyBattleModeView>(callback);
	}

	private void OnBattleInfoButton()
	{
		Log.Debug("OnBattleInfoButton");

		APIGame.viewManager.ShowView<CheckInRuleView>(APIGame.LOC_TEXT_N("RULES_FRIENDLY_BATTLE"));
	}

	private void OnCancelButton()
	{
		Log.Debug("OnCancelButton");

		_viewModel.CancelMatch(null);
	}

	private void OnCombatFormationFinish(object obj)
	{
		// The formation comes as the event payload; a payload that is not a FormationVO gives null
		// here.
		FormationVO formation = obj as FormationVO;
		Log.Debug("formation:", formation);
		if (_formationType == 1)
		{
			HUDView.Show(null);
			// The HUD shown during the request is removed in the completion callback, which also
			// rebuilds the bottom bar and pops views back to ChatView.
			_viewModel.StartMatch(_currentActivity, formation, () =>
			{
				HUDView.Remove();
				UpdateBottomState();
				APIGame.viewManager.PopViewUntil<ChatView>();
			});
		}
		else if (_formationType == 2)
		{
			HUDView.Show(null);
			// Joining targets the match's starter, identified by actor id.
			_viewModel.JoinBattle(Utils.CheckLong(_joinBattleMatch.actor.id), _currentActivity, formation, () =>
			{
				HUDView.Remove();
				APIGame.viewManager.PopViewUntil<ChatView>();
			});
		}
	}
}
