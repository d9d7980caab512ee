/*
 * A dialog listing guild expedition rankings, with one row per ranked player. Data of type long
 * names a player to scroll to. RefreshData gathers guild member records, which the cells use for
 * role labels. It resets the scroll to the top and clears _bTag, so the next LateUpdate moves the
 * content once toward that player's row. RankDetailCell shows each row's rank, medal for the top
 * three, avatar, flag, level, name, credit, difficulty, role and up to seven team cards.
 */
using UnityEngine.UI;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class GuildExpeditionRankDetailView : BigDialog , ITableViewDataSource
{
    public const string UI_RES_NAME = "GuildExpeditionRankDetalPanel";
    private Button _closeBtn;
    private UIText _rankTitle;
    private ScrollRect _scrollRect;
    private TableView _tableView;
    private RankDetailCell _rankDetailCell;
    private GuildViewModel _viewModel;
    private GameObject _rankItem;
    private List<ActorGuildRecord> _guildMembers = new List<ActorGuildRecord>();
    /// <summary>
    /// A value of 0 means no player to scroll to.
    /// </summary>
    private long _itemPlayerId = 0;
    private float _cellHeight;
    /// <summary>
    /// Spacing and cell height are read once from the prefab and used for both row height and the
    /// scroll offset.
    /// </summary>
    private float _scrollRectSpacing;
    /// <summary>
    /// Set to false by RefreshData and to true after LateUpdate has done its one scroll.
    /// </summary>
    private bool _bTag = false;

    public GuildExpeditionRankDetailView() : base() { }

    public override void Init()
    {
        base.Init();
        _viewModel = APIGame.viewModelManager.guildViewModel;
        InitComments();
    }

    private void InitComments()
    {
        _closeBtn = uiComponents.buttons[0];
        _rankTitle = uiComponents.texts[0] as UIText;
        _rankTitle.text = APIGame.LOC_TEXT("RANK_LIST_012");
        _scrollRect = uiComponents.scrollRects[0];
        _tableView = _scrollRect.gameObject.AddComponent<TableView>();
        _rankItem = uiComponents.objs[0];
        _rankDetailCell = _rankItem.AddComponent<RankDetailCell>();
        _scrollRectSpacing = _scrollRect.content.GetComponent<VerticalLayoutGroup>().spacing;
        _cellHeight = _rankItem.GetComponent<RectTransform>().sizeDelta.y;
    }

    public override void RefreshData(object data)
    {
        base.RefreshData(data);
        _itemPlayerId = 0;
        // Only a boxed long is accepted. Any other data leaves the target at 0.
        if (data is long)
        {
            _itemPlayerId = (long)data;
        }
        // Clear acts on the previous list. The list returned by GetGuildMembers then has every
        // value of the members dictionary appended to it, so lookups search both sources.
        _guildMembers.Clear();
        _guildMembers = APIGame.viewModelManager.guildViewModel.GetGuildMembers();
        var itor = APIGame.viewModelManager.guildViewModel.guildDashboard.actorGuild.members.GetEnumerator();
        while (itor.MoveNext())
        {
            _guildMembers.Add(itor.Current.Value);
        }
        if (_scrollRect.content.childCount != 0)
        {
            _scrollRect.content.GetChild(0).GetComponent<LayoutElement>().preferredHeight = 0f;
        }
        _tableView.dataSource = this;
        // A normalized position of 1 puts the scroll at the top before any jump to the target.
        _scrollRect.verticalNormalizedPosition = 1f;
        _bTag = false;
    }

    /// <summary>
    /// This runs every frame but does work only once after each refresh. The target's index i in
    /// the rank list sets the content's y to (cellHeight + spacing) * (i - 1) + 10. For example,
    /// with height 100, spacing 10 and i = 3, y is 230. If several entries match, the last one
    /// wins. If none match, the content stays at the top.
    /// </summary>
    void LateUpdate()
    {
        if (_bTag)
        {
            return;
        }
        List<GuildExpeditionActorRanking> rankList = _viewModel.GetRankList();
        for (int i = 0; i < rankList.Count; i++)
        {
            if (rankList[i].actor.id == _itemPlayerId)
            {
                _scrollRect.content.localPosition = new Vector3(0f, (_cellHeight + _scrollRectSpacing) * (i - 1) + 10f, 0f);
            }
        }
        _bTag = true;
    }

    public override void AddListener()
    {
        base.AddListener();
        UIEventTrigger.Get(_closeBtn).onClick = ClickClose;
    }

    public override void RemoveListener()
    {
        base.RemoveListener();
        UIEventTrigger.Get(_closeBtn).onClick = null;
    }

    private void ClickClose(GameObject go)
    {
        Close(null);
    }

    #region ITableViewDataSource
    public int GetNumberOfRowsForTableView(TableView tableView)
    {
        // The row count comes from the season rankings, but cells index GetRankList() by row, so
        // the two lists must have the same length.
        if (_viewModel.actorGuildExpeditionDashboard == null || _viewModel.actorGuildExpeditionDashboard.actorSeason.season == null)
        {
            return 0;
        }
        return _viewModel.actorGuildExpeditionDashboard.actorSeason.season.rankings.Count;
    }

    public float GetHeightForRowInTableView(TableView tableView, int row)
    {
        return _cellHeight;
    }

    public TableViewCell GetCellForRowInTableView(TableView tableView, int row)
    {
        Log.Debug("************************************_row ", row);
        RankDetailCell cell = tableView.GetReusableCell(_rankDetailCell.reuseIdentifier) as RankDetailCell;
        if (cell == null)
        {
            cell = (RankDetailCell)Instantiate(_rankDetailCell);
            cell.Init();
            // New clones are bound once with Init.
            cell.transform.localPosition = Vector3.one;
        }
        // If the rank list is null, the cell is shown with whatever it held before.
        if (_viewModel.GetRankList() != null)
        {
            cell.RefreshCell(row, _viewModel.GetRankList()[row], _guildMembers);
        }
        cell.gameObject.SetActive(true);
        return cell;

    }
    #endregion
}

/// <summary>
/// A ranking row. Init binds widgets by index and creates the seven card slots. RefreshCell fills
/// every field from one ranking entry and the guild member records.
/// </summary>
public class RankDetailCell : TableViewCell
{
    private UIText _rankNumText;
    private UIText _levelText;
    private UIText _playerNameText;
    private UIText _identityText;
    private UIText _intergralTitleText;
    private UIText _intergralNumText;
    private UIText _difficultText;
    private Image _rankImg;
    private Image _headFrameImg;
    private Image _headImg;
    private Image _flagImg;
    private GameObject _cardRoot;
    private GameObject _cardItemObj;
    /// <summary>
    /// The number of card slots in each row. Team members beyond this are not shown.
    /// </summary>
    private const int CARD_COUNT = 7;
    private List<GameObject> _cardList;

    public RankDetailCell() { }

    public void Init()
    {
        UIComponents uiComponents = gameObject.GetComponent<UIComponents>();
        _rankNumText = uiComponents.texts[0] as UIText;
        _levelText = uiComponents.texts[1] as UIText;
        _playerNameText = uiComponents.texts[2] as UIText;
        _identityText = uiComponents.texts[3] as UIText;
        _intergralTitleText = uiComponents.texts[4] as UIText;
        _intergralNumText = uiComponents.texts[5] as UIText;
        _difficultText = uiComponents.texts[6] as UIText;
        _rankImg = uiComponents.images[0];
        _headFrameImg = uiComponents.images[1];
        _headImg = uiComponents.images[2];
        _flagImg = uiComponents.images[3];
        _cardRoot = uiComponents.objs[0];
        _cardItemObj = uiComponents.objs[1];
        _intergralTitleText.text = APIGame.LOC_TEXT("LADDER_TEXT_03");
        // The card slots are created only once per cell, so calling Init again does not duplicate
        // them.
        if (_cardList == null)
        {
            InitCardList();
        }
    }

    public void RefreshCell(int row, GuildExpeditionActorRanking ranking, List<ActorGuildRecord> vo)
    {
        SetUI(row, ranking, vo);
    }

    /// <summary>
    /// A linear search that returns the first record with the matching actorId, or null if there is
    /// none.
    /// </summary>
    private ActorGuildRecord GetActorGuild(long id, List<ActorGuildRecord> vo)
    {
        foreach (ActorGuildRecord item in vo)
        {
            if (item.actorId == id)
            {
                return item;
            }
        }
        return null;
    }

    private void SetUI(int row, GuildExpeditionActorRanking ranking, List<ActorGuildRecord> vo)
    {
        _rankNumText.text = ranking.ranking.ToString();
        _playerNameText.text = ranking.actor.name;
        _intergralNumText.text = APIGame.LOC_TEXT("GUILD_EXPEDITION_006", ranking.credit);
        _difficultText.text = DataHelper.GetBossDifficulty(ranking.passedDifficulty).name;
        // Ranks 1 to 3 get a medal sprite named by rank, so rank 2 uses "guild_chest_rank2". All
        // other ranks hide the medal.
        if (ranking.ranking == 1 || ranking.ranking == 2 || ranking.ranking == 3)
        {
            UIUtils.SetSprite(_rankImg, "guild_chest_rank" + ranking.ranking, null);
            _rankImg.gameObject.SetActive(true);
        }
        else
        {
            _rankImg.gameObject.SetActive(false);
        }
        if (ranking.actor.id == GameData.actorId)
        {
            SetHight(true);
        }
        else
        {
            SetHight(false);
        }
        UpdatePrefab(ranking.actor.actorFace, ranking.actor.actorTitle, ranking.actor.level, ranking.actor.actorCountry);
        if (vo != null)
        {
            ActorGuildRecord actorRecord = GetActorGuild(ranking.actor.id, vo);
            // An unknown member gets an empty role. If vo is null, the role text keeps its
            // previous value.
            _identityText.text = actorRecord != null ? APIGame.viewModelManager.guildViewModel.GetMemberRoleName(actorRecord.member.roleId) : string.Empty;
        }

        // The ranking's own team list is sorted in place, in descending order, so [3, 9, 5]
        // becomes [9, 5, 3]. ToList then passes a copy.
        ranking.topTeam.team.Sort((int x, int y) =>
            {
                return -(x.CompareTo(y));
            });
        UpdateCardsPrafab(ranking.topTeam.team.ToList());
    }

    /// <summary>
    /// Slots 0 to min(ids.Count, 7) - 1 are filled and shown, and the rest are hidden. With 4 ids,
    /// slots 0–3 show and slots 4–6 hide.
    /// </summary>
    public void UpdateCardsPrafab(List<int> ids)
    {
        for (int i = 0; i < CARD_COUNT; i++)
        {
            if (i < ids.Count)
            {
                int id = ids[i];
                Mercenary mercenary = DataHelper.GetMercenary(id);
                StaticalCardVO info = StaticalCardVO.Initialize(mercenary);
                GameObject card = _cardList[i];
                if (card == null)
                {
                    continue;
                }
                UIComponents uiComponents = card.GetComponent<UIComponents>();
                UIUtils.SetSprite(uiComponents.images[0], info.headerImage);
                UIUtils.SetSprite(uiComponents.images[1], info.borderImage);
                card.gameObject.SetActive(true);
            }
            else
            {
                _cardList[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Each sprite changes only when its source is present, otherwise it keeps the previous sprite.
    /// The level text is always set.
    /// </summary>
    public void UpdatePrefab(Face face, Title title, int level, Country country = null)
    {
        if (face != null && face.resource != null)
        {
            UIUtils.SetSprite(_headImg, face.resource.icon, null);
        }
        if (country != null && country.icon != null)
        {
            UIUtils.SetSprite(_flagImg, country.icon);
        }
        if (_headFrameImg != null && title != null && title.resource != null && !string.IsNullOrEmpty(title.resource.icon))
        {
            UIUtils.SetSprite(_headFrameImg, title.resource.icon);
        }
        _levelText.text = level.ToString();
    }

    private void SetHight(bool bYes)
    {
    }

    /// <summary>
    /// Creates seven copies of the card template under the card root, indexed to match the team
    /// order.
    /// </summary>
    void InitCardList()
    {
        _cardList = new List<GameObject>();
        for (int i = 0; i < CARD_COUNT; i++)
        {
            GameObject obj = Instantiate(_cardItemObj);
            obj.transform.SetParent(_cardRoot.transform);
            _cardList.Add(obj);
        }
    }


}
