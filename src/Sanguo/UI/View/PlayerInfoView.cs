/*
 * Shows and drives the player profile dialog: identity, level and experience, server time,
 * account-linking buttons, audio and combat toggles, and a scrolling list of sections with a tab
 * bar. Init binds every widget by fixed index from uiComponents and adapts visibility to
 * GameConfig.Channel.source, AddListener wires the handlers, and RefreshData fills the values from
 * GameData each time the dialog is shown. Tab clicks animate the content to a section through
 * SelectBanner, while drag and scroll events run ChangeSelectedBtn to highlight the tab of the
 * section nearest the viewport. A repeating interval keeps the server clock text current until
 * OnExit clears it.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PlayerProfileView : BigDialog
{    
    public const string UI_RES_NAME = "PlayerProfilePanel";
    
    /// <summary>
    /// Formats a label and a value, e.g. "ID" and 1024 give "ID: 1024".
    /// </summary>
    private const string id_format = "{0}: {1}";
    
    /// <summary>
    /// Formats a label, the current value and the target, e.g. "EXP", 450 and 1000 give "EXP:
    /// 450/1000".
    /// </summary>
    private const string exp_format = "{0}: {1}/{2}";
    
    private UIButton bt_close;
    
    private UIButton bt_choose_language;
    
    private UIButton bt_logout;
    
    private UIButton bt_rename;
    
    private UIButton liveOn;
    
    private UIButton liveOff;

    private UIButton _rankingButton;
    
    private UIButton _bindButton;
    
    private UIButton _setRankBTN;
    
    private UIButton _setAchievementBTN;

    private UnityEngine.UI.Text _googleAccountText;

    private UnityEngine.UI.Button _exitButton;

    private UIButton _userLogoBtn;
    
    private UIText _userLogoText;
    
    private UIButton _countryBtn;
    
    private UIText _countryText;
    
    private UnityEngine.UI.Image _countryFlag;

    private UnityEngine.UI.Image _bingImage;
    
    private UnityEngine.UI.Image _flagImage;
    
    private UnityEngine.UI.Image _headFrameImage;
    
    private UnityEngine.UI.Image _sourceIcon;

    private UIButton _privacyBtn;

    private UIButton _termBtn;

    private UIText _privacyText;

    private UIText _termText;
    
    private GameObject _playerInfoObj;

    private UIButton _changeTitleButton;

    private UIText _changeTitleText;

    private UIText _maxMercenaryLevel;

    private UIButton _mediaLinkButton;

    private UIToggle _facebookLoginTog;

    private UIText _facebookLoginText;

    private UIButton _facebookLoginBtn;

    private UIButton _giftCodeButton;

    private UIText _giftCodeText;
    
    private UIText _musicBgText;

    private UIText _musicEffecText;

    private UIText _misoperationtText;

    private UIText _autoUltText;

    private UIText _passiveEffectText;

    private UnityEngine.UI.Toggle _musicBgToggle;

    private UnityEngine.UI.Toggle _musicEffectToggle;

    private UnityEngine.UI.Toggle _misopeartionToggle;

    private UnityEngine.UI.Toggle _autoUltToggle;

    private UnityEngine.UI.Toggle _passiveEffectToggle;
    
    private GameObject _btnList;

    private ProfileTabBtnBar _tabBtnBar;

    private UnityEngine.UI.ScrollRect _scrollRect;

    private UnityEngine.RectTransform _content;

    private UnityEngine.RectTransform _viewport;

    /// <summary>
    /// The content's local y from the previous ChangeSelectedBtn call, compared as whole units to
    /// tell whether scrolling is still moving.
    /// </summary>
    private float _contentY = 0f;

    private UIText _personalDetails;

    private UIText _commonText;

    private UIText _settingText;

    private UIText _systemSettingText;
    
    private UIText _waithCGText;

    private UIButton _watchCGButton;

    /// <summary>
    /// Handle of the clock interval started in RefreshData; -1 means no interval is running, which
    /// OnExit checks before clearing.
    /// </summary>
    private long timeId = -1;

    private long _liveButtonsUpdateTimerId;

    /// <summary>
    /// Index of the section the tab bar reflects; -1 after RefreshData, when the first tab button
    /// is selected without scrolling.
    /// </summary>
    private int _selectedIndex = -1;

    public override void Init()
    {
        base.Init();
           
        // Every widget below is taken by a fixed position in the uiComponents arrays, so these
        // indices must stay in step with the order of the panel's buttons, texts, images, toggles
        // and objects.
        this.bt_close = this.uiComponents.buttons[0] as UIButton;
        
        this.bt_choose_language = this.uiComponents.buttons[1] as UIButton;
        
        string lan_name = string.Empty;
        
        // Finds the display name of the active language by the first config entry whose code
        // matches; if none matches, the label is set to an empty string.
        for (int i = 0; i < APIGame.languageManager.config.languages.Count; i++)
        {
            Language lan = APIGame.languageManager.config.languages[i];
            if (lan.language == APIGame.languageManager.language)
            {
                lan_name = lan.name;
                break;
            }
        }
        
        this.uiComponents.texts[9].text = lan_name;
        
        this.bt_logout = this.uiComponents.buttons[4] as UIButton;
        
        this.bt_rename = this.uiComponents.buttons[5] as UIButton;
        
        this.liveOn = this.uiComponents.buttons[14] as UIButton;
        
        this.liveOff = this.uiComponents.buttons[15] as UIButton;

        this._setRankBTN = this.uiComponents.buttons[16] as UIButton;

        this._setAchievementBTN = this.uiComponents.buttons[17] as UIButton;

        this.uiComponents.texts[12].text = APIGame.LOC_TEXT("PLAYERINFO_006");

        this.uiComponents.texts[13].text = APIGame.LOC_TEXT("PLAYERINFO_009");

        this._bindButton = this.uiComponents.buttons[11] as UIButton;

        this._bindButton.gameObject.SetActive(GameConfig.Channel.showBind);

        this._exitButton = this.uiComponents.buttons[18];
        
        this._googleAccountText = this.uiComponents.texts[23];

        this.uiComponents.texts[26].text = APIGame.LOC_TEXT("PLAYERINFO_022");

        this.uiComponents.texts[27].text = APIGame.LOC_TEXT("PLAYERINFO_007");

        this.uiComponents.texts[28].text = APIGame.LOC_TEXT("PLAYERINFO_008");

        this.uiComponents.texts[29].text = APIGame.LOC_TEXT("PLAYERINFO_022");

        // Picks the account-link label by channel source; every source not listed here, STEAM
        // included, falls into the final branch.
        if (GameConfig.Channel.source == GameConfig.Source.APPLE)
        {
            this._googleAccountText.text = APIGame.LOC_TEXT("PLAYERINFO_021");
        }
        else if (GameConfig.Channel.source == GameConfig.Source.GOOGLE)
        {
            this._googleAccountText.text = APIGame.LOC_TEXT("PLAYERINFO_012");
        }
        else if(GameConfig.Channel.source == GameConfig.Source.XBOXLIVE)
        {
            this._googleAccountText.text = APIGame.LOC_TEXT("PLAYERINFO_031");
        }
        else
        {
            this._googleAccountText.text = APIGame.LOC_TEXT("PLAYERINFO_026");
        }

        this.uiComponents.texts[24].text = APIGame.LOC_TEXT("PLAYERINFO_013");

        this.uiComponents.texts[25].text = APIGame.LOC_TEXT("PLAYERINFO_014");

        this.uiComponents.texts[30].text = APIGame.LOC_TEXT("BUTTON_EXIT");

        this._userLogoBtn = this.uiComponents.buttons[12] as UIButton;
        
        this._countryBtn = this.uiComponents.buttons[13] as UIButton;
        
        this._countryFlag = this.uiComponents.images[2];
        
        this._flagImage = this.uiComponents.images[4];

        this._headFrameImage = this.uiComponents.images[5];

        this._sourceIcon = this.uiComponents.images[6];

        // GOOGLE and every other source not matched above share the last sprite.
        if (GameConfig.Channel.source == GameConfig.Source.APPLE)
        {
            UIUtils.SetSprite(this._sourceIcon, "gamecenter");
        }
        else if (GameConfig.Channel.source == GameConfig.Source.XBOXLIVE)
        {
            UIUtils.SetSprite(this._sourceIcon, "xboxlive");
        }
        else
        {
            UIUtils.SetSprite(this._sourceIcon, "google");
        }

        this._privacyBtn = this.uiComponents.buttons[19] as UIButton;
        this._privacyText = this.uiComponents.texts[31] as UIText;
        this._privacyText.text = APIGame.LOC_TEXT("SHOP_SUBSCRIPTION_02");
        // The privacy and terms buttons appear only when the channel defines the matching URL, so
        // their click handlers never open an empty address.
        this._privacyBtn.gameObject.SetActive(!string.IsNullOrEmpty(GameConfig.Channel.privacyUrl));

        this._termBtn = this.uiComponents.buttons[20] as UIButton;
        this._termText = this.uiComponents.texts[32] as UIText;
        this._termText.text = APIGame.LOC_TEXT("SHOP_SUBSCRIPTION_03");
        this._termBtn.gameObject.SetActive(!string.IsNullOrEmpty(GameConfig.Channel.userTermUrl));

        // STEAM hides both language choice and logout; it is also the only source that shows the
        // exit button below.
        bool showLanguageBtn = GameConfig.Channel.source != GameConfig.Source.STEAM;
        bool showLogoutBtn = GameConfig.Channel.source != GameConfig.Source.STEAM;

        this.bt_choose_language.gameObject.SetActive(showLanguageBtn);
        this.bt_logout.gameObject.SetActive(showLogoutBtn);

        if (GameConfig.Channel.source == GameConfig.Source.STEAM)
        {
            this._exitButton.gameObject.SetActive(true);
        }
        else
        {
            this._exitButton.gameObject.SetActive(false);
        }

        this._playerInfoObj = this.uiComponents.objs[0];

        // Both live buttons start hidden and nothing in this class shows them again.
        this.liveOn.gameObject.SetActive(false);
        this.liveOff.gameObject.SetActive(false);

        this._changeTitleButton = this.uiComponents.buttons[21] as UIButton;

        this._changeTitleText = this.uiComponents.texts[33] as UIText;

        this._changeTitleText.text = APIGame.LOC_TEXT("PLAYERINFO_023");

        this._maxMercenaryLevel = this.uiComponents.texts[34] as UIText;

        this.uiComponents.texts[35].text = APIGame.LOC_TEXT("PLAYERINFO_025");

        this._mediaLinkButton = this.uiComponents.buttons[22] as UIButton;

        this._mediaLinkButton.gameObject.SetActive(GameConfig.Channel.showMediaLink);

        this._facebookLoginBtn = this.uiComponents.buttons[23] as UIButton;

        this._facebookLoginText = this.uiComponents.texts[36] as UIText;

        this._facebookLoginTog = this.uiComponents.toggles[0] as UIToggle;

        this._giftCodeButton = this.uiComponents.buttons[24] as UIButton;
        this._giftCodeButton.gameObject.SetActive(GameConfig.Channel.showGiftCode);
        this._giftCodeText = this.uiComponents.texts[37] as UIText;
        this._giftCodeText.text = APIGame.LOC_TEXT("GIFTCODE_VIEW_004");

        this._musicBgText = this.uiComponents.texts[38] as UIText;
        this._musicBgText.text = APIGame.LOC_TEXT("PLAYERINFO_004");
        this._musicEffecText = this.uiComponents.texts[39] as UIText;
        this._musicEffecText.text = APIGame.LOC_TEXT("PLAYERINFO_005");
        this._misoperationtText = this.uiComponents.texts[40] as UIText;
        this._misoperationtText.text = APIGame.LOC_TEXT("PLAYERINFO_027");
        this._autoUltText = this.uiComponents.texts[41] as UIText;
        this._autoUltText.text = APIGame.LOC_TEXT("PLAYERINFO_028");
        this._passiveEffectText = this.uiComponents.texts[42] as UIText;
        this._passiveEffectText.text = APIGame.LOC_TEXT("PLAYERINFO_029");
        this._musicBgToggle = this.uiComponents.toggles[1];
        this._musicEffectToggle = this.uiComponents.toggles[2];
        this._misopeartionToggle = this.uiComponents.toggles[3];
        this._autoUltToggle = this.uiComponents.toggles[4];
        this._passiveEffectToggle = this.uiComponents.toggles[5];
        this._watchCGButton = this.uiComponents.buttons[25] as UIButton;
        this._watchCGButton.gameObject.SetActive(GameConfig.Channel.watchGameCG);

        this._btnList = this.uiComponents.objs[1];
        // The tab bar component is added at runtime to the button-list object, and its click
        // callback feeds SelectBanner.
        this._tabBtnBar = this._btnList.AddComponent<ProfileTabBtnBar>();
        this._tabBtnBar.Initialize();
        this._tabBtnBar.ItemClick = TabBtnClick;
        this._scrollRect = this.uiComponents.scrollRects[0];
        this._content = this._scrollRect.content;
        this._viewport = this._scrollRect.viewport;

        this._personalDetails = this.uiComponents.texts[43] as UIText;
        this._commonText = this.uiComponents.texts[44] as UIText;
        this._settingText = this.uiComponents.texts[45] as UIText;
        this._systemSettingText = this.uiComponents.texts[46] as UIText;
        this._waithCGText = this.uiComponents.texts[47] as UIText;
        // The font size is fixed before the text is set.
        UIUtils.SetFixFontSize(this._waithCGText);

        this._personalDetails.text = APIGame.LOC_TEXT("PROFILE_INFO_01");
        this._commonText.text = APIGame.LOC_TEXT("PROFILE_INFO_02");
        this._settingText.text = APIGame.LOC_TEXT("PROFILE_INFO_03");
        this._systemSettingText.text = APIGame.LOC_TEXT("PROFILE_INFO_04");
        this._waithCGText.text = APIGame.LOC_TEXT("PLAYERINFO_030");

        if (GameConfig.Channel.source == GameConfig.Source.XBOXLIVE)
        {
            this.bt_rename.gameObject.SetActive(false);
        }

        // Under STEAM the system-settings header is relabeled with the exit text, overwriting the
        // label set a few lines above.
        if (GameConfig.Channel.source == GameConfig.Source.STEAM)
        {
            this._systemSettingText.text = APIGame.LOC_TEXT("BUTTON_EXIT");
        }
    }

    /// <summary>
    /// True only when the channel allows the social login, the SDK reports itself enabled and the
    /// "task" function is active; RefreshFacebookBtn and OnFacebookConnectButton both stop when it
    /// is false.
    /// </summary>
    private bool IsFBConnectEnabled
    {
        get { return GameConfig.Channel.facebookLogin && FacebookSdk.IsEnabled && GameUtil.GetFunctionActiveStatus("task"); }
    }

    private void UpdateLiveButtons()
    {
    }
    
    /// <summary>
    /// Fills every value from GameData each time the dialog is shown; the data argument is ignored.
    /// </summary>
    public override void RefreshData(object data)
    {
        int level = GameData.actor.level;
            
        // The shown level is capped at the configured maximum, e.g. an actor level of 62 with a
        // maximum of 60 displays 60.
        if (level > ConfigValue.GetMaxActorLevel())
        {
            level = ConfigValue.GetMaxActorLevel();
        }
            
        this.uiComponents.texts[2].text = level.ToString();
        
        this.uiComponents.texts[3].text = APIGame.viewModelManager.mainCityViewModel.GetActorName();

        this.uiComponents.texts[4].text = string.Format(id_format, DataHelper.GetLocalTexts()["PLAYERINFO_001"].text, GameData.actor.id);
        
        // Looks up the next level's row for the required experience; its value is read only when
        // the actor is below max level.
        ActorLevel actor_level = DataHelper.GetActorLevel(GameData.actor.level + 1);

        // Below max level the bar shows exp over the next level's requirement, e.g. 450 of 1000
        // gives 0.45; at max level the bar is full and the text switches to a localized label.
        this.uiComponents.sliders[0].value = !GameData.actor.IsMaxLevel() ? (float)(GameData.actor.exp) / (float)(actor_level.exp) : 1.0f;
        this.uiComponents.texts[5].text = !GameData.actor.IsMaxLevel() ? string.Format(exp_format, DataHelper.GetLocalTexts()["PLAYERINFO_002"].text, GameData.actor.exp, actor_level.exp) : APIGame.LOC_TEXT("HEROES_VIEW_003");

        this.uiComponents.texts[15].text = string.Format("<color=#fed9ae>{0}: </color><color=#ffffff>{1}</color>", DataHelper.GetLocalTexts()["PLAYERINFO_011"].text, GameData.currentServer.name);
            
        UIUtils.SetSprite(this.uiComponents.images[0], GameData.actor.face.resource.icon);
        
        UIUtils.SetSprite(this._countryFlag, GameData.actor.actorCountry.icon);
        
        UIUtils.SetSprite(this._flagImage, GameData.actor.actorCountry.icon);

        // The head frame is changed only when a title with an icon exists; otherwise the image
        // keeps whatever sprite it already had.
        if (GameData.actor.title != null && !string.IsNullOrEmpty(GameData.actor.title.resource.icon))
        {
            UIUtils.SetSprite(this._headFrameImage, GameData.actor.title.resource.icon);
        }
        
        // The toggles are set from the stored settings here; their click handlers write back
        // whatever the toggle shows at click time.
        this._musicEffectToggle.isOn = APIGame.audioManager.isSoundFxOpen;
        this._musicBgToggle.isOn = APIGame.audioManager.isBGMOpen;
        this._misopeartionToggle.isOn = CombatUtil.IsMisoperation();
        this._autoUltToggle.isOn = CombatUtil.IsAutoUlt();
        this._passiveEffectToggle.isOn = CombatUtil.IsPassiveEffect();

        // Starts a one-second clock refresh whose handle OnExit clears; the direct call right
        // after fills the text at once instead of after the first tick.
        this.timeId = Utils.SetInterval(this.RefreshTime, 1f);
        this.RefreshTime();

        RefreshBindButton();

        RefreshFacebookBtn(FacebookSdk.LocalConnectStatus == FacebookSdk.ConnectStatus.Connected);

        // Leaderboard and achievement buttons show only for non-guest users on the GOOGLE or APPLE
        // sources.
        bool isGuest = GameData.msInitData.gameUser.guest;

        bool activeGoogleAndAppleSign = false;

        if (isGuest == false && (GameConfig.Channel.source == GameConfig.Source.GOOGLE || GameConfig.Channel.source == GameConfig.Source.APPLE))
        {
            activeGoogleAndAppleSign = true;
        }

        this._setRankBTN.gameObject.SetActive(activeGoogleAndAppleSign);
        this._setAchievementBTN.gameObject.SetActive(activeGoogleAndAppleSign);

        // The text is filled with the max mercenary level and then hidden.
        this._maxMercenaryLevel.text = APIGame.LOC_TEXT("PLAYERINFO_024", GameData.actor.actorLevel.maxMercenaryLevel);

        this._maxMercenaryLevel.gameObject.SetActive(false);

        // A negative index makes the tab bar select its first button and records -1 as the
        // selection.
        SelectTabBtnByIndex(-1);
    }
    
    /// <summary>
    /// Writes the server date and time as yyyy-MM-dd HH:mm:ss behind a localized label; called once
    /// in RefreshData and then by the interval.
    /// </summary>
    private void RefreshTime()
    {
        this.uiComponents.texts[14].text = string.Format("<color=#fed9ae>{0}: </color><color=#ffffff>{1}</color>", DataHelper.GetLocalTexts()["PLAYERINFO_010"].text, TimeUtil.Format(TimeUtil.ServerDate, "yyyy-MM-dd HH:mm:ss"));
    }

    /// <summary>
    /// Only guest users can bind an account: for them every graphic under the button is un-greyed
    /// and the button made interactable, for other users the graphics are greyed and the button
    /// disabled.
    /// </summary>
    private void RefreshBindButton()
    {
        bool isGuest = GameData.msInitData.gameUser.guest;

        var gos = this._bindButton.GetComponentsInChildren<MaskableGraphic>();

        if (isGuest)
        {
            for (int i = 0; i < gos.Length; i++)
            {
                UIUtils.UnGreyImage(gos[i]);
            }
        }
        else
        {
            for (int i = 0; i < gos.Length; i++)
            {
                UIUtils.GreyImage(gos[i]);
            }
        }

        this._bindButton.interactable = isGuest;
    }

    /// <summary>
    /// Shows the social-login button only when IsFBConnectEnabled holds; if not, it returns before
    /// touching the label or toggle, so they keep their previous state.
    /// </summary>
    private void RefreshFacebookBtn(bool isConnected)
    {
        _facebookLoginBtn.gameObject.SetActive(IsFBConnectEnabled);
        if (!IsFBConnectEnabled) return;
        // Connected shows the connected text in yellow and turns the toggle on; any other value
        // shows the disconnected text in red and turns the toggle off.
        if (isConnected)
        {
            _facebookLoginText.text = APIGame.LOC_TEXT("FB_CONNECTED");
            _facebookLoginText.StyleType = UITextStyleType.HIGHLIGHT_YELLOW;
        }
        else
        {
            _facebookLoginText.text = APIGame.LOC_TEXT("FB_DISCONNECTED");
            _facebookLoginText.StyleType = UITextStyleType.CONTRAST_RED;
        }
        _facebookLoginTog.isOn = isConnected;
    }

    /// <summary>
    /// Opens language choice by dispatching to its module; the label here is updated later through
    /// ChangeLanguage.
    /// </summary>
    private void ChooseLanguage(UnityEngine.GameObject go)
    {
        APIGame.moduleManager.DispaterEventToModule("ChooseLanguageModule", "ChooseLanguageModule_show");
    }
    
    /// <summary>
    /// Called from outside after a rename; reads the name from GameData rather than from the view
    /// model used in RefreshData.
    /// </summary>
    public void NameChanged()
    {
        this.uiComponents.texts[3].text = GameData.actor.name;
    }
    
    /// <summary>
    /// Dispatches the rename module and records an analytics action; the new name arrives through
    /// NameChanged.
    /// </summary>
    private void Rename(UnityEngine.GameObject go)
    {
        APIGame.moduleManager.DispaterEventToModule("ChangeNameModule", "ChangeNameModule_show");

        APIGame.ddnaManager.SendUserAction("profile", "name");
    }
    
    private void MusicOn()
    {
        APIGame.audioManager.SetBGMSetting(true);

        APIGame.ddnaManager.SendUserAction("profile", "music", "on");
    }
    
    private void MusicOff()
    {
        APIGame.audioManager.SetBGMSetting(false);
        APIGame.ddnaManager.SendUserAction("profile", "music", "off");
    }
    
    private void SoundOn()
    {
        APIGame.audioManager.SetSoundFxSetting(true);
        APIGame.ddnaManager.SendUserAction("profile", "sound", "on");
    }
    
    private void SoundOff()
    {
        APIGame.audioManager.SetSoundFxSetting(false);
        APIGame.ddnaManager.SendUserAction("profile", "sound", "off");
    }

    /// <summary>
    /// Reads the toggle after the click, so isOn already holds the new state the user chose.
    /// </summary>
    private void OnMusicBgToggleClick(GameObject obj)
    {
        if (_musicBgToggle.isOn)
        {
            MusicOn();
        }
        else
        {
            MusicOff();
        }
    }

    private void OnMusicEffectToggleClick(GameObject obj)
    {
        if (_musicEffectToggle.isOn)
        {
            SoundOn();
        }
        else
        {
            SoundOff();
        }
    }

    private void OnMisopeartionToggleClick(GameObject obj)
    {
        CombatUtil.SetMisoperation(_misopeartionToggle.isOn);
    }

    private void OnAutoUltToggleClick(GameObject obj)
    {
        CombatUtil.SetAutoUlt(_autoUltToggle.isOn);
    }

    private void OnPassiveEffectToggleClick(GameObject obj)
    {
        CombatUtil.SetPassiveEffect(_passiveEffectToggle.isOn);
    }

    /// <summary>
    /// Three states: NotSetted starts a real SDK connect whose result is passed to
    /// RefreshFacebookBtn; Connected and Disconnected only flip the locally stored status and
    /// redraw the button, with no SDK call.
    /// </summary>
    private void OnFacebookConnectButton(GameObject go)
    {
        if (!IsFBConnectEnabled)
            return;
        if (FacebookSdk.LocalConnectStatus == FacebookSdk.ConnectStatus.NotSetted)
        {
            FacebookSdk.Connect(RefreshFacebookBtn);
        }
        else if (FacebookSdk.LocalConnectStatus == FacebookSdk.ConnectStatus.Connected)
        {
            FacebookSdk.LocalConnectStatus = FacebookSdk.ConnectStatus.Disconnected;
            RefreshFacebookBtn(false);
        } 
        else if (FacebookSdk.LocalConnectStatus == FacebookSdk.ConnectStatus.Disconnected)
        {
            FacebookSdk.LocalConnectStatus = FacebookSdk.ConnectStatus.Connected;
            RefreshFacebookBtn(true);
        }
    }
    
    private void LiveOn(UnityEngine.GameObject go)
    {
    }
    
    private void LiveOff(UnityEngine.GameObject go)
    {
    }
    
    private void Logout(UnityEngine.GameObject go)
    {
        LoginAsync.Logout();

        Log.Debug("Logout");
    }

    private void OnClickSetRankBTN(UnityEngine.GameObject go)
    {
        GameUtil.ShowLeaderboardUI();
    }

    private void OnClickSetAchievementBTN(UnityEngine.GameObject go)
    {
        GameUtil.ShowAchievementUI();
    }

    /// <summary>
    /// Same lookup as in Init, repeated so the language label follows a language change made while
    /// the dialog is open.
    /// </summary>
    public void ChangeLanguage()
    {
        string lan_name = string.Empty;
        for (int i = 0; i < APIGame.languageManager.config.languages.Count; i++)
        {
            Language lan = APIGame.languageManager.config.languages[i];
            if (lan.language == APIGame.languageManager.language)
            {
                lan_name = lan.name;
                break;
            }
        }

        this.uiComponents.texts[9].text = lan_name;
    }

    /// <summary>
    /// Clears the clock interval before the base exit so RefreshTime stops writing into this view;
    /// resetting to -1 keeps a second exit from clearing it again.
    /// </summary>
    public override void OnExit()
    {
        if (timeId != -1)
        {
            Utils.ClearInterval(timeId);
            timeId = -1;
        }

        base.OnExit();
    }

    /// <summary>
    /// Each handler set here is reset in RemoveListener, and the three event-manager registrations
    /// must be undone there so face, country and title changes stop reaching this view.
    /// </summary>
    public override void AddListener()
    {
        base.AddListener();

        UIEventTriggerInScrollRect.Get(this.bt_close).onClick = this.Close;
        
        UIEventTriggerInScrollRect.Get(this.bt_choose_language).onClick = this.ChooseLanguage;
        
        UIEventTriggerInScrollRect.Get(this.bt_logout).onClick = Logout;
        
        UIEventTriggerInScrollRect.Get(this.bt_rename).onClick = this.Rename;
        
        UIEventTriggerInScrollRect.Get(this.liveOn).onClick = this.LiveOn;
        
        UIEventTriggerInScrollRect.Get(this.liveOff).onClick = this.LiveOff;
        
        UIEventTriggerInScrollRect.Get(this._setRankBTN).onClick = OnClickSetRankBTN;
        
        UIEventTriggerInScrollRect.Get(this._setAchievementBTN).onClick = OnClickSetAchievementBTN;
        
        UIEventTriggerInScrollRect.Get(this._bindButton).onClick = OnBindButtonClick;

        // Long-pressing this image shows the server id and name joined with no separator, for two
        // seconds.
        UIEventTriggerInScrollRect.Get(this.uiComponents.images[1]).onLongClick = (go) =>
        {
            Toast.Show(GameData.currentServer.id + GameData.currentServer.name, duration:2f, textStyle: UITextStyleType.HIGHLIGHT_BLUE);
        };
        
        UIEventTriggerInScrollRect.Get(this._userLogoBtn).onClick = OnUserLogoButtonClick;
        
        UIEventTriggerInScrollRect.Get(this._countryBtn).onClick = OnCountryButtonClick;
        
        UIEventTriggerInScrollRect.Get(this._exitButton).onClick = OnExitGameClick;
        
        UIEventTriggerInScrollRect.Get(this._privacyBtn).onClick = OnPrivacyButtonClick;
        
        UIEventTriggerInScrollRect.Get(this._termBtn).onClick = OnUserTermButtonClick;

        // Long-pressing the player block shows a tip with server and channel information.
        UIEventTriggerInScrollRect.Get(this._playerInfoObj).onLongClick = OnLongClickPlayerHead;

        UIEventTriggerInScrollRect.Get(this._changeTitleButton).onClick = OnClickChangeTitle;

        UIEventTriggerInScrollRect.Get(this._mediaLinkButton).onClick = OnMediaLinkClick;

        UIEventTriggerInScrollRect.Get(this._giftCodeButton).onClick = OnGiftCodeClick;

        UIEventTriggerInScrollRect.Get(this._facebookLoginBtn).onClick = OnFacebookConnectButton;

        UIEventTriggerInScrollRect.Get(this._musicBgToggle).onClick = OnMusicBgToggleClick;

        UIEventTriggerInScrollRect.Get(this._musicEffectToggle).onClick = OnMusicEffectToggleClick;

        UIEventTriggerInScrollRect.Get(this._misopeartionToggle).onClick = OnMisopeartionToggleClick;

        UIEventTriggerInScrollRect.Get(this._autoUltToggle).onClick = OnAutoUltToggleClick;

        UIEventTriggerInScrollRect.Get(this._passiveEffectToggle).onClick = OnPassiveEffectToggleClick;

        UIEventTriggerInScrollRect.Get(this._watchCGButton).onClick = OnWatchCGClick;

        UIEventTrigger.Get(this._scrollRect).onEndDrag = OnEndDrag;

        UIEventTrigger.Get(this._scrollRect).onScroll = OnScroll;

        APIGame.eventManager.Register(EventNotifyType.PLAYER_INFO_FACE_CHANGE, ActorFaceChanged);
        
        APIGame.eventManager.Register(EventNotifyType.PLAYER_INFO_COUNTRY_CHANGE, ActorCountryChanged);

        APIGame.eventManager.Register(EventNotifyType.PLAYER_TITLE_CHANGE, ActorTitleChanged);
    }

    /// <summary>
    /// Builds the tip text from the server id and name and the channel name, e.g. id 12, name
    /// "North" and channel "main" give "12North - main"; when the text resource loads, its trimmed
    /// content is added on a new line.
    /// </summary>
    private void OnLongClickPlayerHead(GameObject go)
    {
        TextAsset _version_txt = Resources.Load<TextAsset>("fn");
        
        TipsManager.TipsData tipsData = new TipsManager.TipsData();

        tipsData.trigger = go;

        tipsData.direction = TipsDirection.VERTICAL;

        string version = GameData.currentServer.id + GameData.currentServer.name + " - " + GameConfig.Channel.name;
        if(_version_txt != null)
            version  = version+ "\n" + _version_txt.text.Trim();
        

        tipsData.data = version;

        APIGame.tipsManager.ShowTips<TipsClickView>(tipsData);
    }

    /// <summary>
    /// Mirrors AddListener by setting each handler to null and unregistering the three game events.
    /// </summary>
    public override void RemoveListener()
    {
        base.RemoveListener();
        
        UIEventTriggerInScrollRect.Get(this.bt_close).onClick = null;
        
        UIEventTriggerInScrollRect.Get(this.bt_choose_language).onClick = null;
        
        UIEventTriggerInScrollRect.Get(this.bt_logout).onClick = null;
        
        UIEventTriggerInScrollRect.Get(this.bt_rename).onClick = null;
        
        UIEventTriggerInScrollRect.Get(this.liveOn).onClick = null;
        
        UIEventTriggerInScrollRect.Get(this.liveOff).onClick = null;

        UIEventTriggerInScrollRect.Get(this._setRankBTN).onClick = null;

        UIEventTriggerInScrollRect.Get(this._setAchievementBTN).onClick = null;

        UIEventTriggerInScrollRect.Get(this._bindButton).onClick = null;

        UIEventTriggerInScrollRect.Get(this.uiComponents.images[1]).onLongClick = null;
        
        UIEventTriggerInScrollRect.Get(this._userLogoBtn).onClick = null;
        
        UIEventTriggerInScrollRect.Get(this._countryBtn).onClick = null;
        
        UIEventTriggerInScrollRect.Get(this._exitButton).onClick = null;
        
        UIEventTriggerInScrollRect.Get(this._privacyBtn).onClick = null;
        
        UIEventTriggerInScrollRect.Get(this._termBtn).onClick = null;

        UIEventTriggerInScrollRect.Get(this._mediaLinkButton).onClick = null;

        UIEventTriggerInScrollRect.Get(this._giftCodeButton).onClick = null;

        UIEventTriggerInScrollRect.Get(this._facebookLoginBtn).onClick = null;

        UIEventTriggerInScrollRect.Get(this._musicBgToggle).onClick = null;

        UIEventTriggerInScrollRect.Get(this._musicEffectToggle).onClick = null;

        UIEventTriggerInScrollRect.Get(this._misopeartionToggle).onClick = null;

        UIEventTriggerInScrollRect.Get(this._autoUltToggle).onClick = null;

        UIEventTriggerInScrollRect.Get(this._passiveEffectToggle).onClick = null;

        UIEventTriggerInScrollRect.Get(this._watchCGButton).onClick = null;

        UIEventTrigger.Get(this._scrollRect).onEndDrag = null;

        UIEventTrigger.Get(this._scrollRect).onScroll = null;

        APIGame.eventManager.UnRegister(EventNotifyType.PLAYER_INFO_FACE_CHANGE, ActorFaceChanged);
        
        APIGame.eventManager.UnRegister(EventNotifyType.PLAYER_INFO_COUNTRY_CHANGE, ActorCountryChanged);

        APIGame.eventManager.UnRegister(EventNotifyType.PLAYER_TITLE_CHANGE, ActorTitleChanged);
    }

    /// <summary>
    /// Opens the help panel at entry 0.
    /// </summary>
    private void ClickHelp(UnityEngine.GameObject go)
    {
        UIUtils.ShowHelpShift(0);
    }

    /// <summary>
    /// Opens the rank list through its view model and records an analytics action.
    /// </summary>
    private void OpenRanking(UnityEngine.GameObject obj)
    {
        APIGame.viewModelManager.rankListViewModel.OpenRankList();

        APIGame.ddnaManager.SendUserAction("profile", "rank");
    }

    /// <summary>
    /// Starts account binding; on success the outer code calls BindGuestSuccess, which redraws the
    /// bind button.
    /// </summary>
    private void OnBindButtonClick(UnityEngine.GameObject obj)
    {
        LoginAsync.Bind();

        APIGame.ddnaManager.SendUserAction("profile", "bindaccount");
    }

    public void BindGuestSuccess()
    {
        RefreshBindButton();

        APIGame.ddnaManager.SendUserAction("profile", "bindaccountsuccess");
    }

    /// <summary>
    /// Handlers for the game events registered in AddListener; each re-reads the current value from
    /// GameData instead of using the event payload.
    /// </summary>
    private void ActorFaceChanged(object data)
    {
        UIUtils.SetSprite(this.uiComponents.images[0], GameData.actor.face.resource.icon);
    }
    
    private void ActorCountryChanged(object data)
    {
        UIUtils.SetSprite(this._countryFlag, GameData.actor.actorCountry.icon);

        UIUtils.SetSprite(this._flagImage, GameData.actor.actorCountry.icon);
    }

    /// <summary>
    /// Unlike RefreshData, this sets the frame without checking the title or its icon first.
    /// </summary>
    private void ActorTitleChanged(object data)
    {
        UIUtils.SetSprite(this._headFrameImage, GameData.actor.title.resource.icon);
    }

    /// <summary>
    /// Shows the loading overlay, requests the faces list and, on a valid response, passes it to
    /// the login module's avatar chooser.
    /// </summary>
    public void OnUserLogoButtonClick(UnityEngine.GameObject obj)
    {
        HUDView.Show();
        
        GameService.ActorFaces(
            (ServiceResponse response) =>
            { 
                // The overlay is removed before the response check, so it goes away on failure as
                // well as on success.
                HUDView.Remove();
                
                if (GameUtil.CheckResponse(response, checkAvailable: true, throwError: true))
                {
                    Result<ActorFaceTitleList> result = response.message as Result<ActorFaceTitleList>;
                    
                    ActorFaceTitleList data = result.result; 

                    APIGame.moduleManager.DispaterEventToModule("LoginModule", "ChooseUserLogo_show", data);
                }
            });

        // The analytics action is sent right away, before the request completes.
        APIGame.ddnaManager.SendUserAction("profile", "avatar");
    }
    
    public void OnCountryButtonClick(UnityEngine.GameObject obj)
    {
        APIGame.moduleManager.DispaterEventToModule("LoginModule", "ChooseCountry_show");

        APIGame.ddnaManager.SendUserAction("profile", "country");
    }
    
    private void OnExitGameClick(GameObject go)
    {
        APIGame.Exit();
    }
    
    private void OnPrivacyButtonClick(GameObject obj)
    {
        Application.OpenURL(GameConfig.Channel.privacyUrl);
    }

    private void OnUserTermButtonClick(GameObject obj)
    {
        Application.OpenURL(GameConfig.Channel.userTermUrl);
    }

    /// <summary>
    /// Same request flow as OnUserLogoButtonClick, but for titles, and the list goes to the
    /// player-info module's title chooser.
    /// </summary>
    private void OnClickChangeTitle(UnityEngine.GameObject obj)
    {
        HUDView.Show();

        GameService.ActorTitles(
            (ServiceResponse response) =>
            {
                HUDView.Remove();

                if (GameUtil.CheckResponse(response, checkAvailable: true, throwError: true))
                {
                    Result<ActorFaceTitleList> result = response.message as Result<ActorFaceTitleList>;

                    ActorFaceTitleList data = result.result;

                    APIGame.moduleManager.DispaterEventToModule("PlayerInfoModule", "ChooseTitle_show", data);
                }
            });

        APIGame.ddnaManager.SendUserAction("profile", "avatarframe");
    }

    private void OnMediaLinkClick(GameObject obj)
    {
        APIGame.viewManager.ShowView<MediaLinkView>();
    }

    private void OnGiftCodeClick(GameObject obj)
    {
        APIGame.viewManager.ShowView<GiftCodeView>();
    }

    private void OnWatchCGClick(GameObject obj)
    {
        GameCGView.Show();
    }

    private void TabBtnClick(int index)
    {
        this.SelectBanner(index);
    }

    /// <summary>
    /// Scrolls the content so the section at this child index lands at the top, e.g. a child at
    /// local y -300 with height 200 gives 300 - 100 = 200.
    /// </summary>
    private void SelectBanner(int index)
    {
        GameObject child = this._scrollRect.content.GetChild(index).gameObject;
        RectTransform rect = child.GetComponent<RectTransform>();
        float contentY = -rect.localPosition.y - rect.rect.height / 2;
        // Clamps near the end: with content height 1000 and viewport 700, a target of 850 leaves
        // only 150 below it, which is at most 700, so the target becomes 1000 - 700 = 300 and the
        // content stops at its bottom edge instead of overscrolling. A zero content height, before
        // layout, skips the clamp.
        if (this._content.rect.height != 0 && this._content.rect.height - contentY <= this._viewport.rect.height)
        {
            contentY = this._content.rect.height - this._viewport.rect.height;
        }
        // Animates the scroll over 0.2 seconds with a quint ease-out instead of jumping there.
        this._content.DOAnchorPosY(contentY, 0.2f)
            .SetEase(Ease.OutQuint);
        this._selectedIndex = index;
    }

    /// <summary>
    /// Returns the world-space y of the viewport's position minus the section's top edge;
    /// ChangeSelectedBtn uses its absolute value to find the section nearest the viewport.
    /// </summary>
    private float GetDistance(GameObject banner)
    {
        RectTransform rect = banner.GetComponent<RectTransform>();
        var maxY = ((RectTransform)rect).TransformPoint(((RectTransform)rect).rect.max).y;
        var viewportDistance = this._viewport.position.y;
        return viewportDistance - maxY;
    }

    /// <summary>
    /// World-space gap between the viewport's bottom edge and the content's bottom edge.
    /// </summary>
    private float GetContentBottomDistance()
    {
        var bottomY = this._content.TransformPoint(this._content.rect.min).y;
        var viewportDistance = this._viewport.TransformPoint(this._viewport.rect.min).y;
        return viewportDistance - bottomY;
    }

    /// <summary>
    /// Sets the tab bar without scrolling the content: a non-negative index selects that button, a
    /// negative one selects the first.
    /// </summary>
    private void SelectTabBtnByIndex(int index)
    {
        if (index >= 0)
        {
            this._tabBtnBar.ChangeIndex(index);
        }
        else
        {
            this._tabBtnBar.SelectFirstBtn();
        }
        this._selectedIndex = index;
    }

    /// <summary>
    /// After a drag ends the content may keep moving by inertia, so ChangeSelectedBtn is registered
    /// as a repeating tick; it removes itself once the content stops.
    /// </summary>
    private void OnEndDrag(GameObject go, object o)
    {
        TickUtil.TickPerSecond(ChangeSelectedBtn);
    }

    /// <summary>
    /// A scroll-wheel event updates the highlighted tab once, right away.
    /// </summary>
    private void OnScroll(GameObject go, object o)
    {
        ChangeSelectedBtn();
    }

    /// <summary>
    /// Highlights the tab whose section is nearest the viewport, but only while the content has
    /// moved since the last call; when its whole-unit y is unchanged the repeating tick started by
    /// OnEndDrag is stopped.
    /// </summary>
    private void ChangeSelectedBtn()
    {
        float contentY = this._content.localPosition.y;
        if ((int) contentY != (int) this._contentY)
        {
            List<float> list = new List<float>();
            var count = this._content.childCount;
            // Builds one distance per child so list positions match child indices, which are used
            // directly as tab button indices.
            for (int i = 0; i < count; i++)
            {
                var child = (GameObject) this._content.GetChild(i).gameObject;
                if (child.activeSelf)
                {
                    float dis = GetDistance(child);
                    list.Add(Math.Abs(dis));
                }
                else
                {
                    // Hidden sections get a large distance so any visible section closer than that
                    // wins.
                    list.Add(100000f);
                }
            }
            // e.g. distances [20, 180, 100000] pick index 0; on a tie IndexOf returns the first
            // match.
            float minDis = list.Min();
            int minIndex = list.IndexOf(minDis);
            this._tabBtnBar.SelectBtn(minIndex);
            this._selectedIndex = minIndex;
        }
        else
        {
            TickUtil.StopPerSecondTick(ChangeSelectedBtn);
        }

        // Stores the y on every call, so the next call compares against this position.
        this._contentY = contentY;
    }
}
