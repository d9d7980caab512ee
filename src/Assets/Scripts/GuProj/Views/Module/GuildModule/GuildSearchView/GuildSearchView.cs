/*
 * Full-screen guild search window that keeps one list of guilds and serves it to a TableView as
 * its data source. The list comes from the cached guild dashboard on entry, from a random
 * recommended list fetched from the server, or from a search by id or by name. Every path replaces
 * the list, reassigns the data source to reload the table, and shows the not-found text when the
 * list is empty. Rows are clones of one hidden GuildInfoItem template built in Init, recycled
 * through the table's reuse pool.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GuildSearchView : FullScreenWindowView, ITableViewDataSource
{
	public const string UI_RES_NAME = "GuildSearchPanel";

	private UIButton _createButton;
	private UIButton _searchButton;
	private UIButton _recommendButton;
	private UIButton _searchSettingButton;

	private UIText _createText;
	private UIText _searchText;
	private UIText _notFindText;
	private UIText _recommendText;
	private UIText _searchSettingText;

	private InputField _searchInputField;

	private GameObject _guildNameItemObj;
	private ScrollRect _scrollRect;
	private TableView _tableView;

	private GuildInfoItem _tableViewCell;

	private List<Guild> _allGuilds = new List<Guild>();

	private GuildViewModel _guildViewModel;

	private Text _holdPlace;

	/// <summary>
	/// InitComponent has to run first so that _guildNameItemObj exists before the template cell is
	/// attached to it and hidden.
	/// </summary>
	public override void Init()
	{
		base.Init();
		viewParams.viewType = ViewType.MODAL_WINDOW_FULL;
		InitComponent();
		_tableViewCell = _guildNameItemObj.AddComponent<GuildInfoItem>();
		_tableViewCell.transform.SetParent(transform);
		_tableViewCell.gameObject.SetActive(false);
		_guildViewModel = APIGame.viewModelManager.guildViewModel;
		APIGame.eventManager.Register(EventNotifyType.CLOSE_CURRENT_VIEW, delegate
		{
			APIGame.viewManager.PopView();
		});
		APIGame.eventManager.Register(EventNotifyType.GUILD_SEARCH_APPLY_SUCESS, delegate
		{
			Refresh();
		});
		APIGame.eventManager.Register(EventNotifyType.VIEW_STACK_CHANGED, delegate(object stackTopView)
		{
			// True only when the new top of the view stack is this window; a top that is not a
			// BaseView becomes null and fails the test, so the header text is left alone.
			if (!(stackTopView as BaseView != this))
			{
				APIGame.eventManager.Dispatcher(EventNotifyType.HEADER_TEXT_CHANGED, APIGame.LOC_TEXT("MAIN_CITY_007"));
			}
		});
	}

	private void InitComponent()
	{
		_createButton = uiComponents.buttons[0] as UIButton;
		_searchButton = uiComponents.buttons[1] as UIButton;
		_recommendButton = uiComponents.buttons[2] as UIButton;
		_searchSettingButton = uiComponents.buttons[3] as UIButton;
		_createText = uiComponents.texts[0] as UIText;
		_searchText = uiComponents.texts[1] as UIText;
		_notFindText = uiComponents.texts[2] as UIText;
		_holdPlace = uiComponents.texts[3];
		_recommendText = uiComponents.texts[4] as UIText;
		_searchSettingText = uiComponents.texts[5] as UIText;
		_guildNameItemObj = uiComponents.objs[0];
		_scrollRect = uiComponents.scrollRects[0];
		_tableView = _scrollRect.gameObject.AddComponent<TableView>();
		_searchInputField = uiComponents.inputs[0];
		_createText.text = APIGame.LOC_TEXT("GUILD_CREATE");
		_searchText.text = APIGame.LOC_TEXT("GUILD_MAIN_SEARCH");
		_holdPlace.text = APIGame.LOC_TEXT("ARENA_TEXT_32");
		_notFindText.text = APIGame.LOC_TEXT("GUILD_SEARCH_NOT_FIND");
		_recommendText.text = APIGame.LOC_TEXT("GUILD_MAIN_RECOMMEND");
		_searchSettingText.text = APIGame.LOC_TEXT("GUILD_SETTING_013");
	}

	public override void OnEnter()
	{
		base.OnEnter();
	}

	public override void OnEnterComplete()
	{
		base.OnEnterComplete();
		_allGuilds = new List<Guild>();
		// With a cached dashboard list the table is filled at once from a copy of it; otherwise
		// the list stays empty until the recommendation request answers.
		if (_guildViewModel.guildDashboard.guilds != null)
		{
			_allGuilds = new List<Guild>(_guildViewModel.guildDashboard.guilds.guilds);
			_tableView.dataSource = this;
			_notFindText.gameObject.SetActive(_allGuilds.Count == 0);
			_scrollRect.verticalNormalizedPosition = 1f;
		}
		else
		{
			RecommendGuildList();
		}
		_searchInputField.placeholder.GetComponent<Text>().text = APIGame.LOC_TEXT("ARENA_TEXT_32");
		_searchInputField.text = string.Empty;
	}

	public void Refresh()
	{
		// Re-renders the current list without fetching, so each visible cell re-runs RefreshCell
		// and re-reads the view model's guild and apply state.
		_tableView.dataSource = this;
		_notFindText.gameObject.SetActive(_allGuilds.Count == 0);
	}

	public override void AddListener()
	{
		base.AddListener();
		UIEventTrigger.Get(_createButton).onClick = OnClickCreateGuild;
		UIEventTrigger.Get(_searchButton).onClick = OnClickSearch;
		UIEventTrigger.Get(_recommendButton).onClick = OnRecommendClick;
		UIEventTrigger.Get(_searchSettingButton).onClick = OnSearchSettingClick;
	}

	public override void RemoveListener()
	{
		base.RemoveListener();
		UIEventTrigger.Get(_createButton).onClick = null;
		UIEventTrigger.Get(_searchButton).onClick = null;
		UIEventTrigger.Get(_recommendButton).onClick = null;
		UIEventTrigger.Get(_searchSettingButton).onClick = null;
	}

	private void OnClickCreateGuild(GameObject go)
	{
		APIGame.moduleManager.DispaterEventToModule("GuildModule", "GuildCreateModule_show");
	}

	private void OnSearchSettingClick(GameObject go)
	{
		APIGame.viewManager.ShowView<GuildSearchOptionView>();
	}

	private void OnRecommendClick(GameObject obj)
	{
		RecommendGuildList();
	}

	private void RecommendGuildList()
	{
		// The loading overlay is removed first in the callback, so it goes away even when the
		// response fails; a failed response or an empty result leaves the current list and table
		// untouched.
		HUDView.Show();
		GameService.GetRandomGuildList(delegate(ServiceResponse response)
		{
			HUDView.Remove();
			if (GameUtil.CheckResponse(response))
			{
				Result<string> result = response.message as Result<string>;
				string result2 = result.result;
				if (!string.IsNullOrEmpty(result2))
				{
					_allGuilds = JSON.Decode<GuildSearchResult>(result2).guilds;
					_tableView.dataSource = this;
					_notFindText.gameObject.SetActive(_allGuilds.Count == 0);
					_scrollRect.verticalNormalizedPosition = 1f;
				}
			}
		});
	}

	public void OnSearchGuild(string inputText)
	{
		string text = inputText;
		int num = 0;
		// Input like #42 is an id search; every # is stripped before parsing, so #0042 searches id
		// 42, while #abc fails to parse and falls through to a name search for the full text.
		if (text.StartsWith("#") && int.TryParse(text.Replace("#", string.Empty), out num))
		{
			_guildViewModel.GuildSearchById(num.ToString(), SearchComplete);
		}
		else
		{
			string text2 = PlayerPrefs.GetString("PREFS_KEY_LAST_GUILD_SEARCH_OPTION" + GameData.actor.id);
			// With no saved option for this actor, a default is built and saved: the actor's
			// country region, 1 to 50 members, joinable only.
			if (string.IsNullOrEmpty(text2))
			{
				GuildSearchOptionVO guildSearchOptionVO = new GuildSearchOptionVO();
				guildSearchOptionVO.region = GameData.actor.actorCountry.countryRegion.code;
				guildSearchOptionVO.minMemberCount = 1;
				guildSearchOptionVO.maxMemberCount = 50;
				guildSearchOptionVO.joinable = true;
				GuildSearchOptionVO data = guildSearchOptionVO;
				text2 = JSON.Encode(data);
				PlayerPrefs.SetString("PREFS_KEY_LAST_GUILD_SEARCH_OPTION" + GameData.actor.id, text2);
			}
			GuildSearchOptionVO guildSearchOptionVO2 = JSON.Decode<GuildSearchOptionVO>(text2);
			// For a CN region on a CN build the decoded option gets a four-region list added
			// before it is re-encoded and sent; other regions are sent as saved.
			if (guildSearchOptionVO2.region == "CN" && GameData.initialBean.IsCN())
			{
				guildSearchOptionVO2.regions = new string[4] { "CN", "TW", "HK", "MO" };
			}
			text2 = JSON.Encode(guildSearchOptionVO2);
			_guildViewModel.GuildSearchByName(text, text2, SearchComplete);
		}
	}

	private void OnClickSearch(GameObject go)
	{
		OnSearchGuild(_searchInputField.text);
	}

	private void SearchComplete(object data)
	{
		// A list replaces the rows, a single guild becomes a one-row list, and any other data
		// leaves the previous list in place while the table still reloads.
		if (data is List<Guild>)
		{
			_allGuilds = data as List<Guild>;
		}
		else if (data is Guild)
		{
			_allGuilds = new List<Guild>();
			_allGuilds.Add(data as Guild);
		}
		_tableView.dataSource = this;
		_notFindText.gameObject.SetActive(_allGuilds.Count == 0);
	}

	public override void RefreshData(object data)
	{
		base.RefreshData(data);
		// The create button is shown only to players with no guild; the guide event is delayed one
		// frame via NextFrameCall.
		_createButton.gameObject.SetActive(!_guildViewModel.IsHaveGuild());
		Action action = delegate
		{
			superFunction.SuperFunction.Instance.DispatchEvent<int>(GuideWeakManager.eventGo, "guideWeakEventName", 16);
		};
		superTween.SuperTween.Instance.NextFrameCall(action);
	}

	public override void OnExit()
	{
		base.OnExit();
	}

	public override void OnExitComplete()
	{
		base.OnExitComplete();
	}

	public int GetNumberOfRowsForTableView(TableView tableView)
	{
		return _allGuilds.Count;
	}

	public float GetHeightForRowInTableView(TableView tableView, int row)
	{
		// Every row uses the template's height, so all rows are the same size.
		return _tableViewCell.height;
	}

	public TableViewCell GetCellForRowInTableView(TableView tableView, int row)
	{
		// A new clone is made only when the reuse pool has none; it is activated because the
		// template is inactive, and InitComponent runs once per clone, so reused cells skip it and
		// only get RefreshCell.
		GuildInfoItem guildInfoItem = tableView.GetReusableCell(_tableViewCell.reuseIdentifier) as GuildInfoItem;
		if (guildInfoItem == null)
		{
			guildInfoItem = UnityEngine.Object.Instantiate(_tableViewCell);
			guildInfoItem.transform.localScale = Vector3.one;
			guildInfoItem.gameObject.SetActive(true);
			guildInfoItem.InitComponent();
		}
		guildInfoItem.name = "GuildInfoItem" + row;
		guildInfoItem.RefreshCell(_allGuilds[row]);
		return guildInfoItem;
	}
}
