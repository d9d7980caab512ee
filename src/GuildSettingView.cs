/*
 * Lets the player edit guild preferences in a dialog. RefreshData copies the current guild
 * preference into a working copy and fills the widgets from it. The arrow, plus and minus buttons,
 * the input fields, and the events sent back by the name, badge and region pickers all update the
 * widgets or that copy. OnClickSave checks the description length and fills any empty numeric
 * fields. It then sends the copy as JSON, and on success writes its fields back into the live
 * guild preference and dispatches GUILD_SAVE_PREFERENCE. Init must run before AddListener and
 * RefreshData, because both use the widgets and the view model it binds.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

public class GuildSettingView : BigDialog
{
    public const string UI_RES_NAME = "GuildSettingsPanel";

    private UIButton _closeButton;
    private UIButton _changeNameButton;
    private UIButton _changeBandgeButton;
    private UIButton _changeLocationButton;
    private UIButton _leftArrowImage;
    private UIButton _rightArrowImage;
    private UIButton _changeLevel;
    private UIButton _plusButton;
    private UIButton _minusButton;
    private UIButton _contributePointAddBtn;
    private UIButton _contributePointMinuBtn;
    private Button _cancelButton;
    private Button _saveButton;
	/// <summary>
	/// Cap on the weighted description length enforced while typing, where each character above
	/// code 127 counts as 2 and every other character as 1; OnClickSave applies a lower limit of
	/// 1000.
	/// </summary>
	private const int CONSTENT_MAX_LENGTH = 2000;
	private UIText _titleText;
	private UIText _guildText;
    private UIText _nameText;
    private UIText _changeNameText;
    private UIText _changeText;
    private UIText _badgeText;
    private UIText _applicationTypeText;
    private UIText _typeText;
    private UIText _levelLimitText;
    private UIText _limitNumText;
    private UIText _changeText2;
    private UIText _introductionText;
    private UIText _cancelText;
    private UIText _saveText;
    private UIText _changeLocation;
    private UIText _locationText;
    private UIText _location;
    private UIText _contributePointText;

    private Text _placeHolder;

    /// <summary>
    /// Join types in the order the arrow buttons cycle through them; index holds the position of
    /// the current joinType, so index 0 maps to joinType 2 and index 2 to joinType 0.
    /// </summary>
    int[] types = new [] { 2, 1, 0 };

    private Image _guildBadgeImage;
    private InputField _introductionInputField;
    private InputField _limitLevelInputField;
    private InputField _donationInputField;
    private ScrollRect _scrollRect;
    GuildViewModel _guildViewModel;
    /// <summary>
    /// Working copy of the guild preference that every edit in this dialog writes to; fields reach
    /// the live preference only inside the save callback.
    /// </summary>
    GuildPreference _guildPreference;
    private int index;
    /// <summary>
    /// Lowest allowed minimum actor level, read once in Init; it is the floor for the level field
    /// and its default when the field is empty on save.
    /// </summary>
    int _minLevelConfig;
    Region _guildRegion;
    /// <summary>
    /// A donationCap equal to this value is displayed as the view model's daily donation ceiling
    /// instead of as a number of its own.
    /// </summary>
    const int defaultValue = -1;
	public override void Init()
    {
		base.Init();
		InitComponent();
        // The view model and minimum level are cached here, so AddListener and RefreshData depend
        // on Init having run first.
        _guildViewModel = APIGame.viewModelManager.guildViewModel;
        _minLevelConfig = ConfigValue.GetGuildMinActorLevel();
	}
   
	private void InitComponent()
    {
        // Widgets are taken by position from uiComponents, so these indices must match the order
        // of components in the panel; the cancel and save entries are kept as plain Buttons
        // without a cast.
        _closeButton = uiComponents.buttons[0] as UIButton;
        _changeNameButton = uiComponents.buttons[1] as UIButton;
        _changeBandgeButton = uiComponents.buttons[2] as UIButton;
        _leftArrowImage = uiComponents.buttons[3] as UIButton;
        _rightArrowImage = uiComponents.buttons[4] as UIButton;
        _changeLevel = uiComponents.buttons[5] as UIButton;
        _cancelButton = uiComponents.buttons[6];
        _saveButton = uiComponents.buttons[7];
        _plusButton = uiComponents.buttons[8] as UIButton;
        _minusButton = uiComponents.buttons[9] as UIButton;
        _changeLocationButton = uiComponents.buttons[10] as UIButton;
        _contributePointAddBtn = uiComponents.buttons[11] as UIButton;
        _contributePointMinuBtn = uiComponents.buttons[12] as UIButton;
        _titleText = uiComponents.texts[0] as UIText;
        _guildText = uiComponents.texts[1] as UIText;
        _nameText = uiComponents.texts[2] as UIText;
        _changeNameText = uiComponents.texts[3] as UIText;
        _changeText = uiComponents.texts[4] as UIText;
        _badgeText = uiComponents.texts[5] as UIText;
        _applicationTypeText = uiComponents.texts[6] as UIText;
        _typeText = uiComponents.texts[7] as UIText;
        _levelLimitText = uiComponents.texts[8] as UIText;
        _limitNumText = uiComponents.texts[9] as UIText;
        _changeText2 = uiComponents.texts[10] as UIText;
        _introductionText = uiComponents.texts[11] as UIText;
        _placeHolder = uiComponents.texts[12];
        _cancelText = uiComponents.texts[13] as UIText;
        _saveText = uiComponents.texts[14] as UIText;
        _locationText = uiComponents.texts[15] as UIText;
        _location = uiComponents.texts[16] as UIText;
        _changeLocation = uiComponents.texts[17] as UIText;
        _contributePointText = uiComponents.texts[18] as UIText;

        _guildBadgeImage = uiComponents.images[0];
        _introductionInputField = uiComponents.inputs[0];
        // Each typed character passes through OnValidateInputConstent to enforce the length cap,
        // and each change passes through OnInputValueConstent to strip surrogate code units.
        _introductionInputField.onValidateInput += OnValidateInputConstent;
        _introductionInputField.onValueChanged.AddListener(OnInputValueConstent);
        _limitLevelInputField = uiComponents.inputs[1];
        _donationInputField = uiComponents.inputs[2];
        _scrollRect = uiComponents.scrollRects[0];

        _titleText.text = APIGame.LOC_TEXT("GUILD_SETTING_TITLE");
        _guildText.text = APIGame.LOC_TEXT("GUILD_SETTING_GUILD");
        // The same localization key labels all four change buttons.
        _changeNameText.text = APIGame.LOC_TEXT("ARENA_BTN_03");
        _changeText.text = APIGame.LOC_TEXT("ARENA_BTN_03");
        _changeText2.text = APIGame.LOC_TEXT("ARENA_BTN_03");
        _changeLocation.text = APIGame.LOC_TEXT("ARENA_BTN_03");
        _badgeText.text = APIGame.LOC_TEXT("GUILD_SETTING_BADGE");
        _applicationTypeText.text = APIGame.LOC_TEXT("GUILD_SETTING_APPLICATION_TYPE");
        _levelLimitText.text = APIGame.LOC_TEXT("GUILD_SETTING_LEVEL_LIMIT");
        _introductionText.text = APIGame.LOC_TEXT("GUILD_SETTING_INTRO");
        _placeHolder.text = APIGame.LOC_TEXT("ARENA_TEXT_32");
        _cancelText.text = APIGame.LOC_TEXT("BUTTON_007");
        _saveText.text = APIGame.LOC_TEXT("BUTTON_018");
        _locationText.text = APIGame.LOC_TEXT("GUILD_SETTING_001");
        _contributePointText.text = APIGame.LOC_TEXT("GUILD_DONATION_LIMIT");
    }

    public override void AddListener()
    {
        base.AddListener();
        UIEventTrigger.Get(_closeButton).onClick = Close;
        UIEventTrigger.Get(_changeNameButton).onClick = OnClickGuildNameChange;
        UIEventTrigger.Get(_changeBandgeButton).onClick = OnClickBadgeChange;
        UIEventTrigger.Get(_saveButton).onClick = OnClickSave;
        UIEventTrigger.Get(_leftArrowImage).onClick = OnClickApplicationTypeLeft;
        UIEventTrigger.Get(_rightArrowImage).onClick = OnClickApplicationTypeRight;
        UIEventTrigger.Get(_plusButton).onClick = OnClickPlusButton;
        UIEventTrigger.Get(_minusButton).onClick = OnClickMinusButton;
        UIEventTrigger.Get(_changeLocationButton).onClick = OnClickChangeLocationButton;
        UIEventTrigger.Get(_contributePointAddBtn).onClick = OnClickContributePointAddButton;
        UIEventTrigger.Get(_contributePointMinuBtn).onClick = OnClickContributePointMinusButton;
        // The badge, rename and region pickers report their results as events rather than return
        // values, so these handlers keep the working copy and labels in step with them.
        APIGame.eventManager.Register(EventNotifyType.GUILD_SELECT_BADGE_CHANGE, HandleEvent);
        APIGame.eventManager.Register(EventNotifyType.GUILD_CHANGE_NAME, HandleNameEvent);
        APIGame.eventManager.Register(EventNotifyType.GUILD_SELECT_LOCATION_CHANGE, HandleLocationEvent);
        // The level field clamps only its upper bound while typing and applies the lower bound on
        // end edit; the donation field clamps both bounds on every change.
        _limitLevelInputField.onValueChanged.AddListener((a) => OnLimitLevelInputChange());
        _limitLevelInputField.onEndEdit.AddListener((a) => OnLimitLevelInputEnd());
        _donationInputField.onValueChanged.AddListener((a) => OnDonationInputChange());
    }

    public override void RemoveListener()
    {
        base.RemoveListener();
        UIEventTrigger.Get(_closeButton).onClick = null;
        UIEventTrigger.Get(_changeNameButton).onClick = null;
        UIEventTrigger.Get(_changeBandgeButton).onClick = null;
        UIEventTrigger.Get(_saveButton).onClick = null;
        UIEventTrigger.Get(_leftArrowImage).onClick = null;
        UIEventTrigger.Get(_rightArrowImage).onClick = null;
        UIEventTrigger.Get(_plusButton).onClick = null;
        UIEventTrigger.Get(_minusButton).onClick = null;
        UIEventTrigger.Get(_changeLocationButton).onClick = null;
        UIEventTrigger.Get(_contributePointAddBtn).onClick = null;
        UIEventTrigger.Get(_contributePointMinuBtn).onClick = null;
        APIGame.eventManager.UnRegister(EventNotifyType.GUILD_SELECT_BADGE_CHANGE);
        APIGame.eventManager.UnRegister(EventNotifyType.GUILD_CHANGE_NAME, HandleNameEvent);
        APIGame.eventManager.UnRegister(EventNotifyType.GUILD_SELECT_LOCATION_CHANGE, HandleLocationEvent);
    }



    /// <summary>
    /// Reads the name from the live guild after a rename event, because the name is not part of the
    /// preference copy.
    /// </summary>
    void HandleNameEvent(object obj)
    {
        _nameText.text = _guildViewModel.guildDashboard.actorGuild.guild.name;
    }

    public override void RefreshData(object data)
    {
        base.RefreshData(data);
        // Edits in this dialog go to this clone; fields are written back to the live preference
        // only in the save callback.
        _guildPreference = _guildViewModel.guildDashboard.actorGuild.guild.preference.Clone() as GuildPreference;
        _nameText.text = _guildViewModel.guildDashboard.actorGuild.guild.name;
        _typeText.text = APIGame.LOC_TEXT(_guildViewModel.GetApplicationType(_guildPreference.joinType));
        _guildRegion = _guildViewModel.guildDashboard.actorGuild.guild.preference.guildRegion;
        _location.text = _guildRegion.name;

        // Finds the arrow position of the stored join type; if joinType is not one of types, index
        // keeps its previous value.
        for (int i = 0; i < types.Length; i++)
        {
            if (types[i] == _guildPreference.joinType)
            {
                index = i;
            }
        }

        _limitLevelInputField.text = _guildPreference.minActorLevel.ToString();
		_introductionInputField.text = _guildPreference.description;
        // Example: with donationCap -1 and a daily ceiling of 1000 the field shows 1000; with
        // donationCap 300 it shows 300.
        _donationInputField.text = _guildPreference.donationCap != defaultValue ? _guildPreference.donationCap.ToString() : _guildViewModel.GetDonationDailyCeiling().ToString();
        // The badge sprite is looked up by iconId in the guild icon table, using the live
        // preference.
        UIUtils.SetSprite(_guildBadgeImage, DataHelper.GetGuildIcons()[_guildViewModel.guildDashboard.actorGuild.guild.preference.iconId].icon);
        // Scrolls the panel back to the top each time the data is refreshed.
        _scrollRect.verticalNormalizedPosition = 1;
    }
    void HandleEvent(object data)
    {
        // The picker sends a GuildIcon; its sprite is shown and its id is stored in the working
        // copy for the next save.
        UIUtils.SetSprite(_guildBadgeImage, (data as GuildIcon).icon);
        _guildPreference.iconId = (data as GuildIcon).id;
    }

    private void OnClickGuildNameChange(GameObject obj)
    {
        APIGame.moduleManager.DispaterEventToModule("GuildModule", "GuildChangeNameView_show");
    }

    private void OnClickBadgeChange(GameObject obj)
    {
        APIGame.moduleManager.DispaterEventToModule("GuildModule", "GuildSelectBadge_show");
    }

    private void OnClickApplicationTypeLeft(GameObject obj)
    {
        // Wraps from the first position to the last: from index 0, left goes to 2, giving joinType
        // 0.
        index--;
        if (index<0)
        {
            index = 2;
        }
        _guildPreference.joinType = types[index];
        _typeText.text = APIGame.LOC_TEXT(_guildViewModel.GetApplicationType(_guildPreference.joinType));
    }

    private void OnClickApplicationTypeRight(GameObject obj)
    {
        // Wraps from the last position to the first: from index 2, right goes to 0, giving
        // joinType 2.
        index++;
        if (index > 2)
        {
            index = 0;
        }
        _guildPreference.joinType = types[index];
        _typeText.text = APIGame.LOC_TEXT(_guildViewModel.GetApplicationType(_guildPreference.joinType));
    }

    void OnClickPlusButton(GameObject go)
    {
        // Steps the minimum level up by 1 to a ceiling of 30. Example: field 30 gives 31, which
        // only shows the max toast and leaves the field at 30; field 29 gives 30, which is written
        // back.
        int tempNum = int.Parse(_limitLevelInputField.text);
        tempNum++;
        if (tempNum == 31)
        {
            Toast.Show(APIGame.LOC_TEXT("GUILD_DONATION_LIMIT_MAX"));
            return;
        }
        if (tempNum > 30)
        {
            tempNum = 30;
        }
        _limitLevelInputField.text = tempNum.ToString();
    }

    void OnClickContributePointAddButton(GameObject go)
    {
        // Steps the donation cap up by 100 to the daily ceiling. Example with a ceiling of 1000:
        // field 1000 gives 1100, which only shows the max toast; field 950 gives 1050, which is
        // clamped to 1000.
        int tempNum = int.Parse(_donationInputField.text);
        tempNum = tempNum + 100;

		if (tempNum == _guildViewModel.GetDonationDailyCeiling() + 100)
		{
			Toast.Show(APIGame.LOC_TEXT ("GUILD_DONATION_LIMIT_MAX"));
			return;
		}
		if (tempNum > _guildViewModel.GetDonationDailyCeiling ())
		{
			tempNum = _guildViewModel.GetDonationDailyCeiling ();
		}
        _donationInputField.text = tempNum.ToString();
    }


    void OnClickContributePointMinusButton(GameObject go)
    {
		// Steps down by 100 to a floor of 0: field 0 gives -100 and only shows the min toast,
		// while field 50 gives -50, which is clamped to 0.
		int tempNum = int.Parse (_donationInputField.text);
		tempNum = tempNum - 100;
		if (tempNum == -100) {
			Toast.Show(APIGame.LOC_TEXT("GUILD_DONATION_LIMIT_MIN"));
			return;
		}
		if (tempNum < 0)
		{
			tempNum = 0;
		}
		_donationInputField.text = tempNum.ToString();
    }

    void OnClickMinusButton(GameObject go)
    {
		// Steps down by 1 to _minLevelConfig. With a floor of 5, field 5 gives 4 and only shows
		// the min toast, while field 3 gives 2 and is clamped up to 5.
		int tempNum = int.Parse (_limitLevelInputField.text);
        tempNum--;
        if (tempNum == _minLevelConfig - 1)
        {
            Toast.Show(APIGame.LOC_TEXT("GUILD_DONATION_LIMIT_MIN"));
            return;
        }
        if (tempNum < _minLevelConfig)
        {
            tempNum = _minLevelConfig;
        }
		_limitLevelInputField.text = tempNum.ToString();
    }
    void OnLimitLevelInputChange()
    {
        // A lone minus sign cannot be parsed as a number, so it is cleared and the now empty field
        // is left alone.
        if (_limitLevelInputField.text == "-")
        {
            _limitLevelInputField.text = null;
        }
        if (string.IsNullOrEmpty(_limitLevelInputField.text))
        {
            return;
        }
        var tempNum = int.Parse(_limitLevelInputField.text);
        // Only the upper bound is enforced while typing, so a partial value such as 1 on the way
        // to 15 is not forced up to the minimum level.
        if (tempNum > 30)
        {
            tempNum = 30;
        }
        _limitLevelInputField.text = tempNum.ToString();

    }

    void OnLimitLevelInputEnd()
    {
        if (_limitLevelInputField.text == "-")
        {
            _limitLevelInputField.text = null;
        }
        if (string.IsNullOrEmpty(_limitLevelInputField.text ))
        {
            return;
        }
        // When editing ends the value is clamped to the range from _minLevelConfig to 30; an empty
        // field stays empty until OnClickSave fills it.
        var tempNum = int.Parse(_limitLevelInputField.text);
        if (tempNum > 30)
        {
            tempNum = 30;
        }
        if (tempNum < _minLevelConfig)
        {
            tempNum = _minLevelConfig;
        }
        _limitLevelInputField.text = tempNum.ToString();

    }

    void OnDonationInputChange()
    {
        if (_donationInputField.text == "-")
        {
            _donationInputField.text = null;
        }
        if (string.IsNullOrEmpty(_donationInputField.text))
        {
            return;
        }
        var tempNum = int.Parse(_donationInputField.text);
		// Unlike the level field, both bounds apply on every change, so the value stays between 0
		// and the daily ceiling while typing.
		if (tempNum > _guildViewModel.GetDonationDailyCeiling ())
		{
			tempNum = _guildViewModel.GetDonationDailyCeiling ();
		}
        if (tempNum < 0)
        {
            tempNum = 0;
        }
        _donationInputField.text = tempNum.ToString();
    }

    private void OnClickLevelChange(GameObject obj)
    {
    }

	/// <summary>
	/// Weighted length: two ASCII letters and one CJK character give 1 + 1 + 2 = 4. Each UTF-16
	/// unit is counted separately, so a surrogate pair counts 4.
	/// </summary>
	int GetStringLength(string _str)
	{
		char[] ss = _str.ToCharArray();
		int len = 0;
		for (int j = 0; j < ss.Length; j++)
		{
			if (ss [j] > 127) {
				len += 2;
			} else {
				len += 1;
			}

		}
		return len;
	}

    void OnInputValueConstent(string text)
    {
        var tempText = _introductionInputField.text;
        // \p{Cs} matches UTF-16 surrogate code units, so characters outside the Basic Multilingual
        // Plane, such as many emoji, are removed from the description.
        var matcher = Regex.Replace(tempText, @"\p{Cs}", string.Empty);
        _introductionInputField.text = matcher;
    }
	/// <summary>
	/// Called by the InputField for each character it is about to insert; returning the null
	/// character rejects it. Example: at a weighted length of 1999, an ASCII character gives 2000
	/// and is kept, while a CJK character gives 2001 and is rejected.
	/// </summary>
	char OnValidateInputConstent(string text, int charIndex, char addedChar)
	{
		int currentLength = GetStringLength (text);
		int addLength;
		if (addedChar > 127) {
			addLength = 2;
		} else {
			addLength = 1;
		}
		int newLength = currentLength + addLength;
		if (newLength > CONSTENT_MAX_LENGTH) {
			return System.Convert.ToChar("\0");
		}
		return addedChar;
	}

    private void OnClickSave(GameObject obj)
    {
		// A description over 1000 weighted units only opens an alert, and nothing is sent, even
		// though typing allows up to 2000.
		int tempNumber = this.GetStringLength(_introductionInputField.text);
        TipContent tipContent;
        if (tempNumber > 1000)
        {
            tipContent = TipContent.CreateAlertTip(APIGame.LOC_TEXT("GUILD_DESCRIPTION_TOOLONG"), APIGame.LOC_TEXT("BUTTON_011"));
            SmallWindowView.Show(tipContent, null);
        }
        else {
            int number = 0;
			int.TryParse (_placeHolder.text, out number);
			_guildPreference.description = _introductionInputField.text;
			// Empty numeric fields are filled before parsing: the level with _minLevelConfig, and
			// the donation cap with the stored cap or, when that is -1, the daily ceiling.
			if (string.IsNullOrEmpty(_limitLevelInputField.text))
			{
				_limitLevelInputField.text = _minLevelConfig.ToString();
			}
			_guildPreference.minActorLevel = int.Parse (_limitLevelInputField.text);
            if(string.IsNullOrEmpty(_donationInputField.text))
            {
                _donationInputField.text = _guildPreference.donationCap != defaultValue ? _guildPreference.donationCap.ToString() : _guildViewModel.GetDonationDailyCeiling().ToString();
            }
            _guildPreference.donationCap = int.Parse(_donationInputField.text);
            // The whole working copy is sent as JSON; the live preference is written only if the
            // save callback runs.
            string jsonStr = JSON.Encode(_guildPreference);
            Debug.Log("OnClickSave:" + jsonStr);
            _guildViewModel.SavePreference(jsonStr, () =>
            {
                // On success the dialog closes, the saved fields are copied one by one into the
                // live preference, and then GUILD_SAVE_PREFERENCE is dispatched.
                Close(null);
                _guildViewModel.guildDashboard.actorGuild.guild.preference.description = _guildPreference.description;
                _guildViewModel.guildDashboard.actorGuild.guild.preference.minActorLevel = _guildPreference.minActorLevel;
                _guildViewModel.guildDashboard.actorGuild.guild.preference.joinType = _guildPreference.joinType;
                _guildViewModel.guildDashboard.actorGuild.guild.preference.iconId = _guildPreference.iconId;
                _guildViewModel.guildDashboard.actorGuild.guild.preference.region = _guildPreference.region;
                _guildViewModel.guildDashboard.actorGuild.guild.preference.donationCap = _guildPreference.donationCap;
                APIGame.eventManager.Dispatcher(EventNotifyType.GUILD_SAVE_PREFERENCE);
            });
        }
    }

    private void OnClickCancel(GameObject obj)
    {
    }

    void HandleLocationEvent(object data)
    {   
        // The picker sends a Region; its code goes into the working copy and its name is shown on
        // the label.
        _guildRegion = data as Region;
        _guildPreference.region = _guildRegion.code;
        _location.text = _guildRegion.name;
    }
    
    void OnClickChangeLocationButton(GameObject obj)
    {
        // The region picker receives false together with the region code from the live preference,
        // not a region chosen earlier in this dialog.
        var OpenOrClose = Tuple.Create(false,_guildViewModel.guildDashboard.actorGuild.guild.preference.guildRegion.code);
        APIGame.moduleManager.DispaterEventToModule("GuildModule", "GuildSelectRegion_show", OpenOrClose);
    }
}
