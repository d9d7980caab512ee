/*
 * Lists guild regions in a table so the player can pick one, optionally headed by Region.Any.
 * RefreshData takes a (bool, code) tuple and builds the region list. The table data-source methods
 * and the selection index read that list, so RefreshData must run before the table asks for rows.
 * Rows are ChooseGuildLocationCell clones of a hidden template. A row click goes back through the
 * view manager to Click, which dispatches GUILD_SELECT_LOCATION_CHANGE with the chosen region and
 * closes, unless that region is already the current one.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class GuildChooseRegionView : SmallDialog, ITableViewDataSource
{
    public const string UI_RES_NAME = "GuildChooseLocationPanel";

    ScrollRect scrollRect;
    TableView tableView;
    GameObject recPrefab;
    ChooseGuildLocationCell recCell;
    /// <summary>
    /// First says whether an Any entry is prepended. Second holds the code of the currently chosen
    /// region.
    /// </summary>
    Tuple<bool, string> _args;

    LayoutElement layoutElement;

    private bool initOver;

    private List<Region> regions;

    /// <summary>
    /// Recomputed on every read by scanning regions for the code in _args.Second, and -1 when
    /// nothing matches. For example, regions [Any, A, B] with Second equal to A's code gives 1.
    /// </summary>
    private int nowIndex
    {
        get
        {
            for (int i = 0; i < regions.Count; i++) 
            {
                if (regions[i].code == _args.Second)
                {
                    return i;
                }
            }

            return -1;
        }
    }

    public GuildChooseRegionView()
        : base()
    {
    }


    public override void Init()
    {
        base.Init();

        UIButton _closeButton = uiComponents.buttons[0] as UIButton;
        UIEventTrigger.Get(_closeButton).onClick = Close;

        this.scrollRect = uiComponents.scrollRects[0];
        this.tableView = this.scrollRect.gameObject.AddComponent<TableView>();
        this.recPrefab = uiComponents.objs[0];
        // The prefab gets the cell component and is kept hidden under this view as a template.
        // Visible rows are clones of it.
        this.recCell = recPrefab.AddComponent<ChooseGuildLocationCell>();
        this.recCell.transform.SetParent(this.transform);
        this.recCell.gameObject.SetActive(false);
        this.layoutElement = recPrefab.GetComponent<LayoutElement>();

        this.tableView.dataSource = this;
        uiComponents.texts[0].text = APIGame.LOC_TEXT("GUILD_SETTING_002");
        Log.Debug("init over!");
    }

    public int GetNumberOfRowsForTableView(TableView tableView)
    {
        return this.regions.Count;
    }

    public float GetHeightForRowInTableView(TableView tableView, int row)
    {
        // Every row has the same height, the template's LayoutElement minHeight.
        return this.layoutElement.minHeight;
    }

    public TableViewCell GetCellForRowInTableView(TableView tableView, int row)
    {
        ChooseGuildLocationCell cell = tableView.GetReusableCell("ChooseGuildLocationCell") as ChooseGuildLocationCell;
        if (cell == null)
        { 
            // When the table has no reusable cell, the hidden template is cloned and activated.
            cell = UnityEngine.Object.Instantiate<ChooseGuildLocationCell>(this.recCell);
            cell.transform.localScale = Vector3.one;
            cell.gameObject.SetActive(true);
        }
        cell.name = "ChooseGuildLocationCell" + row;
        string content = regions[row].name;

        bool selected = row == nowIndex;
        cell.Refresh(selected, row, content);

        return cell;
    }

    public void Click(int _index)
    {
        // Picking the row that is already selected leaves the dialog open and dispatches nothing.
        if (_index == nowIndex) 
        {
            return;
        }

        APIGame.eventManager.Dispatcher(EventNotifyType.GUILD_SELECT_LOCATION_CHANGE, regions[_index]);
        this.Close();
    }

    public override void RefreshData(object data)
    {
        _args = data as Tuple<bool, string>;
        // A new list is built so that inserting Region.Any at index 0 leaves the view model's
        // result unchanged.
        regions = new List<Region>(APIGame.viewModelManager.guildViewModel.NoRepeatRegions());

        if (_args.First)
        {
            regions.Insert(0, Region.Any);
        }
    }

    public override void OnEnter()
    {
        base.OnEnter();
        this.tableView.dataSource = this;
    }
}

public class ChooseGuildLocationCell : TableViewCell
{
    private UIComponents content;
    private int index;

    public override string reuseIdentifier
    {
        get
        {
            return "ChooseGuildLocationCell";
        }
    }

    void Awake()
    {
        this.content = GetComponent<UIComponents>();
        UIEventTriggerInScrollRect.Get(this.gameObject).onClick = Click;
    }

    void Click(GameObject go)
    {
        // The cell keeps only its row index, and the click is routed to the dialog found through
        // the view manager.
        APIGame.viewManager.GetView<GuildChooseRegionView>().Click(index);
    }

    public void Refresh(bool _selected, int _index, string _data)
    {
        this.index = _index;
        // Selected and unselected states use separate objects and text slots, so each refresh
        // writes the text only to the slot for the current state.
        if (_selected)
        {
            this.content.objs[0].SetActive(false);
            this.content.objs[1].SetActive(true);
            this.content.texts[1].text = _data;
        }
        else 
        {
            this.content.objs[0].SetActive(true);
            this.content.objs[1].SetActive(false);
            this.content.texts[0].text = _data;
        }
    }
}
