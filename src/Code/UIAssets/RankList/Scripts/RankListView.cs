/*
 * Shows a ranking dialog with six categories picked by top tabs: group ladder, global ladder with
 * a country filter, guild, weekly challenge, tournament and guild expedition. Left buttons pick a
 * season or an event within a category. OnEnter reads the type of the dialog's data object to
 * choose the first category. After that, each click handler either fetches a list through the view
 * model or reuses a cached one, and stores it in _currentData, _guildRankVos or
 * _guildExpeditionSeasonRanking. The class is also the table's data source: _row gives the row
 * count and _rankType decides which cell prefab is filled, so every change of list sets _row and
 * then reassigns the data source. _rankType and _sortType (0 current, 1 last season) are read at
 * call time by the refresh methods, and a per-second tick keeps the countdown text current until
 * exit.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class RankListView : BigDialog, ITableViewDataSource
{
	/// <summary>
	/// The top tab keys come first, so their values 0 to 5 double as the _rankType codes that
	/// methods compare against literal numbers. The left button keys follow from 6 on and serve
	/// only as dictionary keys.
	/// </summary>
	public enum BtnName
	{
		GroupTipBtn,
		GlobalTipBtn,
		GuildBtn,
		ChallengeBtn,
		TurnamentBtn,
		GuildExpeditionBtn,
		Group_Current,
		Group_Last,
		Global_Current,
		Global_Last,
		Guild_Current,
		Guild_Last,
		Turnament,
		Guild_Expedition
	}

	/// <summary>
	/// Pairs a button key and its label with the cloned UIButton and child UIText that InitBtn
	/// fills in. The arrays below and the lookup dictionaries hold the same instances, so a change
	/// to text or btn made through one is seen through the other.
	/// </summary>
	[Serializable]
	public class BtnStruct
	{
		public BtnName key;
		public string text;
		public UIButton btn;
		public UIText btntext;

		/// <summary>
		/// Looked up on every access rather than stored; btn must already have been set by InitBtn.
		/// </summary>
		public Image image
		{
			get { return btn.gameObject.GetComponent<Image>(); }
		}

		/// <summary>
		/// Only text and key are set here; btn and btntext stay null until InitBtn clones the
		/// template.
		/// </summary>
		public BtnStruct(string text, BtnName key)
		{
			this.text = text;
			this.key = key;
		}
	}

	/// <summary>
	/// Labels are resolved through APIGame.LOC_TEXT when the view object is built, so they follow
	/// the language active at that moment. Array order is the order in which InitBtn clones the
	/// buttons, and so the sibling order of the tabs.
	/// </summary>
	private RankListView.BtnStruct[] TopBtns = new RankListView.BtnStruct[]{
		new RankListView.BtnStruct(APIGame.LOC_TEXT("RANK_LIST_014"), BtnName.GroupTipBtn),
		new RankListView.BtnStruct(APIGame.LOC_TEXT("RANK_LIST_015"), BtnName.GlobalTipBtn),
		new RankListView.BtnStruct(APIGame.LOC_TEXT("RANK_LIST_012"), BtnName.GuildBtn),
		new RankListView.BtnStruct(APIGame.LOC_TEXT("RANK_LIST_021"), BtnName.ChallengeBtn),
		new RankListView.BtnStruct(APIGame.LOC_TEXT("ACTIVITY_VIEW_025"), BtnName.TurnamentBtn),
		new RankListView.BtnStruct(APIGame.LOC_TEXT("RANK_LIST_028"), BtnName.GuildExpeditionBtn)
	};

	/// <summary>
	/// Turnament starts with an empty label because RefreshLeftButton writes the tournament's title
	/// into it. Global_Last and Guild_Last share the RANK_LIST_010 label.
	/// </summary>
	private RankListView.BtnStruct[] LeftBtns = new RankListView.BtnStruct[]{
		new RankListView.BtnStruct(APIGame.LOC_TEXT("RANK_LIST_016"), BtnName.Group_Current),
		new RankListView.BtnStruct(APIGame.LOC_TEXT("RANK_LIST_017"), BtnName.Group_Last),
		new RankListView.BtnStruct(APIGame.LOC_TEXT("RANK_LIST_002"), BtnName.Global_Current),
		new RankListView.BtnStruct(APIGame.LOC_TEXT("RANK_LIST_010"), BtnName.Global_Last),
		new RankListView.BtnStruct(APIGame.LOC_TEXT("RANK_LIST_009"), BtnName.Guild_Current),
		new RankListView.BtnStruct(APIGame.LOC_TEXT("RANK_LIST_010"), BtnName.Guild_Last),
		new RankListView.BtnStruct(string.Empty, BtnName.Turnament),
		new RankListView.BtnStruct(APIGame.LOC_TEXT("RANK_LIST_012"), BtnName.Guild_Expedition)
	};


	public const string UI_RES_NAME = "RankListPanel";

	/// <summary>
	/// Built in InitTopBtn and InitLeftBtn. The BtnName lookups elsewhere assume Init has run and
	/// that every key was added.
	/// </summary>
	private Dictionary<BtnName, BtnStruct> TopBtnDicts;
	private Dictionary<BtnName, BtnStruct> LeftBtnDicts;

	private UIButton _closeButton;
	private UIButton _topButton;
	private UIButton _countryButton;
	private UIButton _globalButton;
	private UIButton _changeCountry;
	private UIButton _infoButton;

	private GameObject _challengeBtnItemObj;

	private GameObject _topBgObj;

	private GameObject _guildRankItemObj;

	private GameObject _areaButtonListObj;

	private UIText _playerNameText;

	private UIText _playerGuildNameText;

	private UIText _changeNumText;

	private UIText _rankNumText;

	private UIText _numText;

	private UIText _titleText;

	private UIText _currentRankText;

	private UIText _countryText;

	private UIText _globalText;

	private UIText _lastTimeText;

	private UIText _guildNameText;

	private UIText _guildMemberNumText;
	/// <summary>
	/// Shared empty-state text used by every category; each path that shows it sets its own message
	/// first.
	/// </summary>
	private UIText _groupEmptyText;

	private Image _guildIcon;

	private Image _arrowImage;

	private Image _playerGuildIcon;
	private Image _bottomBG;

	private Image _flagImage;

	private Image _flagCuntryImage;

	private ScrollRect _scrollView;

	private ScrollRect _leftBtnScrollView;

	private GameObject _rankItemObj;

	private GameObject _playHeadObj;

	private GameObject _guildObj;

	private GameObject _buttonListObj;

	/// <summary>
	/// Backing fields for the two selection properties below. Set them only through the properties,
	/// so the previous button's sprite is restored.
	/// </summary>
	private UIButton _currentTopButton;

	private UIButton _currentAreaButton;

	private UIButton _currentLeftSelectButton;

	private TableView _tableView;

	private PlayerHeadCard _playerHead;

	/// <summary>
	/// 0 for the current season and 1 for the last. ChangeRank, RefreshPlayerInfo, ChangeRankType
	/// and ClickInfoButton pick texts and data by it.
	/// </summary>
	private int _sortType;

	/// <summary>
	/// Holds a top-tab code from 0 to 5, equal to the BtnName value of that tab.
	/// GetCellForRowInTableView chooses the cell type and list from it.
	/// </summary>
	private int _rankType;

	/// <summary>
	/// The player's or guild's own rank, as set by RefreshPlayerInfo or RefreshBottomInfo. A value
	/// of 0 or -1 means there is none, and ClickBottomBG then does nothing.
	/// </summary>
	private int _currentRankNum;

	private UIText _currentTopBtnText;

	/// <summary>
	/// Row count reported to the table. It must equal the size of the list that
	/// GetCellForRowInTableView reads for the current _rankType.
	/// </summary>
	private int _row;

	private int _rowCount;

	private const int LADDER_GLOBAL_RANK = 0;

	private const int LADDER_COUNTRY_RANK = 1;

	private const int CURRENT_SEASON_RANK = 0;

	private const int LAST_SEASON_RANK = 1;

	/// <summary>
	/// GROUP_LADDER_RANK through GUILD_EXPEDITION_RANK equal the BtnName values of the six top
	/// tabs.
	/// </summary>
	private const int GROUP_LADDER_RANK = 0;

	private const int GLOBAL_LADDER_RANK = 1;

	private const int GUILD_LADDER_RANK = 2;

	private const int CHALLENGE_LADDER_RANK = 3;

	private const int TURNAMENT_LADDER_RANK = 4;

	private const int GUILD_EXPEDITION_RANK = 5;

	private LadderVo _ladderVo;

	private LadderActivatedViewModel _ladderViewModel;

	private RankListViewModel _viewModel;

	/// <summary>
	/// Player list shown for the non-guild categories. It points at one of the cached lists below
	/// or at a fetched tournament or challenge list.
	/// </summary>
	private List<RankPlayerVO> _currentData;

	/// <summary>
	/// Per-season caches of fetched lists, reused by ChangeCountry and OnEnter instead of asking
	/// the view model again. OnExitComplete sets them to null, so the next opening fetches fresh
	/// data.
	/// </summary>
	private List<RankPlayerVO> _pvpGlobalRankVos;

	private List<RankPlayerVO> _lastSesonGlobalRankVos;

	private List<RankPlayerVO> _pvpGroupRankVos;

	private List<RankPlayerVO> _lastSeasonGroupRankVos;

	/// <summary>
	/// Guild list the table reads while _rankType is 2; it points at one of the two guild caches
	/// below.
	/// </summary>
	private List<RankGuildVO> _guildRankVos;

	private List<RankGuildVO> _currentSeasonGuildRankVos;

	private List<RankGuildVO> _lastSeasonGuildRankVos;

	private TwitchTournamentData _twitchTournamentData;

	/// <summary>
	/// Code of the country chosen for the country ranking. RefreshPlayerInfo compares it with the
	/// actor's own code to decide whether the player's rank is shown.
	/// </summary>
	private string _currentCountryCode;

	/// <summary>
	/// Picks the current season over the last one in ChangeCountry; the click handlers set it
	/// before they call that method.
	/// </summary>
	private bool _isCurrentSeason;

	private RankListCell _tableViewCell;

	private GuildRankItem _guildRankItem;

	public Image topImage;

	private float _offset;

	private UIText _groupLevel;

	/// <summary>
	/// True while the layout is shifted for guild, guild expedition or tournament. It makes
	/// UIChangeForGuild apply the shift, and its undo, only once each.
	/// </summary>
	private bool _bUIChange = false;

	private List<RankPlayerVO> _weeklyChallengeRankVos;

	/// <summary>
	/// Pool of left-side items for weekly events, reused and trimmed by
	/// UpdateLeftUIFromWeeklyEvent.
	/// </summary>
	private List<ChallengeBtnItem> _leftBtnList;

	private List<WeeklyEventInfo> _weeklyEventInfoVos;

	/// <summary>
	/// Event requested when no challenge data is held; it stays 0 until an event list has been
	/// shown.
	/// </summary>
	private long _curEventId = 0;

	private ChallengeBtnItem _curChallengeBtnItem;

	private WeeklyEventInfo _curWeeklyEventInfo;

	private WeeklyEventVo _curWeeklyEventVo;

	/// <summary>
	/// Scroll view offsets as laid out in the prefab, saved in InitComponent so later layout
	/// changes can be undone.
	/// </summary>
	private Vector2 _oldRectTransformOffsetMin;
	private Vector2 _oldRectTransformOffsetMax;

	/// <summary>
	/// Set by ShowGuildExpeditionRank and read by row index in GetCellForRowInTableView.
	/// </summary>
	private GuildExpeditionSeasonRankingResultVO _guildExpeditionSeasonRanking = null;
	/// <summary>
	/// Setting this restores the previous tab's sprite and smaller text style, then highlights the
	/// new tab. It also puts the scroll view's left and bottom offsets back to their saved values,
	/// undoing the left-offset change made for an empty challenge list. The value must not be null,
	/// because the setter reads its first child's UIText.
	/// </summary>
	private UIButton CurrentTopSelectButton
    {
        get
        {
            return _currentTopButton;
		}
		set
		{
			if (_currentTopButton != null)
			{
				UIUtils.SetSprite(_currentTopButton.GetComponent<Image>(), "button_paging_1");
				_currentTopBtnText.StyleType = UITextStyleType.Heading6;
				_currentTopBtnText.resizeTextMaxSize = 23;
			}
			_currentTopButton = value;
			_currentTopBtnText = _currentTopButton.transform.GetChild(0).GetComponent<UIText>();
			UIUtils.SetSprite(_currentTopButton.GetComponent<Image>(), "button_paging_2");
			_currentTopBtnText.StyleType = UITextStyleType.Heading1;
			_currentTopBtnText.resizeTextMaxSize = 28;
			_scrollView.GetComponent<RectTransform>().offsetMin = new Vector2(_oldRectTransformOffsetMin.x, _oldRectTransformOffsetMin.y);
		}
	}

    /// <summary>
    /// Gives the previous left button its normal sprite back and gives the new one the selected
    /// sprite. The value must not be null.
    /// </summary>
    private UIButton CurrentLeftSelectButton
    {
        get
        {
            return _currentLeftSelectButton;
		}
		set
		{
			if (_currentLeftSelectButton != null)
			{
				UIUtils.SetSprite(_currentLeftSelectButton.GetComponent<Image>(), "actor_levelUp_item_bg_01");
            }
			_currentLeftSelectButton = value;
			UIUtils.SetSprite(_currentLeftSelectButton.GetComponent<Image>(), "rank_button_02");
		}
	}

	/// <summary>
	/// On devices flagged as iPhone X, this creates a translucent sliced overlay stretched over the
	/// whole dialog and sets _offset to 72, which OnEnter uses as the side inset. The view model
	/// references are fetched after InitComponent, so nothing in InitComponent may use them.
	/// </summary>
	public override void Init()
	{
		base.Init();
		if (APIGame.viewManager.isIphoneX)
		{
			_offset = 72f;
			GameObject ImageObject = new GameObject();
			topImage = ImageObject.AddComponent<Image>();
			topImage.name = "TopSlicingImage";
			// An alpha of 58 out of 255 keeps the overlay faint, and turning off raycastTarget
			// lets clicks pass through it.
			topImage.color = new Color32(0xff, 0xff, 0xff, 58);
			topImage.raycastTarget = false;
			UIUtils.SetSprite(topImage , "TopImageiphoneX");
			topImage.type = Image.Type.Sliced;
			var iRect = topImage.GetComponent<RectTransform>();
			// SetParent with false keeps the local values, and the zero-to-one anchors stretch the
			// overlay over its parent.
			iRect.SetParent(transform, false);
            iRect.anchorMax = Vector2.one;
			iRect.anchorMin = Vector2.zero;	
		}

		this.InitComponent();
		this._viewModel = APIGame.viewModelManager.rankListViewModel;
		this._ladderViewModel = APIGame.viewModelManager.ladderActivatedViewModel;
	}

	/// <summary>
	/// Binds widgets by fixed indexes into the prefab's uiComponents arrays, so reordering the
	/// prefab's lists shifts every binding. Both cell templates get their component added here, are
	/// kept under uiComponents and are hidden, so only the clones made by GetCellForRowInTableView
	/// appear in the table.
	/// </summary>
	private void InitComponent()
	{
		this._closeButton = (uiComponents.buttons[2] as UIButton);
		this._topButton = (uiComponents.buttons[4] as UIButton);
		this._countryButton = (uiComponents.buttons[5] as UIButton);
		this._globalButton = (uiComponents.buttons[6] as UIButton);
		this._changeCountry = (uiComponents.buttons[7] as UIButton);
		this._infoButton = (uiComponents.buttons[9] as UIButton);
		this._playerNameText = (uiComponents.texts[3] as UIText);
		this._playerGuildNameText = (uiComponents.texts[4] as UIText);
		this._changeNumText = (uiComponents.texts[5] as UIText);
		this._rankNumText = (uiComponents.texts[6] as UIText);
		this._numText = (uiComponents.texts[7] as UIText);
		this._titleText = (uiComponents.texts[8] as UIText);
		this._currentRankText = (uiComponents.texts[9] as UIText);
		this._currentRankText.text = APIGame.LOC_TEXT("RANK_LIST_004");
		this._countryText = (uiComponents.texts[10] as UIText);
		this._countryText.text = APIGame.LOC_TEXT("PLAYERINFO_013");
		this._globalText = (uiComponents.texts[11] as UIText);
		this._globalText.text = APIGame.LOC_TEXT("RANK_LIST_006");
		this._guildNameText = (uiComponents.texts[13] as UIText);
		this._guildMemberNumText = (uiComponents.texts[14] as UIText);
		this._lastTimeText = (uiComponents.texts[15] as UIText);
		this._groupEmptyText = (uiComponents.texts[18] as UIText);
		this._groupLevel = (uiComponents.texts[19] as UIText);
		this._guildIcon = uiComponents.images[0];
		this._arrowImage = uiComponents.images[1];
		this._playerGuildIcon = uiComponents.images[2];
		this._bottomBG = uiComponents.images[3];
		this._flagImage = uiComponents.images[4];
		this._flagCuntryImage = uiComponents.images[5];
		this._scrollView = uiComponents.scrollRects[0];
		// The TableView is added at run time to the first scroll rect, and this class drives it as
		// its data source.
		this._tableView = this._scrollView.gameObject.AddComponent<TableView>();
		// Saved before any layout change; CurrentTopSelectButton and UpdateUIFromChallengeDate
		// rely on these originals.
		this._oldRectTransformOffsetMin = _scrollView.GetComponent<RectTransform>().offsetMin;
		this._oldRectTransformOffsetMax = _scrollView.GetComponent<RectTransform>().offsetMax;
		this._rankItemObj = uiComponents.objs[0];
		this._tableViewCell = this._rankItemObj.AddComponent<RankListCell>();
		this._tableViewCell.transform.SetParent(this.uiComponents.transform);
		this._tableViewCell.gameObject.SetActive(false);
		this._playHeadObj = uiComponents.objs[1];
		this._playerHead = this._playHeadObj.AddComponent<PlayerHeadCard>();
		this._playerHead.Initialize();
		this._guildObj = uiComponents.objs[2];
		this._guildRankItemObj = uiComponents.objs[3];
		this._guildRankItem = this._guildRankItemObj.AddComponent<GuildRankItem>();
		this._guildRankItem.transform.SetParent(this.uiComponents.transform);
		this._guildRankItem.gameObject.SetActive(false);
		this._topBgObj = uiComponents.objs[4];
		this._buttonListObj = uiComponents.objs[5];
		// The change-country button swaps to its child's sprite while pressed;
		// default(SpriteState) leaves every other sprite state empty.
		Image iamge = this._changeCountry.transform.GetChild(0).gameObject.GetComponent<Image>();
		_changeCountry.transition = Selectable.Transition.SpriteSwap;
		SpriteState spriteState;
		spriteState = default(SpriteState);
		spriteState.pressedSprite = iamge.sprite;
		_changeCountry.spriteState = spriteState;
		this._leftBtnScrollView = uiComponents.scrollRects[1];
		this._challengeBtnItemObj = uiComponents.objs[6];
		this._areaButtonListObj = uiComponents.objs[7];
		// Runs last because AddListener and OnEnter need the button dictionaries built here.
		this.InitTopBtn();
		this.InitLeftBtn();
	}
	private void InitTopBtn()
	{
		GameObject btnObj = uiComponents.objs[8];
		TopBtnDicts = new Dictionary<BtnName, BtnStruct>();
		InitBtn(btnObj, TopBtns, TopBtnDicts);
	}
	private void InitLeftBtn()
	{
		GameObject btnObj = uiComponents.objs[9];
		LeftBtnDicts = new Dictionary<BtnName, BtnStruct>();    
		InitBtn(btnObj,LeftBtns,LeftBtnDicts);
		
	}
	/// <summary>
	/// Clones the template once per entry under the template's parent, links the clone to its
	/// BtnStruct and shows it. The template itself is left as it was. Keys must be distinct,
	/// because Dictionary.Add throws on a duplicate key.
	/// </summary>
	private void InitBtn(GameObject btnObj, RankListView.BtnStruct[] btns, Dictionary<BtnName, BtnStruct> dicts)
	{
		for (int i = 0; i < btns.Length; i++)
		{
			var obj = GameObject.Instantiate<GameObject>(btnObj, btnObj.transform.parent);
			btns[i].btn = obj.GetComponent<UIButton>();
			btns[i].btntext = obj.transform.GetChild(0).GetComponent<UIText>();
			btns[i].btntext.text = btns[i].text;
			obj.SetActive(true);
			dicts.Add(btns[i].key, btns[i]);
		}
	}
	/// <summary>
	/// Guild and guild expedition rows use GuildRankItem; every other category uses RankListCell. A
	/// cell is reused from the table when one with the template's identifier is free; otherwise it
	/// is cloned from the template and initialised once. RefreshTopButton runs on every request,
	/// which keeps the scroll-to-top button in step with the content position.
	/// </summary>
	public TableViewCell GetCellForRowInTableView(TableView tableView, int row)
	{
		Log.Debug("************************************_row_row_row_row_row ", row, " _r" + this._row);

		if (_rankType != (int)BtnName.GuildBtn && _rankType != (int)BtnName.GuildExpeditionBtn)
		{
			RankListCell rankListCell = tableView.GetReusableCell(this._tableViewCell.reuseIdentifier) as RankListCell;
			if (rankListCell == null)
			{
				// The clone comes from a hidden template, so it must be activated and initialised
				// before RefreshCell is called.
				rankListCell = UnityEngine.Object.Instantiate<RankListCell>(this._tableViewCell);
				rankListCell.transform.localScale = Vector3.one;
				rankListCell.gameObject.SetActive(true);
				rankListCell.InitComponent();
			}
			RefreshTopButton();
			rankListCell.name = "GuildMemberCell" + row;
			// The third argument to RefreshCell is the column label: one text for challenge, one
			// for tournament, and RANK_LIST_003 for the ladders.
			string text = null;
			if (_rankType == (int)BtnName.ChallengeBtn)
			{
				text = APIGame.LOC_TEXT("RANK_LIST_026");
			}
			else if (this._rankType == (int)BtnName.TurnamentBtn)
			{
				text = APIGame.LOC_TEXT("LADDER_TEXT_03");
			}
			else
			{
				text = APIGame.LOC_TEXT("RANK_LIST_003");
			}
			// A row past the end of _currentData leaves the reused cell showing whatever it held
			// before.
			if (this._currentData != null && row < this._currentData.Count)
			{
				rankListCell.RefreshCell(this._currentData[row], this._sortType, text);
			}
			return rankListCell;
		}
		else
		{
			GuildRankItem guildRankItem = tableView.GetReusableCell(this._guildRankItem.reuseIdentifier) as GuildRankItem;
			if (guildRankItem == null)
			{
				guildRankItem = UnityEngine.Object.Instantiate<GuildRankItem>(this._guildRankItem);
				guildRankItem.transform.localScale = Vector3.one;
				guildRankItem.gameObject.SetActive(true);
				guildRankItem.InitComponent();
			}
			RefreshTopButton();
			if ( _rankType == (int)BtnName.GuildBtn )
			{
				guildRankItem.name = "GuildRankItem" + row;
				guildRankItem.sortTypeText.text = APIGame.LOC_TEXT( "RANK_LIST_011" );
				if ( this._guildRankVos != null && row < this._guildRankVos.Count )
				{
					guildRankItem.RefreshCell( this._guildRankVos[row] );
				}
			}
			else if ( _rankType == (int)BtnName.GuildExpeditionBtn )
			{
				guildRankItem.name = "GuildExpeditionRankItem" + row;
				guildRankItem.sortTypeText.text = APIGame.LOC_TEXT( "RANK_LIST_029" );
				// Indexed directly. This relies on _row having been set from rankings.Count in
				// ShowGuildExpeditionRank.
				guildRankItem.RefreshCell( this._guildExpeditionSeasonRanking.rankings[row] );
			}
			return guildRankItem;
		}
	}
    /// <summary>
    /// Order matters here. Guild tabs follow whether the actor has a guild, and HideUIFromBraleZa
    /// sets the challenge and tournament tabs. The data object's type then picks the opening
    /// category. Only after that are the tournament and ladder tabs shown or hidden again, so those
    /// later settings decide their final state.
    /// </summary>
    public override void OnEnter()
    {
        base.OnEnter();
		if (APIGame.viewManager.isIphoneX)
		{
			var rectTransform = GetComponent<RectTransform>();		
			// The dialog is inset by _offset on both sides, and the overlay is pushed back out by
			// the same amount so it still spans the full width. For example, the view moves 72 in
			// from each edge and the overlay reaches 72 beyond. Moving the overlay to the last
			// sibling draws it over the other children.
			rectTransform.offsetMax = new Vector2(-_offset, 0);
			rectTransform.offsetMin = new Vector2(_offset,0);
			var imageRect = topImage.GetComponent<RectTransform>();
			imageRect.SetAsLastSibling();
			imageRect.offsetMax = new Vector2(_offset, 0);
			imageRect.offsetMin = new Vector2(-_offset, 0);
		}
		if (GameData.actor.guild == null)
		{
			TopBtnDicts[BtnName.GuildBtn].btn.gameObject.SetActive(false);
			TopBtnDicts[BtnName.GuildExpeditionBtn].btn.gameObject.SetActive(false);
		}
		else
		{
			TopBtnDicts[BtnName.GuildBtn].btn.gameObject.SetActive(true);
			TopBtnDicts[BtnName.GuildExpeditionBtn].btn.gameObject.SetActive(true);
		}
		_areaButtonListObj.SetActive(true);
		_buttonListObj.SetActive(true);
        
        this.HideUIFromBraleZa();
        
		// A player list opens the ladder. The group ranking is shown when it has rows and
		// GetPlayGroupStatus is not 1; otherwise the global list passed in as data is shown.
		if (data is List<RankPlayerVO>){    
			Action<List<RankPlayerVO>> action = (ranking) => {
                if (ranking.Count != 0 && _viewModel.GetPlayGroupStatus() != 1)
                {
					_currentData = _pvpGroupRankVos = ranking;
					_rankType = 0;
					CurrentLeftSelectButton = LeftBtnDicts[BtnName.Group_Current].btn;
					CurrentTopSelectButton = TopBtnDicts[BtnName.GroupTipBtn].btn;
					_groupLevel.gameObject.SetActive(true);
					_groupLevel.text = APIGame.LOC_TEXT("LADDER_GROUP_CURRENT_LEVEL",_viewModel.myGroupGrade);
				}
				else
				{
 
					// This branch uses the data list, not the ranking argument, so an empty group
					// list falls back to the global ranking that opened the dialog.
					_currentData = _pvpGlobalRankVos = data as List<RankPlayerVO>;
					_rankType = 1;
					CurrentLeftSelectButton = LeftBtnDicts[BtnName.Global_Current].btn;
					CurrentTopSelectButton = TopBtnDicts[BtnName.GlobalTipBtn].btn;
					_groupLevel.gameObject.SetActive(false);
				}
				_isCurrentSeason = true;
				// _row is set before the data source is assigned, so the table reads the right
				// count.
				this._row = _currentData.Count;
                _tableView.dataSource = this;
                _sortType = 0;
                _currentAreaButton = _globalButton;
                _currentAreaButton.transform.GetChild(0).gameObject.SetActive(true);
                SetCurrentCountry(GameData.actor.actorCountry);
                RefreshPlayerInfo(this._sortType, 0, this._rankType);
				UpdateLastTime();

				// When the actor's season id is 1, the two Last buttons are hidden;
				// RefreshLeftButton applies the same rule.
				if (this._viewModel.actorPvpLadderDashboard.actorSeason.id == 1)
				{
					LeftBtnDicts[BtnName.Global_Last].btn.gameObject.SetActive(false);
					LeftBtnDicts[BtnName.Group_Last].btn.gameObject.SetActive(false);
				}
				RefreshLeftButton(this._rankType);
				UIChangeForGuild(_rankType);
			};   
            // Group rankings are reused when cached; otherwise they are fetched for the
            // dashboard's season and handled by the same action.
            if(_pvpGroupRankVos != null)
            {
                action(_pvpGroupRankVos);
            }else
            {
                _viewModel.GetGroupRankList(GameData.initialBean.pvpDashboard.actorSeason.id, true, false, action);
            }
        }
		else if (data is List<RankGuildVO>)
		{
			// A guild list opens the guild tab on the current season. Because ClickGuild receives
			// null, its same-button check passes, and with _sortType 0 it takes the current-season
			// path and uses the list cached here.
			_currentSeasonGuildRankVos = data as List<RankGuildVO>;
			this._sortType = 0;
			UpdateLastTime();
			ClickGuild(null);
		}
		else if (data is WeeklyEventVo)
		{
			// A weekly event opens the challenge tab. The country is set first, so ClickCountry
			// later asks for the actor's country.
			SetCurrentCountry(GameData.actor.actorCountry);
			UpdateLastTime();
			WeeklyChallenge(data as WeeklyEventVo);
		}
		else if (data is TwitchTournamentData)
		{
			SetCurrentCountry(GameData.actor.actorCountry);
			TwitchTournament(data as TwitchTournamentData);
			UpdateLastTime();
		}
		// The tournament tab is shown only once a code has been entered. This runs after
		// HideUIFromBraleZa, so it overrides that method's choice for this tab.
		TwitchTournamentStateVO twitchTournamentStateVo = APIGame.viewModelManager.activityChallengeViewModel.GetTwitchTournamentStateVo();
		if (twitchTournamentStateVo == null || !twitchTournamentStateVo.codeEntered)
		{
			TopBtnDicts[BtnName.TurnamentBtn].btn.gameObject.SetActive(false);
		}
		else
		{
			TopBtnDicts[BtnName.TurnamentBtn].btn.gameObject.SetActive(true);
		}

        // In trial mode both ladder tabs are hidden; otherwise they are shown.
        if (APIGame.viewModelManager.ladderActivatedViewModel.IsTrailMode()) 
        {
            TopBtnDicts[BtnName.GroupTipBtn].btn.gameObject.SetActive(false);
            TopBtnDicts[BtnName.GlobalTipBtn].btn.gameObject.SetActive(false);
        }else 
        {
            TopBtnDicts[BtnName.GroupTipBtn].btn.gameObject.SetActive(true);
            TopBtnDicts[BtnName.GlobalTipBtn].btn.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Hides the challenge and tournament tabs for the isBraleza channel and shows them otherwise;
    /// OnEnter later sets the tournament tab again.
    /// </summary>
    private void HideUIFromBraleZa()
    {
        var isShowHollyTest = !GameConfig.Channel.isBraleza;
        TopBtnDicts[BtnName.ChallengeBtn].btn.gameObject.SetActive(isShowHollyTest);
        TopBtnDicts[BtnName.TurnamentBtn].btn.gameObject.SetActive(isShowHollyTest);
    }
	/// <summary>
	/// Shows the tournament ranking from data, which may be null. RefreshLeftButton gives the left
	/// button the tournament title, and UIChangeForGuild switches the header to the player layout.
	/// The empty-state text tells a missing tournament apart from an empty player list.
	/// </summary>
	private void TwitchTournament(TwitchTournamentData data)
	{
		_twitchTournamentData = data;
		_buttonListObj.SetActive(true);
		CurrentTopSelectButton = TopBtnDicts[BtnName.TurnamentBtn].btn;
		_rankType = (int)BtnName.TurnamentBtn;
		RefreshLeftButton(_rankType);
		ChangeRank(_rankType);
		UIChangeForGuild(_rankType);
		// The tournament branch of RefreshPlayerInfo shows the global rank and ladder score and
		// does not read the region argument.
		RefreshPlayerInfo(this._sortType, 4, this._rankType);
		_currentData = _twitchTournamentData != null ? _twitchTournamentData.rankPlayerVOs : null;

		// With no list, _row becomes 0, so the table shows no rows and the empty text below takes
		// over.
		this._row = this._currentData != null ? this._currentData.Count : 0;
		_scrollView.verticalNormalizedPosition = 1f;
		_tableView.dataSource = this;
		
		_topButton.gameObject.SetActive(false);
		
		if (_twitchTournamentData != null && _twitchTournamentData.rankPlayerVOs != null && _twitchTournamentData.rankPlayerVOs.Count != 0)
		{
			_groupEmptyText.gameObject.SetActive(false);
		}
		else
		{
			// For example, a tournament that is present with an empty list gives RANK_LIST_024,
			// while missing data or a missing tournament gives ACTIVITY_VIEW_035.
			if (_twitchTournamentData == null)
			{
				_groupEmptyText.text = APIGame.LOC_TEXT("ACTIVITY_VIEW_035");
			}
			else if (_twitchTournamentData.tournament == null)
			{
				_groupEmptyText.text = APIGame.LOC_TEXT("ACTIVITY_VIEW_035");
			}
			else if (_twitchTournamentData.rankPlayerVOs == null)
			{
				_groupEmptyText.text = APIGame.LOC_TEXT("RANK_LIST_024");
			}
			else if (_twitchTournamentData.rankPlayerVOs.Count == 0)
			{
				_groupEmptyText.text = APIGame.LOC_TEXT("RANK_LIST_024");
			}
			_groupEmptyText.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Switches to the challenge tab and hides the season button list; RefreshLeftButton with code
	/// 3 shows the event scroll list instead. Data already held is drawn at once; otherwise the
	/// ranking for _curEventId is fetched and drawn in the callback. UpdateLastTime runs after the
	/// UI update, so it sees the new _curWeeklyEventVo and may show the countdown again.
	/// </summary>
	private void WeeklyChallenge(WeeklyEventVo data)
	{
		_curWeeklyEventVo = data;
	
		_buttonListObj.SetActive(false);
		CurrentTopSelectButton = TopBtnDicts[BtnName.ChallengeBtn].btn;
		_rankType = (int)BtnName.ChallengeBtn;
		RefreshLeftButton(_rankType);
		ChangeRank(_rankType);
		UIChangeForGuild(_rankType);
        
		if (_curWeeklyEventVo != null) 
        {
			UpdateUIFromChallengeDate(_curWeeklyEventVo);
	        UpdateLastTime();
        }
        else
        {
		    _viewModel.GetWeeklyChallengeRank(false, _curEventId, (vo) => 
                {
                    _curWeeklyEventVo = vo;
				    UpdateUIFromChallengeDate(_curWeeklyEventVo);
	                UpdateLastTime();
                });
        }
	}

	/// <summary>
	/// Points the table at the event's players, rebuilds the left event list and records the event
	/// id; data.rankPlayerVO must not be null. On an empty list the empty text replaces the
	/// countdown. With no events at all, the scroll view's left offset is changed until
	/// CurrentTopSelectButton restores it.
	/// </summary>
	private void UpdateUIFromChallengeDate(WeeklyEventVo data)
	{
		_currentData = data.rankPlayerVO;
		this._row = this._currentData.Count;
		_scrollView.verticalNormalizedPosition = 1f;
		_tableView.dataSource = this;
        // List.Sort works in place on data.events. Negating CompareTo puts the latest end time
        // first, so end times 100, 300 and 200 become 300, 200, 100.
        data.events.Sort((x, y) => {return -x.endTime.CompareTo(y.endTime);});
		UpdateLeftUIFromWeeklyEvent(data.events, data.eventId);
		_curEventId = data.eventId;
		RefreshPlayerInfo(this._sortType, 0, this._rankType);
		if (_currentData.Count <= 0)
		{
			_groupEmptyText.gameObject.SetActive(true);
			_lastTimeText.gameObject.SetActive(false);
			if (_weeklyEventInfoVos == null || _weeklyEventInfoVos.Count == 0) {
				_scrollView.GetComponent<RectTransform>().offsetMin = new Vector2(_oldRectTransformOffsetMax.x, _oldRectTransformOffsetMin.y);
            }
			_groupEmptyText.text = APIGame.LOC_TEXT("RANK_LIST_024");
		}
		else
		{
			_groupEmptyText.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Reuses pooled items for the first entries, creates new ones when the list grows and destroys
	/// the surplus from the end. For example, with 5 pooled items and 3 events, items 4 and then 3
	/// are destroyed and removed. A reused item keeps the id and callback it was given at creation,
	/// and only its texts and selection change. The item whose id matches curEventId becomes
	/// _curChallengeBtnItem.
	/// </summary>
	private void UpdateLeftUIFromWeeklyEvent(List<WeeklyEventInfo> data, long curEventId)
	{
		_weeklyEventInfoVos = data;
		_curEventId = curEventId;
		if ( this._leftBtnList == null )
		{
			this._leftBtnList = new List<ChallengeBtnItem>();
		}
		for (int i = 0; i < data.Count; i++)
		{
			WeeklyEventInfo weeklyEventInfo = data[i];
			bool isCurSelect = ((curEventId == weeklyEventInfo.id) ? true : false);
			// Each label reads one text while the event's endTime is later than the server time
			// and another once that time has passed.
			string text = (weeklyEventInfo.endTime > TimeUtil.ServerMilliseconds) ? APIGame.LOC_TEXT("RANK_LIST_022") : APIGame.LOC_TEXT("RANK_LIST_023");
            ChallengeBtnItem challengeBtnItem;
			if (i < this._leftBtnList.Count)
			{
				this._leftBtnList[i].InitUI(text, weeklyEventInfo.name, isCurSelect);
				challengeBtnItem = this._leftBtnList[i];
			}
			else
			{
				GameObject value = GameObject.Instantiate<GameObject>(this._challengeBtnItemObj , this._leftBtnScrollView.content);
                challengeBtnItem = value.AddComponent<ChallengeBtnItem>();
				value.SetActive(true);
				challengeBtnItem.InitComment(weeklyEventInfo.id, this.OnClickWeeklyChallengeLeftBtn);
				challengeBtnItem.InitUI(text, weeklyEventInfo.name, isCurSelect);
				this._leftBtnList.Add(challengeBtnItem);
			}
			if (isCurSelect)
			{
				this._curWeeklyEventInfo = weeklyEventInfo;
                this._curChallengeBtnItem = challengeBtnItem;
			}
		}
		for (int i = this._leftBtnList.Count - 1; i >= data.Count; i--)
		{
			UnityEngine.Object.Destroy(this._leftBtnList[i].gameObject);
			this._leftBtnList.Remove(this._leftBtnList[i]);
		}
	}

    /// <summary>
    /// The selection highlight moves only after the fetch answers, and _curChallengeBtnItem must
    /// already be set. WeeklyChallenge then redraws the list and the countdown from the new data.
    /// </summary>
    private void OnClickWeeklyChallengeLeftBtn(long eventId, ChallengeBtnItem challengeBtnItem)
    {
		_viewModel.GetWeeklyChallengeRank(false, eventId, (WeeklyEventVo dataVo) =>
		{
            this._curChallengeBtnItem.SetSelectSelf(false);
			this._curChallengeBtnItem = challengeBtnItem;
            this._curChallengeBtnItem.SetSelectSelf(true);
			WeeklyChallenge(dataVo);
		});
    }

	/// <summary>
	/// Shows a countdown to the end of the current weekly event when the challenge tab has one, and
	/// otherwise to the end of the actor's ladder season. A running tick is stopped before a new
	/// one starts, so repeated calls restart RefreshLaseTime rather than adding another. Once the
	/// end has passed, the tick is stopped and the ended state is shown instead.
	/// </summary>
	private void UpdateLastTime()
	{
		if (_rankType == (int)BtnName.ChallengeBtn && _curWeeklyEventVo != null && _curWeeklyEventVo.GetCurWeeklyEventVo() != null)
		{
			_lastTimeText.gameObject.SetActive(true);
			var thisWEventInfo = _curWeeklyEventVo.GetCurWeeklyEventVo();
			if (thisWEventInfo.endTime - TimeUtil.ServerMilliseconds > 0)
			{
				_lastTimeText.text = APIGame.LOC_TEXT("RANK_LIST_025", TimeUtil.FormatCountdown(thisWEventInfo.endTime - TimeUtil.ServerMilliseconds));
				TickUtil.StopPerSecondTick(RefreshLaseTime);
				TickUtil.TickPerSecond(RefreshLaseTime);
			}
			else
			{
				TickUtil.StopPerSecondTick(RefreshLaseTime);
				_lastTimeText.gameObject.SetActive(false);
				// The event has ended, so its left item is relabelled with the ended text.
				_curChallengeBtnItem.SetTitleText(APIGame.LOC_TEXT("RANK_LIST_023"));
			}
		}
		else
		{
			ActorPvpLadderDashboard dashboard = GameData.initialBean.pvpDashboard;
			if (dashboard != null && dashboard.actorSeason != null && dashboard.actorSeason.endTime - TimeUtil.ServerMilliseconds > 0)
			{
				_lastTimeText.text = APIGame.LOC_TEXT("LADDER_TEXT_52", TimeUtil.FormatCountdown(dashboard.actorSeason.endTime - TimeUtil.ServerMilliseconds));
				TickUtil.StopPerSecondTick(RefreshLaseTime);
				TickUtil.TickPerSecond(RefreshLaseTime);
			}
			else
			{
				TickUtil.StopPerSecondTick(RefreshLaseTime);
				_lastTimeText.text = APIGame.LOC_TEXT("LADDER_TEXT_22");
			}
		}
	}

	/// <summary>
	/// Called each second, it takes the same branch as UpdateLastTime for the current _rankType.
	/// The remaining time is clamped to 0 and the tick is stopped when it runs out, so the ended
	/// state is drawn once and not repeated.
	/// </summary>
	private void RefreshLaseTime()
	{
		if (_rankType == (int)BtnName.ChallengeBtn && _curWeeklyEventVo != null && _curWeeklyEventVo.GetCurWeeklyEventVo() != null)
		{
            _lastTimeText.gameObject.SetActive(true);
			var thisWEventInfo = _curWeeklyEventVo.GetCurWeeklyEventVo();
			long lastTime = thisWEventInfo.endTime - TimeUtil.ServerMilliseconds;
			if (lastTime <= 0)
			{
				lastTime = 0;
				TickUtil.StopPerSecondTick(RefreshLaseTime);
			}
			if (lastTime == 0)
			{
				_lastTimeText.gameObject.SetActive(false);
			}
			else
			{
				_lastTimeText.text = APIGame.LOC_TEXT("RANK_LIST_025", TimeUtil.FormatCountdown(lastTime));
			}
		} else {
			ActorPvpLadderDashboard dashboard = GameData.initialBean.pvpDashboard;
			long lastTime = dashboard.actorSeason.endTime - TimeUtil.ServerMilliseconds;
			if (lastTime <= 0)
			{
				lastTime = 0;
				TickUtil.StopPerSecondTick(RefreshLaseTime);
			}
			if (lastTime == 0)
			{
				_lastTimeText.text = APIGame.LOC_TEXT("LADDER_TEXT_22");
			}
			else
			{
				_lastTimeText.text = APIGame.LOC_TEXT("LADDER_TEXT_52", TimeUtil.FormatCountdown(lastTime));
			}
		}
	}

	/// <summary>
	/// Keeps the country code for country ranking requests and shows that country's flag in
	/// _flagImage.
	/// </summary>
	private void SetCurrentCountry(Country country)
	{
		_currentCountryCode = country.countryCode;
		UIUtils.SetSprite(_flagImage, country.icon);
	}

	/// <summary>
	/// Once the enter transition has finished, scrolls to the top and reassigns the data source.
	/// </summary>
	public override void OnEnterComplete()
	{
		base.OnEnterComplete();
		this._scrollView.verticalNormalizedPosition = 1f;
		this._tableView.dataSource = this;
	}

	/// <summary>
	/// Clears the ladder and guild season caches so the next opening fetches again, hides the
	/// selected area marker and stops the countdown tick. Guild expedition, tournament and weekly
	/// challenge data are not cleared here.
	/// </summary>
	public override void OnExitComplete()
	{
		base.OnExitComplete();
		if (this._currentAreaButton != null)
		{
			this._currentAreaButton.transform.GetChild(0).gameObject.SetActive(false);
		}
		this._pvpGlobalRankVos = null;
		this._lastSesonGlobalRankVos = null;
		this._pvpGroupRankVos = null;
		this._lastSeasonGroupRankVos = null;
		this._currentSeasonGuildRankVos = null;
		this._lastSeasonGuildRankVos = null;
		TickUtil.StopPerSecondTick(RefreshLaseTime);
	}

	/// <summary>
	/// Binds clicks after InitComponent has filled the dictionaries. Top tabs use
	/// UIEventTriggerInScrollRect and the other buttons use UIEventTrigger; the Turnament and
	/// Guild_Expedition left buttons get no handler. Every binding here has a matching reset in
	/// RemoveListener, so a new button must be added to both.
	/// </summary>
	public override void AddListener()
	{
		base.AddListener();
		UIEventTrigger.Get(this._closeButton).onClick = new UIEventTrigger.VoidDelegate(this.Close);
		UIEventTriggerInScrollRect.Get(TopBtnDicts[BtnName.GlobalTipBtn].btn).onClick = new UIEventTriggerInScrollRect.VoidDelegate(this.ClickPlayer);
		UIEventTriggerInScrollRect.Get(TopBtnDicts[BtnName.GuildBtn].btn).onClick = new UIEventTriggerInScrollRect.VoidDelegate(this.ClickGuild);
		UIEventTriggerInScrollRect.Get(TopBtnDicts[BtnName.GroupTipBtn].btn).onClick = new UIEventTriggerInScrollRect.VoidDelegate(this.ClickGroup);
		UIEventTrigger.Get(this.LeftBtnDicts[BtnName.Global_Current].btn).onClick = new UIEventTrigger.VoidDelegate(this.ClickLadder);
		UIEventTrigger.Get(this.LeftBtnDicts[BtnName.Global_Last].btn).onClick = new UIEventTrigger.VoidDelegate(this.ClickLastSeason);
		UIEventTrigger.Get(this.LeftBtnDicts[BtnName.Group_Current].btn).onClick = new UIEventTrigger.VoidDelegate(this.ClickPVPGroup);
		UIEventTrigger.Get(this.LeftBtnDicts[BtnName.Group_Last].btn).onClick = new UIEventTrigger.VoidDelegate(this.ClickLastSeasonPVPGroup);
		UIEventTrigger.Get(this._topButton).onClick = new UIEventTrigger.VoidDelegate(this.ClickTopButton);
		UIEventTrigger.Get(this._bottomBG).onClick = new UIEventTrigger.VoidDelegate(ClickBottomBG);
		UIEventTrigger.Get(this._globalButton).onClick = new UIEventTrigger.VoidDelegate(ClickGlobal);
		UIEventTrigger.Get(this._countryButton).onClick = new UIEventTrigger.VoidDelegate(ClickCountry);
		UIEventTrigger.Get(this._changeCountry).onClick = new UIEventTrigger.VoidDelegate(ClickChangeCountry);
		UIEventTrigger.Get(this._infoButton).onClick = new UIEventTrigger.VoidDelegate(ClickInfoButton);
		UIEventTrigger.Get(this.LeftBtnDicts[BtnName.Guild_Current].btn).onClick = new UIEventTrigger.VoidDelegate(ClickCurSeasonButton);
		UIEventTrigger.Get(this.LeftBtnDicts[BtnName.Guild_Last].btn).onClick = new UIEventTrigger.VoidDelegate(ClickLastSeasonButton);
		UIEventTriggerInScrollRect.Get(TopBtnDicts[BtnName.ChallengeBtn].btn).onClick = new UIEventTriggerInScrollRect.VoidDelegate(ClickChallengeButton);
		UIEventTriggerInScrollRect.Get(TopBtnDicts[BtnName.TurnamentBtn].btn).onClick = new UIEventTriggerInScrollRect.VoidDelegate(ClickTurnament);
		UIEventTriggerInScrollRect.Get(TopBtnDicts[BtnName.GuildExpeditionBtn].btn).onClick = new UIEventTriggerInScrollRect.VoidDelegate(ClickGuildExpedition);
		APIGame.eventManager.Register(EventNotifyType.RANK_LIST_CHANGE_COUNTRY, new Action<object>(ChangeCountry));
	}

	public override void RemoveListener()
	{
		base.RemoveListener();
		UIEventTrigger.Get(this._closeButton).onClick = null;
		UIEventTriggerInScrollRect.Get(TopBtnDicts[BtnName.GlobalTipBtn].btn).onClick = null;
		UIEventTriggerInScrollRect.Get(TopBtnDicts[BtnName.GuildBtn].btn).onClick = null;
		UIEventTriggerInScrollRect.Get(TopBtnDicts[BtnName.GroupTipBtn].btn).onClick = null;
		UIEventTrigger.Get(this.LeftBtnDicts[BtnName.Global_Current].btn).onClick = null;
		UIEventTrigger.Get(this.LeftBtnDicts[BtnName.Global_Last].btn).onClick = null;
		UIEventTrigger.Get(this.LeftBtnDicts[BtnName.Group_Current].btn).onClick = null;
		UIEventTrigger.Get(this.LeftBtnDicts[BtnName.Group_Last].btn).onClick = null;
		UIEventTrigger.Get(this._topButton).onClick = null;
		UIEventTrigger.Get(this._bottomBG).onClick = null;
		UIEventTrigger.Get(this._globalButton).onClick = null;
		UIEventTrigger.Get(this._countryButton).onClick = null;
		UIEventTrigger.Get(this._changeCountry).onClick = null;
		UIEventTrigger.Get(this._infoButton).onClick = null;
		UIEventTrigger.Get(this.LeftBtnDicts[BtnName.Guild_Current].btn).onClick = null;
		UIEventTrigger.Get(this.LeftBtnDicts[BtnName.Guild_Last].btn).onClick = null;
		UIEventTriggerInScrollRect.Get(TopBtnDicts[BtnName.ChallengeBtn].btn).onClick = null;
		UIEventTriggerInScrollRect.Get(TopBtnDicts[BtnName.TurnamentBtn].btn).onClick = null;
		UIEventTriggerInScrollRect.Get(TopBtnDicts[BtnName.GuildExpeditionBtn].btn).onClick = null;
		// Delegates made from the same instance method and target compare equal, so this fresh
		// Action matches the one registered in AddListener.
		APIGame.eventManager.UnRegister(EventNotifyType.RANK_LIST_CHANGE_COUNTRY, new Action<object>(ChangeCountry));
	}

	/// <summary>
	/// Opens the global tab. Layout, left buttons and data follow for code 1, and
	/// ChangeCountry(null, 1) loads the global list for the season in _isCurrentSeason. A repeat
	/// click on the tab already selected does nothing.
	/// </summary>
	private void ClickPlayer(GameObject go)
	{
		if (CurrentTopSelectButton.gameObject == go)
		{
			return;
		}
		// With no dashboard yet, the initial one is used and the current season is selected.
		if (_viewModel.actorPvpLadderDashboard == null)
		{
			_viewModel.actorPvpLadderDashboard = GameData.initialBean.pvpDashboard;
			_isCurrentSeason = true;
		}
		_topButton.gameObject.SetActive(false);
		CurrentTopSelectButton = TopBtnDicts[BtnName.GlobalTipBtn].btn;
		ChangeRank(1);
		_rankType = 1;
		RefreshLeftButton(_rankType);
		ChangeCountry(null, _rankType);
		UIChangeForGuild(_rankType);
		
	}

	/// <summary>
	/// Opens the group tab the same way as ClickPlayer, with code 0, so ChangeCountry loads the
	/// group list.
	/// </summary>
	private void ClickGroup(GameObject go)
	{
		if (CurrentTopSelectButton.gameObject == go)
		{
			return;
		}
		if (_viewModel.actorPvpLadderDashboard == null)
		{
			_viewModel.actorPvpLadderDashboard = GameData.initialBean.pvpDashboard;
			_isCurrentSeason = true;
		}
		_topButton.gameObject.SetActive(false);
		CurrentTopSelectButton = TopBtnDicts[BtnName.GroupTipBtn].btn;
		ChangeRank(0);
		_rankType = 0;
		RefreshLeftButton(_rankType);
		ChangeCountry(null, _rankType);
		UIChangeForGuild(_rankType);
	}

	/// <summary>
	/// Shows the current-season guild ranks, taken from the cache or fetched once and then kept.
	/// _sortType is set before ChangeRankType, which reads it for the bottom bar.
	/// </summary>
	private void ClickCurSeasonButton(GameObject go)
	{
		if (CurrentTopSelectButton.gameObject == go)
		{
			return;
		}
		if (this._currentSeasonGuildRankVos != null)
		{
			this._isCurrentSeason = true;
            this._sortType = 0;
			this._guildRankVos = this._currentSeasonGuildRankVos;
			ChangeRankType(this._sortType);
		} else {
			this._viewModel.GetCurGuildRank(delegate(List<RankGuildVO> curRankVos)
			{
				this._currentSeasonGuildRankVos = curRankVos;
				this._isCurrentSeason = true;
                this._sortType = 0;
				this._guildRankVos = this._currentSeasonGuildRankVos;
				ChangeRankType(this._sortType);
			});
		}
	}

	/// <summary>
	/// Shows the last-season guild ranks, taken from the cache or fetched once and then kept.
	/// </summary>
	private void ClickLastSeasonButton(GameObject go)
	{
		if (CurrentTopSelectButton.gameObject == go)
		{
			return;
		}
		if (this._lastSeasonGuildRankVos != null)
		{
			this._isCurrentSeason = false;
			this._sortType = 1;
			this._guildRankVos = this._lastSeasonGuildRankVos;
			ChangeRankType(this._sortType);
		}
		else
		{
			// The requested season is one below the dashboard's current season but never below 1;
			// for example, 7 asks for 6 and 1 asks for 1.
			int num = this._viewModel.actorPvpLadderDashboard.currentSeason.id;
			if (num != 1)
			{
				num--;
			}
			else
			{
				num = 1;
			}
			this._viewModel.GetLastGuildLadderRank(num, GameData.actor.id, delegate(List<RankGuildVO> lastRankVos)
			{
				this._lastSeasonGuildRankVos = lastRankVos;
				this._isCurrentSeason = false;
				this._sortType = 1;
				this._guildRankVos = this._lastSeasonGuildRankVos;
				ChangeRankType(this._sortType);
			});
		}
	}

	/// <summary>
	/// Switches to the guild tab and reopens the season last chosen by _sortType: 0 runs the
	/// current-season path and any other value the last-season one. The left buttons' objects are
	/// passed in, and they differ from the top button, so the same-button checks in those handlers
	/// pass.
	/// </summary>
	private void ClickGuild(GameObject go)
	{
		if (CurrentTopSelectButton != null && CurrentTopSelectButton.gameObject == go)
		{
			return;
		}
		_topButton.gameObject.SetActive(false);
		CurrentTopSelectButton = TopBtnDicts[BtnName.GuildBtn].btn;
		ChangeRank(2);
		_rankType = 2;
		
        RefreshLeftButton(this._rankType);
		if (_sortType == 0)
		{
            ClickCurSeasonButton(LeftBtnDicts[BtnName.Guild_Current].btn.gameObject);
		}
		else
		{
            ClickLastSeasonButton(LeftBtnDicts[BtnName.Guild_Last].btn.gameObject);
		}
		UIChangeForGuild(_rankType);
	}

	/// <summary>
	/// Guild, guild expedition and tournament hide the country flag and the top background. They
	/// also move the button list up by that background's height and set the scroll view's top to
	/// its offsetMax.y plus the same height; for example, a height of 120 moves both by 120.
	/// _bUIChange makes the shift happen only when entering or leaving this group of tabs, so
	/// moving among them changes nothing here.
	/// </summary>
	private void UIChangeForGuild(int type)
	{
		if (type == (int)BtnName.GuildBtn || type == (int)BtnName.GuildExpeditionBtn || type == (int)BtnName.TurnamentBtn)
		{
			if (!_bUIChange)
			{
				_flagCuntryImage.gameObject.SetActive(false);
				_topBgObj.gameObject.SetActive(false);

				// The tournament keeps the player head card, and the guild tabs show the guild
				// panel instead.
				if (type == (int)BtnName.TurnamentBtn)
				{
					_playHeadObj.SetActive(true);
					_guildObj.SetActive(false);
				}
				else
				{
					_playHeadObj.SetActive(false);
					_guildObj.SetActive(true);
				}
				_buttonListObj.transform.localPosition += new Vector3(0, _topBgObj.GetComponent<RectTransform>().GetHeight(), 0); ;
				_scrollView.GetComponent<RectTransform>().SetTop(_scrollView.GetComponent<RectTransform>().offsetMax.y + _topBgObj.GetComponent<RectTransform>().GetHeight());
				_bUIChange = true;
			}
		}
		else
		{
			if (_bUIChange)
			{
				_flagCuntryImage.gameObject.SetActive(true);
				_topBgObj.gameObject.SetActive(true);
				_playHeadObj.SetActive(true);
				_guildObj.SetActive(false);
				_buttonListObj.transform.localPosition -= new Vector3(0, _topBgObj.GetComponent<RectTransform>().GetHeight(), 0); ;
				_scrollView.GetComponent<RectTransform>().SetTop(_scrollView.GetComponent<RectTransform>().offsetMax.y - _topBgObj.GetComponent<RectTransform>().GetHeight());
				_bUIChange = false;
			}
		}
	}


	/// <summary>
	/// Sets the heading of the own-rank bar from the _rankType and _sortType fields as they stand
	/// when it is called. The guild tabs and the other tabs each have their own current and
	/// last-season texts.
	/// </summary>
	private void ChangeRank(int rankType)
	{
		
		if (_rankType == (int)BtnName.GuildExpeditionBtn || _rankType == (int)BtnName.GuildBtn)
		{
			if (_sortType == 1)
			{
				_currentRankText.text = APIGame.LOC_TEXT("RANK_LIST_013");
			}
			else
			{
				_currentRankText.text = APIGame.LOC_TEXT("RANK_LIST_008");
			}
		}
		else
		{
			if (_sortType == 1)
			{
				this._currentRankText.text = APIGame.LOC_TEXT("RANK_LIST_007");
			}
			else
			{
				this._currentRankText.text = APIGame.LOC_TEXT("RANK_LIST_004");
			}
		}
	}

	/// <summary>
	/// Current-season global list. The left selection is set here, before the data arrives.
	/// </summary>
	private void ClickLadder(GameObject go)
	{
		if (CurrentLeftSelectButton.gameObject == go)
		{
			return;
		}
		CurrentLeftSelectButton = LeftBtnDicts[BtnName.Global_Current].btn;
		_isCurrentSeason = true;
		this._sortType = 0;
		ChangeCountry(null, 1);
	}

	/// <summary>
	/// Last-season global list. The null check lets this run before any left button has been
	/// chosen, and ChangeCountry selects the button once the list is there.
	/// </summary>
	private void ClickLastSeason(GameObject go)
	{
		if (CurrentLeftSelectButton != null && CurrentLeftSelectButton.gameObject == go)
		{
			return;
		}
		_isCurrentSeason = false;
		this._sortType = 1;
		ChangeCountry(null, 1);
	}

	/// <summary>
	/// Current and last-season group lists; ChangeCountry with code 0 selects the matching left
	/// button when the data arrives.
	/// </summary>
	private void ClickPVPGroup(GameObject go)
	{
		if (CurrentLeftSelectButton.gameObject == go)
		{
			return;
		}
		_isCurrentSeason = true;
		_sortType = 0;
		ChangeCountry(null, 0);
	}
	private void ClickLastSeasonPVPGroup(GameObject go)
	{
		if (CurrentLeftSelectButton.gameObject == go)
		{
			return;
		}
		_isCurrentSeason = false;
		_sortType = 1;
		ChangeCountry(null, 0);
	}

	/// <summary>
	/// Animates the list back to the top over 0.3 s and hides the button that was clicked.
	/// </summary>
	private void ClickTopButton(GameObject go)
	{
		_scrollView.content.DOAnchorPosY(0f, 0.3f, false);
		if (go.activeSelf)
		{
			go.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Scrolls the list toward the player's own row, and RefreshTopButton runs after each
	/// animation. Ranks 1 to 4 go to the top, ranks from 5 up to _row - 4 set the content's y, and
	/// the last rows go to the bottom. For example, with 50 rows rank 48 scrolls to the end. A rank
	/// of 0 or below, or above _row, does nothing.
	/// </summary>
	private void ClickBottomBG(GameObject go)
	{
		if (this._currentRankNum <= 0)
		{
			return;
		}
		if (this._currentRankNum <= 4)
		{
			// A normalized position of 1 is the top of the list and 0 is the bottom.
			this._scrollView.DOVerticalNormalizedPos(1f, 0.3f, false).OnComplete(delegate
			{
				this.RefreshTopButton();
			});
		}
		else if (_currentRankNum > 4 && _currentRankNum < this._row - 3)
		{
			// For example, rank 10 gives (10 - 3) × 95 = 665.
			this._scrollView.content.DOAnchorPosY((float)((this._currentRankNum - 3) * 95), 0.3f, false).OnComplete(delegate
			{
				this.RefreshTopButton();
			});
		}
		else if (this._currentRankNum >= this._row - 3 && this._currentRankNum <= this._row)
		{
			this._scrollView.DOVerticalNormalizedPos(0f, 0.3f, false).OnComplete(delegate
			{
				this.RefreshTopButton();
			});
		}
	}

	/// <summary>
	/// Handler for RANK_LIST_CHANGE_COUNTRY. A payload that isn't a Country is ignored; otherwise
	/// the chosen country's ladder ranking is loaded.
	/// </summary>
	private void ChangeCountry(object data)
	{
		Country country = data as Country;
		if (country != null)
		{
			SetCurrentCountry(country);
			ChangeCountry(_currentCountryCode, 1);
		}
	}

	/// <summary>
	/// Loads the country ranking for the country last chosen.
	/// </summary>
	private void ClickCountry(GameObject go)
	{
		ChangeCountry(_currentCountryCode, 1);
	}

	/// <summary>
	/// Loads the global ranking. Rank type 1 is always passed, so the group ranking is never
	/// reached from here.
	/// </summary>
	private void ClickGlobal(GameObject go)
	{
		ChangeCountry(null, 1);
	}

	/// <summary>
	/// Asks the login module to show its country chooser.
	/// </summary>
	private void ClickChangeCountry(GameObject go)
	{
		APIGame.moduleManager.DispaterEventToModule("LoginModule", "ChooseCountry_show", true);
	}
    /// <summary>
    /// Reopens the challenge tab with the weekly event already held, or fetches one if none is
    /// held.
    /// </summary>
    private void ClickChallengeButton( GameObject go )
    {
        if (  CurrentTopSelectButton != null && CurrentTopSelectButton.gameObject  == go )
        {
            return;
        }
        _topButton.gameObject.SetActive( false );
		WeeklyChallenge(_curWeeklyEventVo);
    }
	/// <summary>
	/// Fetches the tournament ranking on every click; TwitchTournament handles a null answer.
	/// </summary>
	public void ClickTurnament(GameObject go)
	{
		if (CurrentTopSelectButton != null && CurrentTopSelectButton.gameObject == go)
		{
			return;
		}
		this._viewModel.GetTournamentRank(false, delegate(TwitchTournamentData data)
		{
			TwitchTournament(data);
		});
	}
	/// <summary>
	/// Fetches the guild expedition ranking on every click.
	/// </summary>
	private void ClickGuildExpedition(GameObject go)
	{
		if (CurrentTopSelectButton != null && CurrentTopSelectButton.gameObject == go)
		{
			return;
		}
		this._viewModel.GetGuildExpeditionRank(delegate(GuildExpeditionSeasonRankingResultVO data)
		{
			ShowGuildExpeditionRank(data);
		});
	}
	/// <summary>
	/// Shows the guild expedition ranking in the guild cell layout. _rankType must be 5 before the
	/// data source is assigned, because GetCellForRowInTableView picks the cell type and list from
	/// it. A null result gives 0 rows and the RANK_LIST_030 empty text.
	/// </summary>
	private void ShowGuildExpeditionRank(GuildExpeditionSeasonRankingResultVO data)
	{
		_guildExpeditionSeasonRanking = data;
		LeftBtnDicts[BtnName.Guild_Expedition].btntext.text = LeftBtnDicts[BtnName.Guild_Expedition].text;    
        CurrentLeftSelectButton =LeftBtnDicts[BtnName.Guild_Expedition].btn;
        CurrentTopSelectButton =TopBtnDicts[BtnName.GuildExpeditionBtn].btn;
		_rankType = (int)BtnName.GuildExpeditionBtn;
		_sortType = 0;
		RefreshLeftButton(_rankType);
		ChangeRank(_rankType);
		UIChangeForGuild(_rankType);
		// The expedition branch of RefreshPlayerInfo does not read the region argument.
		RefreshPlayerInfo(this._sortType, 5, this._rankType);
		if (_guildExpeditionSeasonRanking != null && _guildExpeditionSeasonRanking.rankings != null)
		{
			_row = _guildExpeditionSeasonRanking.rankings.Count;
		}
		else
		{
			_row = 0;
		}
		_scrollView.verticalNormalizedPosition = 1f;
		_tableView.dataSource = this;
		_topButton.gameObject.SetActive(false);
		if (_guildExpeditionSeasonRanking != null && _guildExpeditionSeasonRanking.rankings != null && _guildExpeditionSeasonRanking.rankings.Count != 0)
		{
			_groupEmptyText.gameObject.SetActive(false);
		}
		else
		{
			_groupEmptyText.text = APIGame.LOC_TEXT("RANK_LIST_030");
			_groupEmptyText.gameObject.SetActive(true);
		}
	}
    /// <summary>
    /// Opens the rules for the current tab; most tabs show a text through the check-in rule view.
    /// The group tab shows group rewards when GetGroupRankAward has entries and a not-in-group text
    /// otherwise. The global tab shows season chests, with the current or previous-season text
    /// chosen by _sortType.
    /// </summary>
    private void ClickInfoButton( GameObject go )
    {
        if ( this._rankType == (int)BtnName.GuildExpeditionBtn )
        {
            APIGame.moduleManager.DispaterEventToModule( "CheckInModule", "checkInRuleModule_show", APIGame.LOC_TEXT_N( "RANK_LIST_031" ) );
        }
        else if (this._rankType == (int)BtnName.TurnamentBtn)
        {
            APIGame.moduleManager.DispaterEventToModule("CheckInModule", "checkInRuleModule_show", APIGame.LOC_TEXT_N("ACTIVITY_VIEW_034"));
		}
		else if (this._rankType == (int)BtnName.ChallengeBtn)
		{
			APIGame.moduleManager.DispaterEventToModule("CheckInModule", "checkInRuleModule_show", APIGame.LOC_TEXT_N("RANK_LIST_027"));
		}
		else if (this._rankType == (int)BtnName.GuildBtn)
        {
			APIGame.moduleManager.DispaterEventToModule("CheckInModule", "checkInRuleModule_show", APIGame.LOC_TEXT_N("RULES_RANKING_LADDER_CLAN"));
		}
        else if (this._rankType == (int)BtnName.GroupTipBtn)
        {
            List<RankingAwardVO> list = this._viewModel.GetGroupRankAward();
            if (list.Count != 0)
            {
                Tuple<List<RankingAwardVO>, string, string, string, int> data = new Tuple<List<RankingAwardVO>, string, string, string, int>(list, APIGame.LOC_TEXT_N("RULES_NO_LADDER_GROUP_REWARD"), string.Empty, APIGame.LOC_TEXT("LADDER_TEXT_15"), 0);
                APIGame.moduleManager.DispaterEventToModule("LadderModule", "LadderModule_ladderGroupRuleView_show", data);
            }
            else
            {
                APIGame.moduleManager.DispaterEventToModule("CheckInModule", "checkInRuleModule_show", APIGame.LOC_TEXT_N("RULES_NOT_IN_LADDER_GROUP"));
            }
        }
        else if (_rankType == (int)BtnName.GlobalTipBtn)
        {
            string content;
            if (this._sortType == 0)
            {
                content = APIGame.LOC_TEXT_N("RULES_RANKING_LADDER_PERSONAL_CURRENTSEASON");
            } else {
                content = APIGame.LOC_TEXT_N("RULES_RANKING_LADDER_PERSONAL_PRESEASON");
            }
            if (this._ladderVo != null)
            {
                List<RankingAwardVO> list = this._ladderViewModel.GetSeasonGradeChests();
                Tuple<List<RankingAwardVO>, string, string, string, int> data = new Tuple<List<RankingAwardVO>, string, string, string, int>(list, content, string.Empty, APIGame.LOC_TEXT("LADDER_TEXT_15"), 0);
                APIGame.moduleManager.DispaterEventToModule("LadderModule", "LadderModule_ladderRuleView_show", data);
            } else {
                // The first time, the ladder dashboard is refreshed. The LadderVo is then kept, so
                // later clicks skip the request.
                this._ladderViewModel.RefreshLadderDashboard( true, delegate()
                {
                    this._ladderVo = this._ladderViewModel.GetLadderVo();
                    List<RankingAwardVO> list = this._ladderViewModel.GetSeasonGradeChests();
                    Tuple<List<RankingAwardVO>, string, string, string, int> data = new Tuple<List<RankingAwardVO>, string, string, string, int>(list, content, string.Empty, APIGame.LOC_TEXT("LADDER_TEXT_15"), 0);
                    APIGame.moduleManager.DispaterEventToModule("LadderModule", "LadderModule_ladderRuleView_show", data);
                } );
            }
        }
    }
	/// <summary>
	/// Loads a player ranking and shows it. An empty countryCode means the non-country lists,
	/// chosen by _isCurrentSeason and rankType (0 group, 1 global) from the caches or fetched; any
	/// other rankType then does nothing. Any other code fetches that country's ladder ranking for
	/// the current or last season, whatever rankType is. Every path ends in the same action, which
	/// resets the table and marks the global or country button.
	/// </summary>
	private void ChangeCountry(string countryCode = null, int rankType = 1)
	{
		Action<List<RankPlayerVO>> action = delegate(List<RankPlayerVO> ranking)
		{
			// Only the non-country lists are cached and have a left button selected here, so each
			// country request fetches again.
			bool isGlobalRank = string.IsNullOrEmpty(countryCode);
			if (isGlobalRank)
			{
				if (!_isCurrentSeason)
				{
					if (rankType == 0)
					{
						_lastSeasonGroupRankVos = ranking;
						CurrentLeftSelectButton = LeftBtnDicts[BtnName.Group_Last].btn;
					}
					else if (rankType == 1)
					{
						_lastSesonGlobalRankVos = ranking;						
						CurrentLeftSelectButton = LeftBtnDicts[BtnName.Global_Last].btn;
					}
				} else {
					if (rankType == 0)
					{
						_pvpGroupRankVos = ranking;
						CurrentLeftSelectButton = LeftBtnDicts[BtnName.Group_Current].btn;
					}
					else if (rankType == 1)
					{
						_pvpGlobalRankVos = ranking;										
						CurrentLeftSelectButton = LeftBtnDicts[BtnName.Global_Current].btn;
					}
				}
			}			
            
            _currentData = ranking;
			_row = _currentData.Count;
			_scrollView.verticalNormalizedPosition = 1f;
			_tableView.dataSource = this;
			if (_currentAreaButton != null)
			{
				_currentAreaButton.transform.GetChild(0).gameObject.SetActive(false);
			}
			// Child 0 of each area button is shown only for the active one.
			_currentAreaButton = (!isGlobalRank ? _countryButton : _globalButton);
			_currentAreaButton.transform.GetChild(0).gameObject.SetActive(true);
                // Region 1 is used for a country list and 0 for the global one.
                RefreshPlayerInfo(this._sortType, (!isGlobalRank) ? 1 : 0, this._rankType);
		};
		if (string.IsNullOrEmpty(countryCode))
		{
			if (_isCurrentSeason)
			{
				if (rankType == 0)
				{
					if (_pvpGroupRankVos != null)
					{
						action(_pvpGroupRankVos);
					}
					else
					{
						_viewModel.GetGroupRankList(GameData.initialBean.pvpDashboard.actorSeason.id, true, false, action);
					}
				}
				else if (rankType == 1)
				{
					if (_pvpGlobalRankVos != null)
					{
						action(_pvpGlobalRankVos);
					}
					else
					{
						_viewModel.GetPVPLadderGlobalRank(false, action);
					}
				}
			}
			else
			{
				if (rankType == 0)
				{
					if (_lastSeasonGroupRankVos != null)
					{
						action(_lastSeasonGroupRankVos);
					}
					else
					{
						_viewModel.GetLastSeasonGroupRankList(action);
					}
				}
				else if (rankType == 1)
				{
					if (_lastSesonGlobalRankVos != null)
					{
						action(_lastSesonGlobalRankVos);
					}
					else
					{
						_viewModel.GetLastSeasonGlobalRank(action);
					}
				}
			}
		}
		else if (_isCurrentSeason)
		{
			_viewModel.GetCountryRankListData(countryCode, action);
		}
		else
		{
			_viewModel.GetLastSeasonCountryRank(countryCode, action);
		}
	}

	/// <summary>
	/// Shows the cached guild list for the given season and updates the bottom bar with the guild's
	/// own rank and score. _guildRankVos must not be null here, because its Count sets _row. Any
	/// sort type other than 0 or 1 keeps the previous list.
	/// </summary>
	private void ChangeRankType(int sortType)
	{
		if (sortType == 0)
		{
			CurrentLeftSelectButton = LeftBtnDicts[BtnName.Guild_Current].btn;
			this._guildRankVos = this._currentSeasonGuildRankVos;
			this.RefreshBottomInfo(this._sortType, this._viewModel.myGuildRank, this._viewModel.myGuildLadderScore);
		}
		else if (sortType == 1)
		{
			CurrentLeftSelectButton = LeftBtnDicts[BtnName.Guild_Last].btn;
			this._guildRankVos = this._lastSeasonGuildRankVos;
			this.RefreshBottomInfo(this._sortType, this._viewModel.myLastGuildRank, this._viewModel.myLastGuildLadderScore);
		}
		this._row = this._guildRankVos.Count;
		_scrollView.verticalNormalizedPosition = 1f;
		_tableView.dataSource = this;
	}

	/// <summary>
	/// Must match the list that GetCellForRowInTableView reads for the current _rankType.
	/// </summary>
	public int GetNumberOfRowsForTableView(TableView tableView)
	{
		return this._row;
	}

	/// <summary>
	/// Every row is 85 high.
	/// </summary>
	public float GetHeightForRowInTableView(TableView tableView, int row)
	{
		return 85;
	}

	/// <summary>
	/// Uses two thresholds: the button hides once the content's y is at most 380 and shows once y
	/// reaches 1330. Between them it keeps its state, so at 800 nothing changes.
	/// </summary>
	private void RefreshTopButton()
	{
		Vector2 vector = this._scrollView.content.anchoredPosition;
		if (vector.y <= 380f && this._topButton.gameObject.activeSelf)
		{
			this._topButton.gameObject.SetActive(false);
		}
		if (this._scrollView.content.anchoredPosition.y >= 1330f && !this._topButton.gameObject.activeSelf)
		{
			this._topButton.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Resets the side controls to the ladder defaults, then shows the left buttons for the tab
	/// code. Group and global show current and last, except that season id 1 shows only current,
	/// and guild shows both. Challenge swaps the button list for the event scroll view, tournament
	/// shows its titled button or none, and guild expedition shows its single button.
	/// </summary>
	private void RefreshLeftButton(int type)
	{
		this._buttonListObj.SetActive(true);
		this._leftBtnScrollView.gameObject.SetActive(false);
		this._lastTimeText.gameObject.SetActive(true);
		this._areaButtonListObj.SetActive(false);
		this._groupLevel.gameObject.SetActive(false);
		if (type == 0)
		{
			_groupLevel.gameObject.SetActive(true);
			if (this._viewModel.actorPvpLadderDashboard.actorSeason.id != 1)
			{
				ResetLeftBtnActive(LeftBtnDicts[BtnName.Group_Current].btn, LeftBtnDicts[BtnName.Group_Last].btn);
				return;
			}
			ResetLeftBtnActive(LeftBtnDicts[BtnName.Group_Current].btn, null);
		}
		else if (type == 1)
		{
			this._areaButtonListObj.gameObject.SetActive(true);
			if (this._viewModel.actorPvpLadderDashboard.actorSeason.id != 1)
			{
				ResetLeftBtnActive(LeftBtnDicts[BtnName.Global_Current].btn, LeftBtnDicts[BtnName.Global_Last].btn);
				return;
			}
			ResetLeftBtnActive(LeftBtnDicts[BtnName.Global_Current].btn, null);
		}
		else if (type == 2)
		{
			ResetLeftBtnActive(LeftBtnDicts[BtnName.Guild_Current].btn, LeftBtnDicts[BtnName.Guild_Last].btn);
		}
		else if (type == 3)
		{
			this._buttonListObj.SetActive(false);
			this._leftBtnScrollView.gameObject.SetActive(true);
		}
		else if (type == 4)
		{
			if (_twitchTournamentData == null || _twitchTournamentData.tournament == null)
			{
				ResetLeftBtnActive(null, null);
			}
			else {
				// Both the stored text and the label are updated, as ShowGuildExpeditionRank does
				// for its own button.
				LeftBtnDicts[BtnName.Turnament].text = _twitchTournamentData.tournament.title;
				LeftBtnDicts[BtnName.Turnament].btntext.text = LeftBtnDicts[BtnName.Turnament].text;
				ResetLeftBtnActive(LeftBtnDicts[BtnName.Turnament].btn, null);
			}
		}
		else if (type == 5)
		{
			ResetLeftBtnActive(LeftBtnDicts[BtnName.Guild_Expedition].btn, LeftBtnDicts[BtnName.Guild_Expedition].btn);
		}
	}
	/// <summary>
	/// Hides every left button, then shows only the ones given; a null argument leaves that slot
	/// hidden.
	/// </summary>
	private void ResetLeftBtnActive(UIButton curBtn, UIButton lastBtn = null)
	{
		foreach (BtnStruct btnStruct in LeftBtnDicts.Values)
		{
			btnStruct.btn.gameObject.SetActive(false);
		}
		if (curBtn != null)
		{
			curBtn.gameObject.SetActive(true);
		}
		if (lastBtn != null)
		{
			lastBtn.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Fills the own-guild bar with the guild's icon, name, score and rank, where a rank of 0 or
	/// less shows as --. _currentRankNum gets the rank, or 0 when the actor has no guild, so
	/// ClickBottomBG scrolls only when there is a rank.
	/// </summary>
	private void RefreshBottomInfo(int sortType, int rankValue, double scoreValue)
	{
		this._titleText.text = APIGame.LOC_TEXT("RANK_LIST_003");
		this._groupEmptyText.gameObject.SetActive(false);
		if (sortType == 0)
		{
			this._playerNameText.text = APIGame.LOC_TEXT("RANK_LIST_008");
			this._currentRankText.text = APIGame.LOC_TEXT("RANK_LIST_008");
		}
		else if (sortType == 1)
		{
			this._playerNameText.text = APIGame.LOC_TEXT("RANK_LIST_013");
			this._currentRankText.text = APIGame.LOC_TEXT("RANK_LIST_013");
		}
		ActorGuild actorGuild = APIGame.viewModelManager.guildViewModel.guildDashboard.actorGuild;
		if (actorGuild != null)
		{
			int iconId = actorGuild.guild.preference.iconId;
			UIUtils.SetSprite(this._guildIcon, DataHelper.GetGuildIcon(iconId).icon);
			this._guildNameText.text = actorGuild.guild.name;
			this._numText.text = scoreValue.ToString();
			this._rankNumText.text = ((rankValue <= 0) ? "--" : rankValue.ToString());
			_currentRankNum = rankValue;
		}
		else
		{
			this._numText.text = "0";
			this._rankNumText.text = "--";
			this._currentRankNum = 0;
			this._guildNameText.text = "actorGuild is null";
		}
	}

	/// <summary>
	/// Fills the bottom bar for the given tab; the guild tabs go through RefreshBottomInfo. The
	/// other tabs show the actor's head, name and guild, then the rank and score for that tab.
	/// Tournament and challenge use their own values, while the ladders pick group, global or
	/// country figures by rankType, region and sortType. Any rank of 0 or less shows as --.
	/// </summary>
	private void RefreshPlayerInfo(int sortType, int region, int rankType)
	{
		if (rankType == (int)BtnName.GuildBtn)
		{
			if (sortType == 0)
			{
				this.RefreshBottomInfo(this._sortType, this._viewModel.myGuildRank, this._viewModel.myGuildLadderScore);
			}
			else if (sortType == 1)
			{
				this.RefreshBottomInfo(this._sortType, this._viewModel.myLastGuildRank, this._viewModel.myLastGuildLadderScore);
			}
		}
		else if (rankType == (int)BtnName.GuildExpeditionBtn)
		{
			this.RefreshBottomInfo(sortType, this._viewModel.myGuildExpeditionRank, this._viewModel.myGuildExpeditionPoint);
			this._titleText.text = APIGame.LOC_TEXT("RANK_LIST_029");
		}
		else
		{
			this._playerHead.UpdatePrefab(GameData.actor);
			this._playerNameText.text = GameData.actor.name;
			if (GameData.actor.guild != null)
			{
				this._playerGuildNameText.text = GameData.actor.guild.name;
				this._playerGuildIcon.gameObject.SetActive(true);
				GuildIcon guildIcon = DataHelper.GetGuildIcon(GameData.actor.guild.iconId);
				UIUtils.SetSprite(this._playerGuildIcon, guildIcon.icon);
			}
			else
			{
				this._playerGuildIcon.gameObject.SetActive(false);
				this._playerGuildNameText.text = APIGame.LOC_TEXT("ARENA_TEXT_44");
			}
			if (rankType == (int)BtnName.TurnamentBtn)
			{
				_titleText.text = APIGame.LOC_TEXT("LADDER_TEXT_03");
				this._numText.text = this._viewModel.myLadderScore.ToString();
				this._currentRankNum = (int)this._viewModel.myGlobalRank;
				this._currentRankText.text = APIGame.LOC_TEXT("RANK_LIST_004");
				if (this._viewModel.myGlobalRank > 0L)
				{
					this._rankNumText.text = this._viewModel.myGlobalRank.ToString();
				}
				else
				{
					this._rankNumText.text = "--";
				}
			}
			else if (rankType == (int)BtnName.ChallengeBtn)
			{
                _titleText.text = APIGame.LOC_TEXT("RANK_LIST_026");
                if (this._viewModel.myChallengeRank > 0L)
                {
					this._rankNumText.text = this._viewModel.myChallengeRank.ToString();
                }
                else
                {
					this._rankNumText.text = "--";
                }
				if (this._viewModel.myChallengeScore > 0)
                {
					this._numText.text = this._viewModel.myChallengeScore.ToString();
                }
                else
                {
					this._numText.text = "--";
				}
            }
            else
            {
                this._groupEmptyText.gameObject.SetActive(false);
                // Group empty states: status 1 shows RANK_LIST_019 with the grade, an empty
                // current group list shows the not-in-group text, and otherwise only the grade is
                // shown. _pvpGroupRankVos must not be null when the status isn't 1.
                if (this._rankType == 0)
                {
                    if (sortType == 0)
                    {
						if (this._viewModel.GetPlayGroupStatus() == 1)
                        {
							_groupEmptyText.gameObject.SetActive(true);
							_groupEmptyText.text = APIGame.LOC_TEXT("RANK_LIST_019");
							_groupLevel.gameObject.SetActive(true);
							_groupLevel.text = APIGame.LOC_TEXT("LADDER_GROUP_CURRENT_LEVEL", this._viewModel.myGroupGrade);
                        }else if (this._pvpGroupRankVos.Count == 0)
                        {
                            _groupEmptyText.gameObject.SetActive(true);
                            _groupLevel.gameObject.SetActive(false);
                            _groupEmptyText.text =
                                APIGame.LOC_TEXT_N("RULES_NOT_IN_LADDER_GROUP");
                        }
                        else
                        {
                            _groupLevel.gameObject.SetActive(true);
                            this._groupLevel.text =
                                APIGame.LOC_TEXT("LADDER_GROUP_CURRENT_LEVEL", this._viewModel.myGroupGrade);
                        }
                        
                    }
                    else if (sortType == 1)
                    {
                        if (this._lastSeasonGroupRankVos == null || this._lastSeasonGroupRankVos.Count == 0)
                        {
                            this._groupEmptyText.gameObject.SetActive(true);
                            this._groupEmptyText.text = APIGame.LOC_TEXT("RULES_NOT_IN_LAST_LADDER_GROUP");
                            this._groupLevel.gameObject.SetActive(false);
                        }
                        else
                        {
                            this._groupLevel.gameObject.SetActive(true);
                            this._groupLevel.text = APIGame.LOC_TEXT("LADDER_GROUP_CURRENT_LEVEL", this._viewModel.myLastGroupGrade);
                        }
                    }
                }
                if (sortType == 0)
                {
                    this._titleText.text = APIGame.LOC_TEXT("RANK_LIST_003");
                    if (rankType == 0)
                    {
                        this._numText.text = this._viewModel.myGroupScore.ToString();
                        this._currentRankNum = (int)this._viewModel.myGroupRank;
                        this._currentRankText.text = APIGame.LOC_TEXT("RANK_LIST_004");
                        if (this._viewModel.myGroupRank > 0L)
                        {
                            this._rankNumText.text = this._viewModel.myGroupRank.ToString();
                        }
                        else
                        {
                            this._rankNumText.text = "--";
                        }
                    }
                    else if (region == 0)
                    {
                        this._numText.text = this._viewModel.myLadderScore.ToString();
                        this._currentRankNum = (int)this._viewModel.myGlobalRank;
                        this._currentRankText.text = APIGame.LOC_TEXT("RANK_LIST_004");
                        if (this._viewModel.myGlobalRank > 0L)
                        {
                            this._rankNumText.text = this._viewModel.myGlobalRank.ToString();
                        }
                        else
                        {
                            this._rankNumText.text = "--";
                        }
                    }
                    else if (region == 1)
                    {
                        bool isCN = GameData.initialBean.IsCN();
                        Log.Debug("COUNTY_RANK:", isCN, this._currentCountryCode, GameData.actor.country, GameData.actor.actorCountry.countryCode);
                        // The own rank is shown only when the chosen country is the actor's.
                        // Another country sets _currentRankNum to -1, so ClickBottomBG does
                        // nothing, and the heading switches to RANK_LIST_005.
                        if (this._currentCountryCode == GameData.actor.actorCountry.countryCode)
                        {
                            this._currentRankText.text = APIGame.LOC_TEXT("RANK_LIST_004");
                            this._numText.text = this._viewModel.myLadderScore.ToString();
                            this._currentRankNum = (int)this._viewModel.myCountryRank;
                            if (this._viewModel.myCountryRank > 0L)
                            {
                                this._rankNumText.text = this._viewModel.myCountryRank.ToString();
                            }
                            else
                            {
                                this._rankNumText.text = "--";
                            }
                        }
                        else
                        {
                            this._currentRankNum = -1;
                            this._currentRankText.text = APIGame.LOC_TEXT("RANK_LIST_005");
                            this._rankNumText.text = "--";
                        }
                    }
                }
                else if (sortType == 1)
                {
                    // The last-season figures mirror the current ones, using the myLast values and
                    // the RANK_LIST_007 heading.
                    this._titleText.text = APIGame.LOC_TEXT("RANK_LIST_003");
                    if (rankType == 0)
                    {
                        this._numText.text = this._viewModel.myLastGroupScore.ToString();
                        this._currentRankNum = (int)this._viewModel.myLastGroupRank;
                        this._currentRankText.text = APIGame.LOC_TEXT("RANK_LIST_007");
                        if (this._viewModel.myLastGroupRank > 0L)
                        {
                            this._rankNumText.text = this._viewModel.myLastGroupRank.ToString();
                        }
                        else
                        {
                            this._rankNumText.text = "--";
                        }
                    }
                    else if (region == 0)
                    {
                        this._numText.text = this._viewModel.myLastLadderScore.ToString();
                        this._currentRankNum = (int)this._viewModel.myLastGlobalRank;
                        this._currentRankText.text = APIGame.LOC_TEXT("RANK_LIST_007");
                        if (this._viewModel.myLastGlobalRank > 0L)
                        {
                            this._rankNumText.text = this._viewModel.myLastGlobalRank.ToString();
                        }
                        else
                        {
                            this._rankNumText.text = "--";
                        }
                    }
                    else if (region == 1)
                    {
                        bool isCN = GameData.initialBean.IsCN();
                        Log.Debug("COUNTY_RANK:", isCN, this._currentCountryCode, GameData.actor.country, GameData.actor.actorCountry.countryCode);
                        if (this._currentCountryCode == GameData.actor.actorCountry.countryCode)
                        {
                            
                            this._currentRankText.text = APIGame.LOC_TEXT("RANK_LIST_007");
                            this._numText.text = this._viewModel.myLastLadderScore.ToString();
                            this._currentRankNum = (int)this._viewModel.myLastCountryRank;
                            if (this._viewModel.myLastCountryRank > 0L)
                            {
                                this._rankNumText.text = this._viewModel.myLastCountryRank.ToString();
                            }
                            else
                            {
                                this._rankNumText.text = "--";
                            }
                        }
                        else
                        {
                            this._currentRankNum = -1;
                            this._currentRankText.text = APIGame.LOC_TEXT("RANK_LIST_005");
                            this._rankNumText.text = "--";
                        }
                    }
                }
            }
		}
	}
}
