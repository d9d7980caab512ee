/*
 * A dialog listing who donated to the current player's guild donation request, with one row per
 * donor. Init takes the prefab's item object as a hidden template cell and adds a TableView to the
 * scroll rect. RefreshData merges the raw records by actorId into _list, and the TableView reads
 * _list through the ITableViewDataSource methods. When _list is empty, a "no record" text is shown
 * instead.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class GuildDonationInfoView : MiddleDialog , ITableViewDataSource
{
    public const string UI_RES_NAME = "GuildDonationInfoPanel";

    private UIButton _closeButton;
    private UIText _requestText;
    private UIText _noRecordText;
    private ScrollRect _scrollRect;
    private GameObject _donationInfoItem;

    private TableView _tableView;
    private GuildDonationCell _tableViewCell;

    private GuildViewModel _guildViewModel;
    private List<ActorGuildDonationRecord> _list = new List<ActorGuildDonationRecord>();

    public GuildDonationInfoView():base(){}

    public override void Init()
    {
        base.Init();
        viewParams.viewType = ViewType.MODAL_DIALOG_MIDDLE;
        InitComponent();
        // The template cell is parented to the dialog and hidden. GetCellForRowInTableView clones
        // it whenever no reusable cell exists.
        _tableViewCell = _donationInfoItem.AddComponent<GuildDonationCell>();
        _tableViewCell.transform.SetParent(transform);
        _tableViewCell.gameObject.SetActive(false);
        _guildViewModel = APIGame.viewModelManager.guildViewModel;
    }

    private void InitComponent()
    {
        _closeButton = uiComponents.buttons[0] as UIButton;
        _requestText = uiComponents.texts[0] as UIText;
        _noRecordText = uiComponents.texts[1] as UIText;
        _scrollRect = uiComponents.scrollRects[0];

        _tableView = _scrollRect.gameObject.AddComponent<TableView>();
        _donationInfoItem = uiComponents.objs[0];

        _requestText.text = APIGame.LOC_TEXT("GUILD_DONATION_TITLE");
        _noRecordText.text = APIGame.LOC_TEXT("LADDER_TEXT_55");
    }

    public override void RefreshData(object data)
    {
        base.RefreshData(data);
        _list.Clear();

        // Records are merged per actorId. The first record for an actor is cloned, so later edits
        // do not change the view model's data. Each later record for that actor adds 1 to amount,
        // whatever its own amount is, and the earliest donateTime is kept. For example, records
        // (A, amount 2, t=50), (A, t=30) and (A, t=40) become one row with amount 4 and t=30.
        List<ActorGuildDonationRecord> records = _guildViewModel.guildDashboard.actorGuild.myDonationRequest;
        if (records != null)
        {
            for (int i = 0; i < records.Count; i++)
            {
                ActorGuildDonationRecord record = _list.Find((ActorGuildDonationRecord a) => { return a.actorId == records[i].actorId; });
                if (record == null)
                {
                    _list.Add(records[i].Clone() as ActorGuildDonationRecord);
                }
                else
                {
                    record.amount++;
                    if (record.donateTime > records[i].donateTime)
                    {
                        record.donateTime = records[i].donateTime;
                    }
                }
            }
        }
        _noRecordText.gameObject.SetActive(_list.Count == 0);
        // The data source is assigned only after _list has been rebuilt, so every row the table
        // requests comes from the new list.
        _tableView.dataSource = this;
    }

    public override void AddListener()
    {
        base.AddListener();
        UIEventTrigger.Get(_closeButton).onClick = Close;
    }

    public override void RemoveListener()
    {
        base.RemoveListener();
        UIEventTrigger.Get(_closeButton).onClick = null;
    }

    public int GetNumberOfRowsForTableView(TableView tableView)
    {
        return _list.Count;
    }

    public float GetHeightForRowInTableView(TableView tableView, int row)
    {
        // Every row uses the template's height.
        return _tableViewCell.height;
    }

    public TableViewCell GetCellForRowInTableView(TableView tableView, int row)
    {
        GuildDonationCell cell = tableView.GetReusableCell(_tableViewCell.reuseIdentifier) as GuildDonationCell;

        if (cell == null)
        {
            cell = (GuildDonationCell)Instantiate(_tableViewCell);
            cell.transform.localScale = Vector3.one;
            cell.gameObject.SetActive(true);
            cell.InitComponent();
        }

        cell.name = "GuildDonationCell" + row;
        cell.RefreshCell(_list[row]);

        return cell;
    }
}
