/*
 * Dialog listing the dashboard's available friendly-battle modes. RefreshData takes the list from
 * the shared view model, and OnEnter makes this dialog the table's data source. Picking a row
 * closes the dialog and passes the mode's subtype and activity id to the Action<int, string> given
 * as the dialog's data. Each row's info icon shows the mode's description instead.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class FriendlyBattleModeView : MiddleDialog, ITableViewDataSource {

	public const string UI_RES_NAME = "FriendlyBattleModePanel";

	private Button _closeButton;
	private UIText _titleText;
	private TableView _tableView;
	private FriendlyBattleModeCell _tableCell;

	private FriendlyBattleViewModel _viewModel;
	private List<FriendlyBattleMode> _battleModes;

	public override void Init() {
		base.Init();
		this.InitComponent();

		_titleText.text = APIGame.LOC_TEXT("FRIENDLY_BATTLE_MODE_CHOOSE");

		_viewModel = APIGame.viewModelManager.friendlyBattleViewModel;
	}

	private void InitComponent()
	{
		_closeButton = uiComponents.buttons[0];
		_titleText = uiComponents.texts[0] as UIText;

		GameObject cellObj = uiComponents.objs[0];
		_tableCell = cellObj.AddComponent<FriendlyBattleModeCell>();
		_tableCell.transform.SetParent(this.transform);
		_tableCell.gameObject.SetActive(false);

		ScrollRect scrollRect = uiComponents.scrollRects[0];
		_tableView = scrollRect.gameObject.AddComponent<TableView>();
	}

	public override void RefreshData(object data) {
		base.RefreshData(data);

		// The dashboard must be non-null here; the container's start button returns early while it
		// is null.
		_battleModes = _viewModel.dashboard.availableModes;
	}

	public override void OnEnter() {
		base.OnEnter ();

		_tableView.dataSource = this;
	}

	public override void AddListener() {
		base.AddListener();
		
		UIEventTrigger.Get(_closeButton).onClick = Close;
	}

	public override void RemoveListener() {
		base.RemoveListener();

		UIEventTrigger.Get(_closeButton).onClick = null;
	}

	public int GetNumberOfRowsForTableView(TableView tableView)
	{
		return _battleModes.Count;
	}
	
	public float GetHeightForRowInTableView(TableView tableView, int row)
	{
		return 82f;
	}

	public TableViewCell GetCellForRowInTableView(TableView tableView, int row)
	{
		FriendlyBattleModeCell cell = tableView.GetReusableCell(_tableCell.reuseIdentifier) as FriendlyBattleModeCell;
		if (cell == null)
		{
			cell = Object.Instantiate<FriendlyBattleModeCell>(_tableCell);
			cell.gameObject.SetActive(true);
			cell.transform.localScale = Vector3.one;
			cell.Init();
		}

		cell.name = "TableCell" + row;
		cell.SetData(_battleModes[row]);

		// The info binding carries the row index, which OnModeInfo uses to find the mode in
		// _battleModes.
		UIUtils.BindClickDelegate(cell.infoIcon, OnModeInfo, row);
		UIEventTriggerInScrollRect.Get(cell).onClick = OnCellSelected;

		return cell;
	}

	private void OnModeInfo(GameObject go, int row)
	{
		FriendlyBattleMode mode = _battleModes[row];
		UIUtils.ShowAlertTipWindow(mode.description, null);
	}

	private void OnCellSelected(GameObject go)
	{
		// The dialog closes before the callback runs; if the data is not an Action<int, string>,
		// nothing else happens.
		Close(null);

		FriendlyBattleModeCell itemView = go.GetComponent<FriendlyBattleModeCell>();
		if (itemView)
		{
			System.Action<int, string> callback = this.data as System.Action<int, string>;
			if (callback != null)
			{
				callback(itemView.data.subtype, itemView.data.activityId);
			}
		}
	}
}
