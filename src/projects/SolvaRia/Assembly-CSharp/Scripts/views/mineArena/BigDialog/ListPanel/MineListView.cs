/*
 * Big dialog that lists mine floors in a TableView, sorted by ascending floor number. RefreshData
 * takes an ActorSegPvpFloorListResultVO, sorts its floors in place and records the count. OnEnter
 * attaches the view as the table's data source and scrolls to the top. Rows come from a hidden
 * MineListCell template and are reused when the table has a spare cell.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class MineListView : BigDialog, ITableViewDataSource
{
	public const string UI_RES_NAME = "MineListPanel";
	private int cellNum;

	private Button _closeButton;
	private UIText _titleText;

	private ScrollRect _scrollRect;
	private TableView _tableView;
	private MineListCell _cell;
	private GameObject _cellItem;

	private ActorSegPvpFloorListResultVO floorList;
	private List<SegPvpFloorVO> floors;

	public override void Init()
	{
		base.Init();
		InitComponent();
		_titleText.text = APIGame.LOC_TEXT("MINE_ARENA_002");
	}

	private void InitComponent()
	{
		_closeButton = uiComponents.buttons[0];
		_titleText = uiComponents.texts[0] as UIText;
		_scrollRect = uiComponents.scrollRects[0];
		_tableView = _scrollRect.gameObject.AddComponent<TableView>();
		_cellItem = uiComponents.objs[0];
		_cell = _cellItem.AddComponent<MineListCell>();
		_cellItem.transform.SetParent(transform);
		_cellItem.SetActive(false);
	}

	public override void RefreshData(object data)
	{
		base.RefreshData(data);
		// The as cast is dereferenced right away, so data must be an ActorSegPvpFloorListResultVO
		// whose floors list is not null.
		floorList = data as ActorSegPvpFloorListResultVO;

		floors = floorList.floors;
		// Ascending by num, e.g. floors 3, 1, 2 become 1, 2, 3, so row 0 is the lowest floor
		// number.
		floors.Sort((x, y) => x.num.CompareTo(y.num));
		cellNum = floors.Count;
	}

	public override void OnEnter()
	{
		base.OnEnter();
		_tableView.dataSource = this;
		_scrollRect.verticalNormalizedPosition = 1;
	}

	public override void AddListener()
	{
		base.AddListener();
		UIEventTrigger.Get(_closeButton).onClick = OnCloseButtonClick;
	}

	public override void RemoveListener()
	{
		base.RemoveListener();
		UIEventTrigger.Get(_closeButton).onClick = null;
	}

	private void OnCloseButtonClick(GameObject obj)
	{
		this.Close();
	}

	public int GetNumberOfRowsForTableView(TableView tableView)
	{
		return cellNum;
	}

	public float GetHeightForRowInTableView(TableView tableView, int row)
	{
		// Every floor row has the same fixed height.
		return 80;
	}

	public TableViewCell GetCellForRowInTableView(TableView tableView, int row)
	{
		// New clones are initialized once; a reused cell only gets UpdatePrefab with the floor at
		// this row.
		var cell = _tableView.GetReusableCell(_cell.reuseIdentifier) as MineListCell;
		if (cell == null)
		{
			cell = UnityEngine.Object.Instantiate(_cell) as MineListCell;
			cell.Initialize(cell.gameObject, this);
			cell.transform.localScale = Vector3.one;
		}
		cell.UpdatePrefab(floors[row], row);

		cell.gameObject.SetActive(true);
		return cell;
	}
}
