/*
 * A tabbed dialog with a rewards tab, holding a table of ranking awards, and a rules tab holding a
 * description text. InitCompnent has to run before the rest, as it looks up parts by index, adds a
 * TableView to the rewards scroll rect and adds a DescriptionComponent to the rules scroll
 * content. RefreshData unpacks a five-part tuple into the award list, rule text, ranking label,
 * title and starting tab. The view then acts as the table's data source, building one
 * ArenaAwardCell per award row, and most steps are virtual so derived dialogs can change labels
 * and contents.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using UnityEngine.EventSystems;

public class RuleView : MiddleDialog, ITableViewDataSource
{
    protected Button        _closeBtn;
    protected Button        _bounsBtn;
    protected Button        _rulesBtn;

    protected GameObject    _bounsTabContent;
    protected GameObject    _ruleTabContent;

    protected GameObject    _awardItem;

    protected UIText        _bounsBtnText;
    protected UIText        _rulesBtnText;
    protected UIText        _ruleText;
    protected UIText        _prizeText;
    protected int           _selectedIndex;

    /// <summary>
    /// Holds -1 until UpdateAwardList sets it to the award count, and GetNumberOfRowsForTableView
    /// returns it unchanged.
    /// </summary>
    protected int           _rows = -1;

    protected ScrollRect    _bounsScrollRect;
    protected TableView     _tableView;

    protected Sprite        _selectTabSprite;
    protected Sprite        _defaultTabSprite;

    protected ArenaAwardCell                _awardCell;

    protected string                          _rankingLabel     = string.Empty;
    protected string                          _title            = string.Empty;
    protected List<RankingAwardVO>            _awardVos;

    protected DescriptionComponent  _rulesComponent;

    protected void InitCompnent()
    {
        _closeBtn               = uiComponents.buttons[0];
        _bounsBtn               = uiComponents.buttons[1];
        _rulesBtn               = uiComponents.buttons[2];

        _ruleTabContent         = uiComponents.objs[0];
        _bounsTabContent        = uiComponents.objs[1];
        _awardItem              = uiComponents.objs[2];

        _bounsBtnText           = uiComponents.texts[0] as UIText;
        _rulesBtnText           = uiComponents.texts[1] as UIText;
        _prizeText              = uiComponents.texts[2] as UIText;
        _ruleText               = uiComponents.texts[3] as UIText;

        _bounsScrollRect        = uiComponents.scrollRects[0];

        _tableView              = _bounsScrollRect.gameObject.AddComponent<TableView>();
        // A template cell used only for its reuseIdentifier when asking the table for reusable
        // cells; real rows are copies of _awardItem.
        _awardCell              = new GameObject().AddComponent<ArenaAwardCell>();

        _rulesComponent         = _ruleTabContent.GetComponent<ScrollRect>().content.gameObject.AddComponent<DescriptionComponent>();
    }

    protected virtual void UpdateStaticalLabel()
    {

        _bounsBtnText.text = APIGame.LOC_TEXT("ENDLESSWAR_TEXT_08");
        _rulesBtnText.text = APIGame.LOC_TEXT("ENDLESSWAR_TEXT_09");
    }

    public override void OnEnterComplete()
    {
        base.OnEnterComplete();

        // The table gets its data source only once entering is complete, so it asks for rows after
        // the view is shown.
        _tableView.dataSource = this;
    }

    public override void RefreshData(object data)
    {
        base.RefreshData(data);

        // Expects (awards, rule text, ranking label, title, tab index). The award list must not be
        // null, since UpdateAwardList reads its Count.
        Tuple<List<RankingAwardVO>, string, string, string, int> param = data as Tuple<List<RankingAwardVO>, string, string, string, int>;

        UpdateAwardList(param.First);
        UpdateRoleText(param.Second);
        _rankingLabel = param.Third;
        // Label and title are stored before UpdatePrizeText reads _title and before any cell reads
        // _rankingLabel.
        _title = param.Fourth;
        UpdatePrizeText();

        // 0 opens on the rewards tab and 1 on the rules tab.
        _selectedIndex = param.Fifth;

        UpdateSelectedContent();
    }

    protected virtual void UpdatePrizeText()
    {
        _prizeText.text = _title;
    }

    protected virtual void UpdateAwardList(List<RankingAwardVO> awardVos)
    {
        _awardVos = awardVos;
        _rows = awardVos.Count;
    }

    protected void SetSelectTabSprite(Image _img)
    {
        UIUtils.SetSprite(_img, "button_paging_2");
    }

    protected void SetDefaultTabSprite(Image _img)
    {
        UIUtils.SetSprite(_img, "button_paging_1");
    }

    public override void AddListener()
    {
        base.AddListener();
        UIEventTrigger.Get(_closeBtn).onClick = Close;
        UIEventTrigger.Get(_bounsBtn).onClick = ShowBounsContent;
        UIEventTrigger.Get(_rulesBtn).onClick = ShowRuleContent;
    }

    public override void RemoveListener()
    {
        base.RemoveListener();
        UIEventTrigger.Get(_closeBtn).onClick = null;
        UIEventTrigger.Get(_bounsBtn).onClick = null;
        UIEventTrigger.Get(_rulesBtn).onClick = null;
    }

    protected virtual void ShowBounsContent(GameObject go)
    {
        _selectedIndex = 0;
        UpdateSelectedContent();
    }

    protected virtual void ShowRuleContent(GameObject go)
    {
        _selectedIndex = 1;
        UpdateSelectedContent();
    }

    protected virtual void UpdateSelectedContent()
    {
        // Index 0 highlights the rewards button; any other value gives the rules button the
        // selected sprite.
        if (_selectedIndex == 0)
        {
            SetSelectTabSprite(_bounsBtn.image);
            SetDefaultTabSprite(_rulesBtn.image);
        }
        else
        {
            SetDefaultTabSprite(_bounsBtn.image);
            SetSelectTabSprite(_rulesBtn.image);
        }

        // The rules text style and rules content need exactly 1, so button sprite, text style and
        // visible content only agree for 0 and 1.
        _bounsBtnText.StyleType = _selectedIndex == 0 ? UITextStyleType.STRENGTH_PROGRESS : UITextStyleType.CAPITAL_CHANGES;
        _rulesBtnText.StyleType = _selectedIndex == 1 ? UITextStyleType.STRENGTH_PROGRESS : UITextStyleType.CAPITAL_CHANGES;

        _bounsTabContent.SetActive(_selectedIndex == 0);
        _ruleTabContent.SetActive(_selectedIndex == 1);
    }

    protected virtual void UpdateRoleText(string text)
    {
        _rulesComponent.description = text;
    }

    public virtual int GetNumberOfRowsForTableView(TableView tableView)
    {
        return _rows;
    }

    public virtual float GetHeightForRowInTableView(TableView tableView, int row)
    {
        // Every award row has the same fixed height of 132.
        return 132f;
    }

    public virtual TableViewCell GetCellForRowInTableView(TableView tableView, int row)
    {
        // A reusable cell is taken when the table has one. Otherwise a copy of _awardItem gets a
        // new ArenaAwardCell, is initialized on its own object and has its scale reset to one.
        ArenaAwardCell cell = _tableView.GetReusableCell(_awardCell.reuseIdentifier) as ArenaAwardCell;
        if (cell == null)
        {
            GameObject item = Instantiate(_awardItem) as GameObject;
            cell = item.AddComponent<ArenaAwardCell>();
            cell.Initialize(cell.gameObject);
            cell.transform.localScale = Vector3.one;
        }
        // Each request refreshes the cell with the award at this row and the shared ranking label.
        // The cell is then activated and reported to the table as possibly resized.
        cell.UpdatePrefab(_awardVos[row] , _rankingLabel);
        cell.gameObject.SetActive(true);
        tableView.NotifyCellDimensionsChanged(row);
        return cell;
    }
}
