/*
 * Modal dialog showing a guild's details and its members ranked by ladder score. Init builds a
 * hidden GuildGetInfoCell template from a child object. RefreshData unpacks the guild and member
 * records, fills the header texts and attaches this view as the TableView data source. From then
 * on the TableView pulls row counts, heights and cells through the ITableViewDataSource methods.
 * Cells are cloned from the template on demand and recycled by the TableView.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Image = UnityEngine.UI.Image;

public class GuildGetInfoView : MiddleDialog, ITableViewDataSource
{

    public const string UI_RES_NAME = "GuildGetInfoPanel";

    private UIButton _closeButton;
    private UIButton _lookDescriptionButton;
    private UIText _guildNameText;
    private UIText _guildIdText;
    private UIText _memberNumText;
    private Image _guildBadgeIcon;
    private List<ActorGuildRecord> _list = new List<ActorGuildRecord>();
    private TableView _tableView;
    private ScrollRect _scrollRect;
    private GameObject _guildInfoItemObj;
    private GuildGetInfoCell _tableViewCell;
    private GuildViewModel _guildViewModel;
    private Guild _guild;

    private UIText _lowestLevelText;
    private UIText _donationText;
    private UIText _locationText;
    private UIText _joinType;
    private UIText _lookDescription;

    public override void Init()
    {
        base.Init();
        viewParams.viewType = ViewType.MODAL_DIALOG_MIDDLE;

        // Must run before the template setup below, which needs _guildInfoItemObj to be resolved.
        InitComponent();

        _tableViewCell = _guildInfoItemObj.AddComponent<GuildGetInfoCell>();
        _tableViewCell.transform.SetParent(transform);
        // The template stays hidden under the dialog and serves only as the source for Instantiate
        // and for the row height and reuse identifier.
        _tableViewCell.gameObject.SetActive(false);
        _guildViewModel = APIGame.viewModelManager.guildViewModel;        
    }

    private void InitComponent()
    {
        _closeButton = uiComponents.buttons[0] as UIButton;
        _lookDescriptionButton = uiComponents.buttons[1] as UIButton;
        _guildNameText = uiComponents.texts[0] as UIText;
        _guildIdText = uiComponents.texts[1] as UIText;
        _memberNumText = uiComponents.texts[2] as UIText;
        _guildBadgeIcon = uiComponents.images[0];
        _scrollRect = uiComponents.scrollRects[0];
        _guildInfoItemObj = uiComponents.objs[0];
        _tableView = _scrollRect.gameObject.AddComponent<TableView>();

        _lowestLevelText = uiComponents.texts[3] as UIText;
        _donationText = uiComponents.texts[4] as UIText;
        _locationText = uiComponents.texts[5] as UIText;
        _joinType = uiComponents.texts[6] as UIText;
        _lookDescription = uiComponents.texts[7] as UIText;

        _lookDescription.text = APIGame.LOC_TEXT("GUILD_SETTING_009");
    }

    public override void RefreshData(object data)
    {
        base.RefreshData(data);
        // data must be an object[] whose element 0 is the List<ActorGuildRecord> and element 1 is
        // the Guild. The list is sorted in place, so the caller's list is reordered too.
        object[] _tempData = (object[])data;
        _list = _tempData[0] as List<ActorGuildRecord>;
        _guild = _tempData[1] as Guild;

        // Negating CompareTo gives descending order: scores 100, 300, 200 become 300, 200, 100, so
        // row 0 holds the highest ladder score.
        _list.Sort(delegate (ActorGuildRecord a, ActorGuildRecord b) { return a.member.actor.pvpLadderScores.CompareTo(b.member.actor.pvpLadderScores) * (-1); });
        // The member count is passed into the localized text, and the literal "/50" is appended
        // after it.
        _memberNumText.text = string.Format("{0}/50", APIGame.LOC_TEXT("GUILD_MAIN_MEMBER", _guild.memberStatistic.count));
        _guildIdText.text = string.Format("{0} #{1}", APIGame.LOC_TEXT("GUILD_MAIN_GUILDID"), _guild.id.ToString());
        _guildNameText.text = _guild.name;
        UIUtils.SetSprite(_guildBadgeIcon, DataHelper.GetGuildIcons()[(int)_guild.preference.iconId].icon);

        _lowestLevelText.text = string.Format("{0}: {1}", APIGame.LOC_TEXT("GUILD_INFO_MIN_ACTORLEVEL"), _guild.preference.minActorLevel);
        _donationText.text = string.Format("{0}: {1}", APIGame.LOC_TEXT("GUILD_INFO_DONATIONS_WEEKLY"), _guild.thisWeekDonations);
        _locationText.text = string.Format("{0}: {1}", APIGame.LOC_TEXT("GUILD_INFO_LOCATION"), _guild.preference.guildRegion.name);
        // The value returned by GetApplicationType is used as a localization key and is localized
        // here.
        _joinType.text = string.Format("{0}: {1}", APIGame.LOC_TEXT("GUILD_INFO_JOIN_TYPE"),APIGame.LOC_TEXT( _guildViewModel.GetApplicationType(_guild.preference.joinType)));
        _tableView.dataSource = this;
    }

    public override void AddListener()
    {
        base.AddListener();
        UIEventTrigger.Get(_closeButton).onClick = Close;
        UIEventTrigger.Get(_lookDescriptionButton).onClick = OnLookDescriptionButtonClick;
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
        // Every row uses the template's height, so all rows are the same size.
        return (_tableViewCell as GuildGetInfoCell).height;
    }

    public TableViewCell GetCellForRowInTableView(TableView tableView, int row)
    {
        // Reusable cells are looked up by the template's reuseIdentifier. A cell returned here has
        // already been initialized.
        GuildGetInfoCell cell = tableView.GetReusableCell((_tableViewCell as GuildGetInfoCell).reuseIdentifier) as GuildGetInfoCell;
        if (cell == null)
        {
            // Clones start inactive because the template is inactive. A new clone is therefore
            // activated, has its scale reset and resolves its widgets once before first use.
            cell = Instantiate(_tableViewCell as GuildGetInfoCell);
            cell.transform.localScale = Vector3.one;
            cell.gameObject.SetActive(true);
            cell.InitComponent();
        }
        cell.name = "GuildGetInfoCell" + row;
        cell.RefreshCell(_list[row]);
        return cell;
    }

    private void OnLookDescriptionButtonClick(GameObject obj)
    {
        APIGame.viewManager.ShowView<GuildDescriptionView>(_guild);
    }

}
