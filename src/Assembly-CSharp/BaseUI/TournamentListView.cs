/*
 * Shows tournaments in a scrolling table, with this dialog acting as the table's data source.
 * RefreshData stores the list and its row count and shows a placeholder text when the list is
 * empty. The table then asks for rows, each with a fixed height. Cells are reused by identifier or
 * cloned from a hidden template, and each is filled from the tournament at its row.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TournamentListView : MiddleDialog, ITableViewDataSource
{
    public const string UI_RES_NAME = "TournamentListPanel";

    private UIText _titleText;

    private UIText _nullDescText;

    private UIButton _closeBtn;

    private ScrollRect _scrollRect;

    private TableView _tableView;

    private int _row;

    private GameObject _obj_element;

    private TournamentListCell _tableViewCell;

	private List<TwitchTournamentVO> _tournaments;

	public override void Init()
    {
        base.Init();
        InitComment();
    }

    private void InitComment()
    {
        _titleText = uiComponents.texts[0] as UIText;
        _titleText.text = APIGame.LOC_TEXT("BUTTON_045");

        _nullDescText = uiComponents.texts[1] as UIText;
        _nullDescText.text = APIGame.LOC_TEXT("ACTIVITY_VIEW_035");

        _closeBtn = uiComponents.buttons[0] as UIButton;
        UIEventTrigger.Get(_closeBtn).onClick = delegate (GameObject go)
        {
            Close();
        };

        _scrollRect = uiComponents.scrollRects[0];
        _obj_element = uiComponents.objs[0];
        _tableView = _scrollRect.gameObject.AddComponent<TableView>();
        // The template cell is moved under the component root and hidden, so it never shows in the
        // list; only clones of it are displayed.
        _tableViewCell = _obj_element.AddComponent<TournamentListCell>();
        _tableViewCell.transform.SetParent(uiComponents.transform);
        _tableViewCell.gameObject.SetActive(false);
    }	

	public override void RefreshData (object data)
	{
		base.RefreshData(data);
        _tournaments = data as List<TwitchTournamentVO>;
        // A null or wrongly typed list counts as zero rows.
        _row = _tournaments != null ? _tournaments.Count : 0;
        // The data source is assigned after _row is updated, so the table reads the new count.
        _tableView.dataSource = this;
        
        if (_tournaments != null && _tournaments.Count > 0)
		{
            _nullDescText.gameObject.SetActive(false);
		}
		else
		{
			_nullDescText.gameObject.SetActive(true);
        }
    }

    public int GetNumberOfRowsForTableView(TableView tableView)
    {
        return _row;
    }

    public float GetHeightForRowInTableView(TableView tableView, int row)
    {
        // Every row uses a fixed height of 85.
        return 85f;
    }

    public TableViewCell GetCellForRowInTableView(TableView tableView, int row)
    {
        Log.Debug("************************************_row_row_row_row_row ", row, " _r" + _row);
        // A pooled cell is reused when one is available; only freshly cloned cells need activation
        // and InitComponent.
        TournamentListCell cell = tableView.GetReusableCell(_tableViewCell.reuseIdentifier) as TournamentListCell;
        if (cell == null)
        {
            cell = UnityEngine.Object.Instantiate(_tableViewCell) as TournamentListCell;
            cell.transform.localScale = Vector3.one;
            cell.gameObject.SetActive(true);
            cell.InitComponent();
        }

        // Reused cells are renamed to their current row, and the data is refreshed on every call.
        cell.name = " TournamentListCell" + row;
        cell.RefreshCell(_tournaments[row]);
        return cell;
    }
}
