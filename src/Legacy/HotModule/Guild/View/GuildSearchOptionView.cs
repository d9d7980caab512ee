/*
 * A dialog for editing guild search filters: region, a member-count range and a joinable flag. The
 * filters are stored per actor in PlayerPrefs as JSON. RefreshData loads them, or creates and
 * saves defaults, and OnEnter copies them into the UI, so RefreshData must come first. Buttons
 * change the in-memory option directly. Saving writes it back and reruns the search on an open
 * GuildSearchView. A region change goes out as a module event and comes back through
 * GUILD_SELECT_LOCATION_CHANGE, which is handled only while listeners are attached.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuildSearchOptionView : MiddleDialog
{
	//UI 名
	public const string UI_RES_NAME = "GuildSearchOptionPanel";
	public GuildViewModel _guildViewModel;
	private UIButton _closeButton;
	private UIButton _locationButton;
	private UIButton _joinableButton;
	private UIButton _saveButton;
	private UIButton _lowMinusButton;
	private UIButton _lowAddButton;
	private UIButton _hightMinusButton;
	private UIButton _hightAddButton;
	private UIText _titleText;
	private UIText _locationText;
	private UIText _location;
	private UIText _locationButtonText;
	private UIText _memberText;
	private UIText _lowText;
	private UIText _toText;
	private UIText _hightText;
	private UIText _joinableButtonText;
	private UIText _saveButtonText;
	private UIText _showOpenText;
	private InputField _searchInput;
	/// <summary>
	/// Every button edits this object in place. Only SaveOptions writes it to PlayerPrefs, and
	/// RefreshData reloads it from PlayerPrefs.
	/// </summary>
	private GuildSearchOptionVO _guildSearchOption;

	public GuildSearchOptionView()
	{
	}

	public override void Init()
	{
		base.Init();
		InitComponent();
		_guildViewModel = APIGame.viewModelManager.guildViewModel;
	}

	private void InitComponent()
	{
		_closeButton = uiComponents.buttons[0] as UIButton;
		_locationButton = uiComponents.buttons[1] as UIButton;
		_joinableButton = uiComponents.buttons[2] as UIButton;
		_saveButton = uiComponents.buttons[3] as UIButton;
		_lowMinusButton = uiComponents.buttons[4] as UIButton;
		_lowAddButton = uiComponents.buttons[5] as UIButton;
		_hightMinusButton = uiComponents.buttons[6] as UIButton;
		_hightAddButton = uiComponents.buttons[7] as UIButton;

		_titleText = uiComponents.texts[0] as UIText;
		_locationText = uiComponents.texts[1] as UIText;
		_location = uiComponents.texts[2] as UIText;
		_locationButtonText = uiComponents.texts[3] as UIText;
		_memberText = uiComponents.texts[4] as UIText;
		_lowText = uiComponents.texts[5] as UIText;
		_toText = uiComponents.texts[6] as UIText;
		_hightText = uiComponents.texts[7] as UIText;
		_joinableButtonText = uiComponents.texts[8] as UIText;
		_saveButtonText = uiComponents.texts[9] as UIText;
		_showOpenText = uiComponents.texts[10] as UIText;
		_searchInput = uiComponents.inputs[0];
		// 设置语言
		_titleText.text = APIGame.LOC_TEXT("GUILD_SETTING_013");
		_locationButtonText.text = APIGame.LOC_TEXT("ARENA_BTN_03");
		_locationText.text = APIGame.LOC_TEXT("GUILD_SETTING_001");
		_memberText.text = APIGame.LOC_TEXT("GUILD_SETTING_005");
		_toText.text = APIGame.LOC_TEXT("GUILD_SETTING_006");
		_saveButtonText.text = APIGame.LOC_TEXT("GUILD_SETTING_012");
		_showOpenText.text = APIGame.LOC_TEXT("GUILD_SETTING_007");
	}

	public override void RefreshData(object data)
	{
		base.RefreshData(data);
		// The key has the actor id appended, so each account keeps its own filters; for actor id
		// 42 the key ends in "42".
		string guildFindOption = PlayerPrefs.GetString("PREFS_KEY_LAST_GUILD_SEARCH_OPTION" + GameData.actor.id);
		if (string.IsNullOrEmpty(guildFindOption))
		{
			// Defaults are the actor's country region, 1 to 50 members and joinable. They are
			// saved immediately, so the next load takes the decode branch.
			_guildSearchOption = new GuildSearchOptionVO
			{
				region = GameData.actor.actorCountry.countryRegion.code,
				minMemberCount = 1,
				maxMemberCount = 50,
				joinable = true
			};
			guildFindOption = JSON.Encode(_guildSearchOption);
			PlayerPrefs.SetString("PREFS_KEY_LAST_GUILD_SEARCH_OPTION" + GameData.actor.id, guildFindOption);
		}
		else
		{
			_guildSearchOption = JSON.Decode<GuildSearchOptionVO>(guildFindOption);
		}
	}

	public override void OnEnter()
	{
		base.OnEnter();
		// Region.Any is matched by code and used directly instead of being looked up through
		// DataHelper.
		Region region = _guildSearchOption.region == Region.Any.code ? Region.Any : DataHelper.GetRegion(_guildSearchOption.region);
		_location.text = region.name;
		_lowText.text = _guildSearchOption.minMemberCount.ToString();
		_hightText.text = _guildSearchOption.maxMemberCount.ToString();
		_searchInput.placeholder.GetComponent<Text>().text = APIGame.LOC_TEXT("ARENA_TEXT_32");
		// The search text is not part of the saved option and starts empty on every entry.
		_searchInput.text = string.Empty;
		UpdateJoinableButton();
	}

	private void UpdateJoinableButton()
	{
		Image image = _joinableButton.GetComponent<Image>();
		// Joinable shows an ungreyed image with one text and style, and not joinable shows a
		// greyed image with another.
		if (_guildSearchOption.joinable)
		{
			UIUtils.UnGreyImage(image);
			_joinableButtonText.text = APIGame.LOC_TEXT("GUILD_SETTING_004");
			_joinableButtonText.StyleType = UITextStyleType.BUTTON_STYLE_3;
		}
		else
		{
			UIUtils.GreyImage(image);
			_joinableButtonText.text = APIGame.LOC_TEXT("GUILD_SETTING_011");
			_joinableButtonText.StyleType = UITextStyleType.BUTTON_STYLE_13;
		}
	}

	public override void AddListener()
	{
		base.AddListener();
		UIEventTrigger.Get(_closeButton).onClick = Close;
		UIEventTrigger.Get(_locationButton).onClick = OnChangeLocationButtonClick;
		UIEventTrigger.Get(_joinableButton).onClick = OnJoinableButtonClick;
		UIEventTrigger.Get(_saveButton).onClick = SaveOptions;
		UIEventTrigger.Get(_lowMinusButton).onClick = OnLowMinusButtonClick;
		UIEventTrigger.Get(_lowAddButton).onClick = OnLowAddButtonClick;
		UIEventTrigger.Get(_hightMinusButton).onClick = OnHightMinusButtonClick;
		UIEventTrigger.Get(_hightAddButton).onClick = OnHightAddButtonClick;
		// Registered here and unregistered in RemoveListener, so HandleLocationEvent receives
		// region choices only while this dialog's listeners are attached.
		APIGame.eventManager.Register(EventNotifyType.GUILD_SELECT_LOCATION_CHANGE, HandleLocationEvent);
	}

	public override void RemoveListener()
	{
		base.RemoveListener();
		UIEventTrigger.Get(_closeButton).onClick = null;
		UIEventTrigger.Get(_locationButton).onClick = null;
		UIEventTrigger.Get(_joinableButton).onClick = null;
		UIEventTrigger.Get(_saveButton).onClick = null;
		UIEventTrigger.Get(_lowMinusButton).onClick = null;
		UIEventTrigger.Get(_lowAddButton).onClick = null;
		UIEventTrigger.Get(_hightMinusButton).onClick = null;
		UIEventTrigger.Get(_hightAddButton).onClick = null;
		APIGame.eventManager.UnRegister(EventNotifyType.GUILD_SELECT_LOCATION_CHANGE, HandleLocationEvent);
	}
	
    private void SaveOptions(GameObject go)
    {
		// The dialog closes before saving. The search then runs only when a GuildSearchView exists
		// and is active, and it uses the text typed here.
		Close(null);
		string guildFindOption = JSON.Encode(_guildSearchOption);
		PlayerPrefs.SetString("PREFS_KEY_LAST_GUILD_SEARCH_OPTION" + GameData.actor.id, guildFindOption);
		GuildSearchView view = APIGame.viewManager.GetView<GuildSearchView>();
		if(view != null && view.gameObject.activeSelf)
		{
			view.OnSearchGuild(_searchInput.text);
		}
    }

    private void OnChangeLocationButtonClick(GameObject obj)
    {
		// Sends GuildModule the pair (true, current region code); the chosen region returns
		// through HandleLocationEvent.
		var tuple = Tuple.Create<bool, string>(true, _guildSearchOption.region);
		APIGame.moduleManager.DispaterEventToModule("GuildModule", "GuildSelectRegion_show", tuple);
    }

    private void OnJoinableButtonClick(GameObject obj)
    {
	    _guildSearchOption.joinable = !_guildSearchOption.joinable;
		UpdateJoinableButton();
    }

    private void HandleLocationEvent(object data)
    {
	    // The event data must be a Region; only its code is stored in the option, and its name is
	    // shown.
	    var region = data as Region;
	    _guildSearchOption.region = region.code;
	    _location.text = region.name;
    }

    private void OnLowMinusButtonClick(GameObject obj)
    {
	    _guildSearchOption.minMemberCount--;
	    // The minimum never drops below 1; for example, 1 becomes 0 and is reset to 1.
	    if (_guildSearchOption.minMemberCount <= 0)
	    {
		    _guildSearchOption.minMemberCount = 1;
	    }
	    _lowText.text = _guildSearchOption.minMemberCount.ToString();
    }

    private void OnLowAddButtonClick(GameObject obj)
    {
	    _guildSearchOption.minMemberCount++;
	    // The minimum never exceeds the maximum; for example, with both at 50 a press gives 51,
	    // which is clamped back to 50.
	    if (_guildSearchOption.minMemberCount > _guildSearchOption.maxMemberCount)
	    {
		    _guildSearchOption.minMemberCount = _guildSearchOption.maxMemberCount;
	    }
	    _lowText.text = _guildSearchOption.minMemberCount.ToString();
    }

    private void OnHightMinusButtonClick(GameObject obj)
    {
	    _guildSearchOption.maxMemberCount--;
	    // The maximum never drops below the minimum; for example, with min 5 and max 5 a press
	    // gives 4, which is reset to 5.
	    if (_guildSearchOption.maxMemberCount < _guildSearchOption.minMemberCount)
	    {
		    _guildSearchOption.maxMemberCount = _guildSearchOption.minMemberCount;
	    }
	    _hightText.text = _guildSearchOption.maxMemberCount.ToString();
    }

    private void OnHightAddButtonClick(GameObject obj)
    {
	    _guildSearchOption.maxMemberCount++;
	    // The maximum is capped by ConfigValue.GetGuildSize(), read on every press.
	    if (_guildSearchOption.maxMemberCount > ConfigValue.GetGuildSize())
	    {
		    _guildSearchOption.maxMemberCount = ConfigValue.GetGuildSize();
	    }
	    _hightText.text = _guildSearchOption.maxMemberCount.ToString();
    }
}
