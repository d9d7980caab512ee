/*
 * Dialog that lists the player's mine arena fights in a TableView, newest first. RefreshData
 * stores and sorts the records and sets the row count. OnEnter then makes the view the table's
 * data source and scrolls to the top. Cells are reused from the table or cloned from a hidden
 * MineHistoryCell template and filled by row index.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class MineHistoryView : MiddleDialog, ITableViewDataSource
{
    public const string UI_RES_NAME = "MineHistoryPanel";
    /// <summary>
    /// Row count given to the table; keeps its last value (0 at first) when a refresh has no record
    /// list.
    /// </summary>
    private int cellNum;

    private MineArenaViewModel _viewModel;

    private UIButton _closeButton;
    private UIText _titleText;
    private UIText _noHisToryText;

    private ScrollRect _scrollRect;
    private TableView _tableView;
    private GameObject historyItem;
    private MineHistoryCell _cell;

    private ActorSegPvpCombatHistoriesVO _historiesVo;
    private List<SegPvpGameSummaryVO> _combatRecords;

    public override void Init()
    {
        base.Init();

        _viewModel = APIGame.viewModelManager.mineArenaViewModel;
        InitComponent();
        _titleText.text = APIGame.LOC_TEXT("MINE_ARENA_011");
        _noHisToryText.text = APIGame.LOC_TEXT("LADDER_TEXT_55");
	}

    private void InitComponent()
    {
        _closeButton = uiComponents.buttons[0] as UIButton;
        _titleText = uiComponents.texts[0] as UIText;
        _noHisToryText = uiComponents.texts[1] as UIText;

        _scrollRect = uiComponents.scrollRects[0];
        // The TableView is added at runtime; the template row is moved under the dialog and hidden
        // so it only serves as the source for clones.
        _tableView = _scrollRect.gameObject.AddComponent<TableView>();
        historyItem = uiComponents.objs[0];
        _cell = historyItem.AddComponent<MineHistoryCell>();
        historyItem.transform.SetParent(transform);
        historyItem.SetActive(false);
    }

    public override void RefreshData(object data)
    {
        base.RefreshData(data);
        // Data of any other type is ignored, leaving the previous records in place.
        if (data is ActorSegPvpCombatHistoriesVO)
        {
            _historiesVo = data as ActorSegPvpCombatHistoriesVO;

            if (_historiesVo.combatRecords != null)
            {
                _noHisToryText.gameObject.SetActive(_historiesVo.combatRecords.Count == 0);
                _combatRecords = _historiesVo.combatRecords;
                // The comparison is negated, so the sort is by descending time: times 300, 100,
                // 200 end up as 300, 200, 100. The VO's own list is sorted in place.
                _combatRecords.Sort((x, y) => -x.time.CompareTo(y.time));
                cellNum = _historiesVo.combatRecords.Count;
            }
            else
            {
                // Without a list the empty message shows, but cellNum and _combatRecords are left
                // as they were.
                _noHisToryText.gameObject.SetActive(true);
            }
        }
    }

    public override void OnEnter()
    {
        base.OnEnter();
        _tableView.dataSource = this;
        // 1 puts the scroll at the top, where the newest record sits after the sort.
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
        return 185;
    }

    public TableViewCell GetCellForRowInTableView(TableView tableView, int row)
    {
        // Only freshly cloned cells are initialized, so widget lookup and button wiring happen
        // once per instance; reused cells are just refilled.
        var cell = _tableView.GetReusableCell(_cell.reuseIdentifier) as MineHistoryCell;
        if (cell == null)
        {
            cell = UnityEngine.Object.Instantiate(_cell) as MineHistoryCell;
            cell.Initialize(cell.gameObject, this);
            cell.transform.localScale = Vector3.one;
        }
        cell.UpdateItem(_combatRecords[row], row);

        // Clones copy the template's inactive state, so each returned cell is switched on.
        cell.gameObject.SetActive(true);
        return cell;
    }
}
