/*
 * A middle dialog that lists combat history entries in a reusable table view and acts as that
 * table's data source. RefreshData takes a list of CombatHistoryVO and records its count. The
 * table starts querying rows only after OnEnterComplete assigns this view as its data source. Each
 * row reuses or clones an ArenaCombatHistoryCell. A cell's share callback moves the share box onto
 * that cell, and scrolling or exiting hides the box.
 */
using System.Collections.Generic;
using game.views.customComponent;
using UnityEngine;
using UnityEngine.UI;

public class HistoryView : MiddleDialog, ITableViewDataSource
{
    protected UIText _titleText;
    protected Button _closeBtn;
    protected GameObject _historyItem;
    protected ScrollRect _scrollRect;
    protected TableView _tableView;
    protected ArenaCombatHistoryCell _historyCell;
    protected int _rows;
    protected List<CombatHistoryVO> _historyVos; 
    protected GameObject _shareBG;
    protected ShareBox _shareBox;

    /// <summary>
    /// This adds the TableView and template cell components at runtime. It must run before
    /// AddListener, which reads _closeBtn and _scrollRect.
    /// </summary>
    protected virtual void InitCompnent()
    {
        _titleText = uiComponents.texts[0] as UIText;
        _scrollRect = uiComponents.scrollRects[0];
        _tableView = _scrollRect.gameObject.AddComponent<TableView>();
        _closeBtn = uiComponents.buttons[0];
        _historyItem = uiComponents.objs[0];
        _historyCell = _historyItem.AddComponent<ArenaCombatHistoryCell>();
        _shareBG = uiComponents.objs[1];
        _shareBox = _shareBG.AddComponent<ShareBox>();
        _shareBox.Initialize();
    }

    protected virtual void InitStaticalLabels()
    {
        _titleText.text = APIGame.LOC_TEXT("ARENA_TEXT_54");
    }

    public override void RefreshData(object data)
    {
        base.RefreshData(data);
        // data must be a non-null List<CombatHistoryVO>, because RefreshHistories reads its Count.
        var historyVos = data as List<CombatHistoryVO>;
        RefreshHistories(historyVos); 
    }

    protected virtual void RefreshHistories(List<CombatHistoryVO> historyVos)
    {
        _historyVos = historyVos;
        _rows = _historyVos.Count;
    }

    protected virtual void OnValueChanged(Vector2 vector2)
    {
        HideShareBG();
    }

    public override void AddListener()
    {
        base.AddListener();
        UIEventTrigger.Get(_closeBtn).onClick = Close;
        _scrollRect.onValueChanged.AddListener(OnValueChanged);
    }

    public override void RemoveListener()
    {
        base.RemoveListener();
        UIEventTrigger.Get(_closeBtn).onClick = null;
        _scrollRect.onValueChanged.RemoveListener(OnValueChanged);
    }

    public override void OnExit()
    {
        base.OnExit();
        HideShareBG();
    }

    public override void OnEnterComplete()
    {
        base.OnEnterComplete();
        _tableView.dataSource = this;
    }

    public virtual int GetNumberOfRowsForTableView(TableView tableView)
    {
        return _rows;
    }

    public virtual float GetHeightForRowInTableView(TableView tableView, int row)
    {
        // Every row takes the template's height, so all rows are uniform.
        return (_historyItem.transform as RectTransform).sizeDelta.y;
    }

    public virtual TableViewCell GetCellForRowInTableView(TableView tableView, int row)
    {
        // Reuse is keyed by the template's reuseIdentifier; a new clone is created and initialized
        // only when no free cell exists.
        var cell = _tableView.GetReusableCell(_historyCell.reuseIdentifier) as ArenaCombatHistoryCell;
        if (cell == null)
        {
            cell = Object.Instantiate(_historyCell);
            cell.Initialize(cell.gameObject);
            cell.transform.localScale = Vector3.one;
        }
        cell.UpdatePrefab(_historyVos[row]);
        // The callback ignores its history argument and reads the captured cell's position when
        // the click happens.
        cell.ShareCallback = history => ShareCombatHistory(cell.transform.position);
        cell.gameObject.SetActive(true);
        return cell;
    }

    protected virtual void ShareCombatHistory(Vector3 vector3)
    {
        _shareBG.transform.position = vector3;
        _shareBG.transform.localScale = Vector3.one;
        _shareBG.gameObject.SetActive(true);
    }

    protected virtual void HideShareBG()
    {
        // This only acts when the box is active, so repeated scroll events do nothing extra.
        if (_shareBG.gameObject.activeSelf)
        {
            _shareBG.gameObject.SetActive(false);
        }
    }
}
