/*
 * Drives the player profile dialog: it shows the actor's level, name, id, experience, server,
 * server clock, face, country flag and head frame, and lets the player change settings and open
 * related screens. Init binds controls by fixed index into uiComponents, then sets localized
 * captions and the visibility that depends on the channel source and channel flags. RefreshData
 * fills in the player values, syncs the five setting toggles from the audio and combat settings,
 * and starts a one-second timer that redraws the server clock; OnExit stops that timer.
 * AddListener wires the click and long-click handlers and subscribes to face, country and title
 * change events, and RemoveListener clears them. Most handlers flip a setting, dispatch an event
 * to another module, or request data from GameService and forward the reply to a chooser module.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// Extends BigDialog and overrides Init, RefreshData, AddListener, RemoveListener and OnExit; every
/// override except RefreshData calls into the base class.
/// </summary>
public class PlayerInfoView : BigDialog
{
    public const string UI_RES_NAME = "PlayerInfoPanel";

    /// <summary>
    /// Format for the id line: a localized label, then the actor id, so label L and id 1024 render
    /// as "L: 1024".
    /// </summary>
    const string id_format = "{0}: {1}";
    /// <summary>
    /// Format for the experience line: label, current exp and the exp needed for the next level, so
    /// label L with exp 150 out of 600 renders as "L: 150/600".
    /// </summary>
    const string exp_format = "{0}: {1}/{2}";

    UIButton bt_close;
    UIButton bt_choose_language;
    UIButton bt_logout;
    UIButton bt_rename;
    UIButton liveOn;
    UIButton liveOff;

    UIButton _helpButton;
	UIButton _achievementButton;
	UIButton _rankingButton;
	UIButton _bindButton;

    UIButton _setRankBTN;
    UIButton _setAchievementBTN;

    Text _googleAccountText;

    Button _exitButton;

    UIButton _userLogoBtn;
    UIText _userLogoText;
    UIButton _countryBtn;
    UIText _countryText;
    Image _countryFlag;
    Image _bingImage;
    Image _flagImage;
    Image _headFrameImage;
    Image _sourceIcon;

    UIButton _privacyBtn;
    UIButton _termBtn;
    UIText _privacyText;
    UIText _termText;

    GameObject _playerInfoObj;

    UIButton _changeTitleButton;
    UIText _changeTitleText;

    UIText _maxMercenaryLevel;

    UIButton _mediaLinkButton; // 社媒绑定
    
    UIToggle _facebookLoginTog; // facebook 连接开关
    UIText _facebookLoginText;  // facebook 连接状态文本
    UIButton _facebookLoginBtn; // facebook 连接按钮

    UIButton _giftCodeButton; // gift 按钮
    UIText _giftCodeText;

    UIText _musicBgText;
    UIText _musicEffecText;
    UIText _misoperationtText;

    UIText _autoUltText;
    UIText _passiveEffectText;

    Toggle _musicBgToggle;
    Toggle _musicEffectToggle;
    Toggle _misopeartionToggle;
    Toggle _autoUltToggle;
    Toggle _passiveEffectToggle;

    /// <summary>
    /// Id of the repeating clock timer started in RefreshData; -1 means no timer is held, which
    /// OnExit checks before clearing it and restores afterwards.
    /// </summary>
    long timeId = -1;

    /// <summary>
    /// Controls are resolved by position in uiComponents, so the indices must stay in step with the
    /// panel's component lists: an "as UIButton" cast yields null when the element at that index is
    /// of another type, and the later .gameObject access would then throw. Captions and the
    /// channel-dependent visibility are set once here, not on each refresh.
    /// </summary>
    public override void Init()
    {
        base.Init();

        bt_close = uiComponents.buttons[0] as UIButton;
        bt_choose_language = uiComponents.buttons[1] as UIButton;
        {
            // Finds the display name of the active language by scanning the configured languages
            // for a matching code and stopping at the first hit; ChangeLanguage repeats the same
            // scan. With no match, the texts[9] label is set to an empty string.
            string name = string.Empty;
            for(int i = 0; i < APIGame.languageManager.config.languages.Count; ++i)
            {
                var language = APIGame.languageManager.config.languages[i];
                if(language.language == APIGame.languageManager.language)
                {
                    name = language.name;
                    break;
                }
            }

            uiComponents.texts[9].text = name;
        }
        bt_logout = uiComponents.buttons[4] as UIButton;
        bt_rename = uiComponents.buttons[5] as UIButton;
        liveOn = uiComponents.buttons[14] as UIButton;
        liveOff = uiComponents.buttons[15] as UIButton;
        _setRankBTN = uiComponents.buttons[16] as UIButton;
        _setAchievementBTN = uiComponents.buttons[17] as UIButton;

        uiComponents.texts[12].text = APIGame.LOC_TEXT("PLAYERINFO_006"); // 说明
        uiComponents.texts[13].text = APIGame.LOC_TEXT("PLAYERINFO_009"); // 排行榜

        _helpButton = uiComponents.buttons[8] as UIButton;

        _achievementButton = uiComponents.buttons[9] as UIButton;

        _bindButton = uiComponents.buttons[11] as UIButton;
        // The bind button is shown only when the channel enables binding; whether it can be
        // clicked is decided from the guest flag in RefreshBindButton.
        _bindButton.gameObject.SetActive(GameConfig.Channel.showBind);

        // The exit button is taken without a cast, so it is held as a plain Button; its visibility
        // is set in the Steam branch below.
        _exitButton = uiComponents.buttons[18];

        uiComponents.texts[20].text = APIGame.LOC_TEXT("MAIN_CITY_004"); // 改呢称
        uiComponents.texts[21].text = APIGame.LOC_TEXT("MAIN_CITY_008"); // 换logo
        _googleAccountText = uiComponents.texts[23];
        // 头像框功能固定显示
        uiComponents.texts[26].text = APIGame.LOC_TEXT("PLAYERINFO_022"); // 头像框
        uiComponents.texts[27].text = APIGame.LOC_TEXT("PLAYERINFO_007"); // 国家
        uiComponents.texts[28].text = APIGame.LOC_TEXT("PLAYERINFO_008"); // 勋衔
        uiComponents.texts[29].text = APIGame.LOC_TEXT("PLAYERINFO_022"); // 头像框

        // Picks the account caption by channel source: Apple, Google and Xbox Live each get their
        // own key, and any other source, Steam included, falls back to PLAYERINFO_026.
        if (GameConfig.Channel.source == GameConfig.Source.APPLE)
            _googleAccountText.text = APIGame.LOC_TEXT("PLAYERINFO_021"); // Game Center
        else if(GameConfig.Channel.source == GameConfig.Source.GOOGLE)
            _googleAccountText.text = APIGame.LOC_TEXT("PLAYERINFO_012"); // Google账号
        else if (GameConfig.Channel.source == GameConfig.Source.XBOXLIVE)
            _googleAccountText.text = APIGame.LOC_TEXT("PLAYERINFO_031"); 
        else
            _googleAccountText.text = APIGame.LOC_TEXT("PLAYERINFO_026"); // 平台

        uiComponents.texts[24].text = APIGame.LOC_TEXT("PLAYERINFO_013"); // 绑定
        uiComponents.texts[25].text = APIGame.LOC_TEXT("PLAYERINFO_014"); // 退出        
        uiComponents.texts[30].text = APIGame.LOC_TEXT("BUTTON_EXIT"); // 退出游戏
        _userLogoBtn = uiComponents.buttons[12] as UIButton;
        _countryBtn = uiComponents.buttons[13] as UIButton;
        _countryFlag = uiComponents.images[2];
        _flagImage = uiComponents.images[4];
        _headFrameImage = uiComponents.images[5];
        _sourceIcon = uiComponents.images[6];
        // Uses the same source check as the caption above but with only two special cases: any
        // source other than Apple or Xbox Live, Google and Steam included, gets the google sprite.
        if (GameConfig.Channel.source == GameConfig.Source.APPLE)
            UIUtils.SetSprite(_sourceIcon, "gamecenter");
        else if (GameConfig.Channel.source == GameConfig.Source.XBOXLIVE)
            UIUtils.SetSprite(_sourceIcon, "xboxlive");
        else
            UIUtils.SetSprite(_sourceIcon, "google");

        _privacyBtn = uiComponents.buttons[19] as UIButton;
        _privacyText = uiComponents.texts[31] as UIText;
        _privacyText.text = APIGame.LOC_TEXT("SHOP_SUBSCRIPTION_02"); // 隐私政策
        // The privacy and terms buttons appear only when the channel supplies a non-empty URL;
        // their click handlers open these same config fields.
        _privacyBtn.gameObject.SetActive(!String.IsNullOrEmpty(GameConfig.Channel.privacyUrl));

        _termBtn = uiComponents.buttons[20] as UIButton;
        _termText = uiComponents.texts[32] as UIText;
        _termText.text = APIGame.LOC_TEXT("SHOP_SUBSCRIPTION_03"); // 用户条款
        _termBtn.gameObject.SetActive(!String.IsNullOrEmpty(GameConfig.Channel.userTermUrl));

        // Steam swaps the controls: the language and logout buttons are hidden and the exit-game
        // button is shown, while every other source gets the opposite.
        if (GameConfig.Channel.source == GameConfig.Source.STEAM)
        {
            bt_choose_language.gameObject.SetActive(false);
            bt_logout.gameObject.SetActive(false);
            _exitButton.gameObject.SetActive(true);
        }
        else
        {
            bt_choose_language.gameObject.SetActive(true);
            bt_logout.gameObject.SetActive(true);
            _exitButton.gameObject.SetActive(false);
        }

        // 玩家信息(头像,名字,等级等)
        _playerInfoObj = uiComponents.objs[0];

        // 视频直播功能UI是否激活
        liveOn.gameObject.SetActive(false);
        // Both live buttons are forced hidden here, and nothing in this class makes them visible
        // again.
        liveOff.gameObject.SetActive(false);
        _changeTitleButton = uiComponents.buttons[21] as UIButton;
        _changeTitleText = uiComponents.texts[33] as UIText;
        _changeTitleText.text = APIGame.LOC_TEXT("PLAYERINFO_023"); // 切换炼金

        _maxMercenaryLevel = uiComponents.texts[34] as UIText;
        uiComponents.texts[35].text = APIGame.LOC_TEXT("PLAYERINFO_025"); //最高英雄等级

        _mediaLinkButton = uiComponents.buttons[22] as UIButton;
        // Media link entry is shown only when the channel flag allows it.
        _mediaLinkButton.gameObject.SetActive(GameConfig.Channel.showMediaLink);

        _facebookLoginBtn = uiComponents.buttons[23] as UIButton;
        _facebookLoginText = uiComponents.texts[36] as UIText;
        // The toggle only mirrors the connection state written by RefreshFacebookBtn; clicks are
        // handled through _facebookLoginBtn in AddListener.
        _facebookLoginTog = uiComponents.toggles[0] as UIToggle;

        _giftCodeButton = uiComponents.buttons[24] as UIButton;
        // Gift code entry is shown only when the channel flag allows it.
        _giftCodeButton.gameObject.SetActive(GameConfig.Channel.showGiftCode);
        _giftCodeText = uiComponents.texts[37] as UIText;
        _giftCodeText.text = APIGame.LOC_TEXT("GIFTCODE_VIEW_004"); 

        _musicBgText = uiComponents.texts[38] as UIText;
        _musicBgText.text = APIGame.LOC_TEXT("PLAYERINFO_004"); 
        _musicEffecText = uiComponents.texts[39] as UIText;
        _musicEffecText.text = APIGame.LOC_TEXT("PLAYERINFO_005"); 
        _misoperationtText = uiComponents.texts[40] as UIText;
        _misoperationtText.text = APIGame.LOC_TEXT("PLAYERINFO_027"); 

        _autoUltText = uiComponents.texts[41] as UIText;
        _autoUltText.text = APIGame.LOC_TEXT("PLAYERINFO_028"); 
        _passiveEffectText = uiComponents.texts[42] as UIText;
        _passiveEffectText.text = APIGame.LOC_TEXT("PLAYERINFO_029");

        // The five setting toggles follow the caption order above: background music, sound
        // effects, misoperation, auto ultimate and passive effect. RefreshData writes them and the
        // On*ToggleClick handlers read them.
        _musicBgToggle = uiComponents.toggles[1];
        _musicEffectToggle = uiComponents.toggles[2];
        _misopeartionToggle = uiComponents.toggles[3];
        _autoUltToggle = uiComponents.toggles[4];
        _passiveEffectToggle = uiComponents.toggles[5];
    }

    /// <summary>
    /// 评估当前游戏全局是否开启FB绑定功能
    /// 该判断不能保证与FB绑定的必然性, 仅用于判断UI是否显示
    /// </summary>
    private bool IsFBConnectEnabled
    {
        get
        {
            // True only when the channel enables Facebook login, the SDK reports itself enabled
            // and the "task" function is active. If any of these is false, RefreshFacebookBtn
            // hides the button and OnFacebookConnectButton returns at once.
            return GameConfig.Channel.facebookLogin && FacebookSdk.IsEnabled && GameUtil.GetFunctionActiveStatus("task");
        }
    }

    private long _liveButtonsUpdateTimerId;

    void UpdateLiveButtons()
    {
    }
    /// <summary>
    /// Reads live state from GameData, the audio manager and CombatUtil, so the panel reflects
    /// settings changed elsewhere since Init. It also starts the clock timer that OnExit stops.
    /// </summary>
    public override void RefreshData(object data)
    {
        var currentLevelText = uiComponents.texts[2];
        currentLevelText.text = GameData.actor.level.ToString();

        // The name comes from the main city view model here, while NameChanged writes
        // GameData.actor.name into the same texts[3] label.
        uiComponents.texts[3].text = APIGame.viewModelManager.mainCityViewModel.GetActorName();

        uiComponents.texts[4].text = String.Format(id_format, DataHelper.GetLocalTexts()["PLAYERINFO_001"].text, GameData.actor.id);

        // The lookup for level + 1 runs even at max level, but the two lines below use its result
        // only when the actor is below max level.
        ActorLevel nextLevel = DataHelper.GetActorLevel(GameData.actor.level + 1);
        // Progress ratio: exp 150 toward a next-level requirement of 600 gives 0.25. At max level
        // the bar is pinned to 1, and the next line switches the text to the HEROES_VIEW_003
        // caption.
        uiComponents.sliders[0].value = !GameData.actor.IsMaxLevel() ? ((float)GameData.actor.exp) / ((float)nextLevel.exp) : 1f;
        uiComponents.texts[5].text = !GameData.actor.IsMaxLevel() ? String.Format(exp_format, DataHelper.GetLocalTexts()["PLAYERINFO_002"].text, GameData.actor.exp, nextLevel.exp) : APIGame.LOC_TEXT("HEROES_VIEW_003"); // 当前最高
        // Rich-text line with the label colored #fed9ae and the server name in white; RefreshTime
        // uses the same style for the clock.
        uiComponents.texts[15].text = String.Format("<color=#fed9ae>{0}: </color><color=#ffffff>{1}</color>", DataHelper.GetLocalTexts()["PLAYERINFO_011"].text, GameData.currentServer.name);

        UIUtils.SetSprite(uiComponents.images[0], GameData.actor.face.resource.icon);
        UIUtils.SetSprite(_countryFlag, GameData.actor.actorCountry.icon);
        UIUtils.SetSprite(_flagImage, GameData.actor.actorCountry.icon);

        // The head frame is set only when a title with a non-empty icon exists; otherwise the
        // image keeps whatever sprite it already had.
        if (GameData.actor.title != null && !String.IsNullOrEmpty(GameData.actor.title.resource.icon))
            UIUtils.SetSprite(_headFrameImage, GameData.actor.title.resource.icon);

        // The toggles are synced from the stored settings before any click, so the handlers, which
        // read isOn, start from the real state.
        _musicEffectToggle.isOn = APIGame.audioManager.isSoundFxOpen;
        _musicBgToggle.isOn = APIGame.audioManager.isBGMOpen;
        _misopeartionToggle.isOn = CombatUtil.IsMisoperation();

        _autoUltToggle.isOn = CombatUtil.IsAutoUlt();
        _passiveEffectToggle.isOn = CombatUtil.IsPassiveEffect();

        // 时间
        timeId = Utils.SetInterval(RefreshTime, 1f);
        // Draws the clock immediately so the label does not wait a full second for the first tick;
        // the timer id stored just above is what OnExit clears.
        RefreshTime();

        RefreshBindButton();

        // The Facebook row is drawn from the locally stored status: only Connected renders as
        // connected, and Unknown and Disconnected both render as disconnected.
        RefreshFacebookBtn(FacebookSdk.LocalConnectStatus == FacebookSdk.ConnectStatus.Connected);
        
        bool isGuest = GameData.msInitData.gameUser.guest;
        bool openSetting = ( GameConfig.Channel.source == GameConfig.Source.GOOGLE ||
                GameConfig.Channel.source == GameConfig.Source.APPLE);
        // Leaderboard and achievement entries need both a Google or Apple source and a non-guest
        // user: a bound Google account shows them, while an Apple guest or any Steam user does
        // not.
        openSetting = (!isGuest) && openSetting;
        // 进入排行榜和成就
        _setRankBTN.gameObject.SetActive(openSetting);
        _setAchievementBTN.gameObject.SetActive(openSetting);

        _maxMercenaryLevel.text = APIGame.LOC_TEXT("PLAYERINFO_024", GameData.actor.actorLevel.maxMercenaryLevel);
        // The label text is filled from the actor's max mercenary level, but the label is then
        // deactivated, and nothing in this class shows it again.
        _maxMercenaryLevel.gameObject.SetActive(false);
    }

    private void RefreshTime()
    {
        // Called once from RefreshData and then every second by the interval; it formats the
        // server date as "yyyy-MM-dd HH:mm:ss" after the PLAYERINFO_010 label.
        uiComponents.texts[14].text = String.Format("<color=#fed9ae>{0}: </color><color=#ffffff>{1}</color>", DataHelper.GetLocalTexts()["PLAYERINFO_010"].text, TimeUtil.Format(TimeUtil.ServerDate, "yyyy-MM-dd HH:mm:ss", false));
    }

    /// <summary>
    /// Only guests can bind. For a guest, every graphic under the bind button is un-greyed and the
    /// button is interactable; for a bound user, they are greyed and the button is disabled.
    /// BindGuestSuccess reruns this so the button follows the guest flag after binding.
    /// </summary>
    private void RefreshBindButton()
    {
        bool isGuest = GameData.msInitData.gameUser.guest;
        // MaskableGraphic is the common base of Unity UI Image and Text, so the grey state covers
        // the button's label as well as its background.
        var graphics = _bindButton.GetComponentsInChildren<MaskableGraphic>();
        if (isGuest)
        {
            for (int i = 0; i < graphics.Length; ++i)
            {
                UIUtils.UnGreyImage(graphics[i]);
            }
        }
        else
        {
            for (int i = 0; i < graphics.Length; ++i)
            {
                UIUtils.GreyImage(graphics[i]);
            }
        }
        _bindButton.interactable = isGuest;
    }

    /// <summary>
    /// Also serves as the callback handed to FacebookSdk.Connect, so it takes the connection result
    /// as its only argument. When the feature is off, it hides the button and returns without
    /// touching the text or the toggle.
    /// </summary>
    private void RefreshFacebookBtn(bool isConnected)
    {
        _facebookLoginBtn.gameObject.SetActive(IsFBConnectEnabled);
        if (!IsFBConnectEnabled)
        {
            return;
        }

        // Connected shows FB_CONNECTED with a green stroke; any other state shows FB_DISCONNECTED
        // with an orange stroke.
        if (isConnected)
        {
            _facebookLoginText.text = APIGame.LOC_TEXT("FB_CONNECTED");
            _facebookLoginText.StyleType = UITextStyleType.STROKE_GREEN;
        }
        else
        {
            _facebookLoginText.text = APIGame.LOC_TEXT("FB_DISCONNECTED");
            _facebookLoginText.StyleType = UITextStyleType.STROKE_ORANGE_BOSS_DROP;
        }

        _facebookLoginTog.isOn = isConnected;
    }

    private void ChooseLanguage(GameObject go)
    {
        // Opening the chooser is delegated to ChooseLanguageModule; in this class, the language
        // label is written only by Init and ChangeLanguage.
        APIGame.moduleManager.DispaterEventToModule("ChooseLanguageModule", "ChooseLanguageModule_show", null);
    }

    public void NameChanged()
    {
        // Writes the actor's current name into the same label RefreshData fills from the main city
        // view model.
        uiComponents.texts[3].text = GameData.actor.name;
    }

    private void Rename(GameObject go)
    {
        // Renaming happens in ChangeNameModule; a "profile"/"name" analytics action is sent at the
        // same time.
        APIGame.moduleManager.DispaterEventToModule("ChangeNameModule", "ChangeNameModule_show", null);
        APIGame.ddnaManager.SendUserAction("profile", "name");
    }

    private void MusicOn()
    {
        // Each of the four audio helpers pairs a setting change with a "profile" analytics action
        // carrying "on" or "off".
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

    private void OnMusicBgToggleClick(GameObject obj)
    {
        // Applies the toggle's current isOn to the background music setting, so the setting
        // matches what the toggle shows when the click is handled.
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
        // Same pattern for sound effects, routed through SoundOn and SoundOff.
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
        // The misoperation, auto ultimate and passive effect handlers write isOn straight into
        // CombatUtil and, unlike the audio handlers, send no analytics action.
        if (_misopeartionToggle.isOn)
        {
            CombatUtil.SetMisoperation(true);
        }
        else
        {
            CombatUtil.SetMisoperation(false);
        }
    }

    private void OnAutoUltToggleClick(GameObject obj)
    {
        if (_autoUltToggle.isOn)
        {
            CombatUtil.SetAutoUlt(true);
        }
        else
        {
            CombatUtil.SetAutoUlt(false);
        }
    }

    private void OnPassiveEffectToggleClick(GameObject obj)
    {
        if (_passiveEffectToggle.isOn)
        {
            CombatUtil.SetPassiveEffect(true);
        }
        else
        {
            CombatUtil.SetPassiveEffect(false);
        }
    }

    /// <summary>
    /// 处理Facebook连接开关的事件
    /// </summary>
    private void OnFacebookConnectButton(GameObject go)
    {
        // Acts as a state machine on the locally stored status. Unknown calls FacebookSdk.Connect
        // with RefreshFacebookBtn as the result callback, while Connected and Disconnected only
        // swap the stored status and redraw, without calling Connect.
        if (!IsFBConnectEnabled)
        {
            return;
        }
        
        if (FacebookSdk.LocalConnectStatus == FacebookSdk.ConnectStatus.Unknown)
        {
            // 由于AndroidNative.config.json没有设置FB登录标识, 所以如果此时查询状态或登录会导致错误,
            // 所以先要判断是否真正开启状态
            FacebookSdk.Connect(RefreshFacebookBtn);
        }
        else if (FacebookSdk.LocalConnectStatus == FacebookSdk.ConnectStatus.Connected)
        {
            // Going from connected to disconnected only updates LocalConnectStatus and the row;
            // the next branch does the reverse.
            FacebookSdk.LocalConnectStatus = FacebookSdk.ConnectStatus.Disconnected;
            RefreshFacebookBtn(false);
        }
        else if (FacebookSdk.LocalConnectStatus == FacebookSdk.ConnectStatus.Disconnected)
        {
            FacebookSdk.LocalConnectStatus = FacebookSdk.ConnectStatus.Connected;
            RefreshFacebookBtn(true);
        }

    }

    private void LiveOn(GameObject go)
    {
    }

    private void LiveOff(GameObject go)
    {
    }

    private void Logout(GameObject go)
    {
        // Logging out is delegated entirely to LoginAsync; the dialog only writes a debug log.
        LoginAsync.Logout();
        Log.Debug("Logout");
    }

    void OnClickSetRankBTN(GameObject go)
    {
        // Opens the platform leaderboard UI through GameUtil; this button is visible only for the
        // Google and Apple non-guest case set in RefreshData.
        GameUtil.ShowLeaderboardUI();
    }
    void OnClickSetAchievementBTN(GameObject go)
    {
        // Opens the platform achievement UI, under the same visibility rule as the leaderboard
        // button.
        GameUtil.ShowAchievementUI();
    }
    public void ChangeLanguage()
    {
        // Repeats the language lookup from Init to refresh texts[9]; only that label is updated,
        // and the other captions keep the text set in Init.
        string name = string.Empty;
        for (int i = 0; i < APIGame.languageManager.config.languages.Count; ++i)
        {
            var language = APIGame.languageManager.config.languages[i];
            if (language.language == APIGame.languageManager.language)
            {
                name = language.name;
                break;
            }
        }
        uiComponents.texts[9].text = name;
    }

    public override void OnExit()
    {

        // Stops the clock timer before base.OnExit so RefreshTime no longer writes into the panel;
        // resetting timeId to -1 stops a second OnExit from clearing it again.
        if (timeId != -1)
        {
            Utils.ClearInterval(timeId);
            timeId = -1;
        }

        base.OnExit();
    }

    public override void AddListener()
    {
        // Handlers are assigned with "=" rather than added, so wiring again replaces the previous
        // delegate on each trigger. The three event registrations at the end keep the face, flag
        // and frame sprites current while the dialog is open.
        base.AddListener();
        UIEventTriggerInScrollRect uIEventTriggerInScrollRect = UIEventTriggerInScrollRect.Get(this.bt_close);
        uIEventTriggerInScrollRect.onClick = new UIEventTriggerInScrollRect.VoidDelegate(Close);
        UIEventTriggerInScrollRect uIEventTriggerInScrollRect2 = UIEventTriggerInScrollRect.Get(this.bt_choose_language);
        uIEventTriggerInScrollRect2.onClick = new UIEventTriggerInScrollRect.VoidDelegate(ChooseLanguage);
        UIEventTriggerInScrollRect uIEventTriggerInScrollRect3 = UIEventTriggerInScrollRect.Get(this.bt_logout);
        uIEventTriggerInScrollRect3.onClick = new UIEventTriggerInScrollRect.VoidDelegate(Logout);
        UIEventTriggerInScrollRect uIEventTriggerInScrollRect4 = UIEventTriggerInScrollRect.Get(this.bt_rename);
        uIEventTriggerInScrollRect4.onClick = new UIEventTriggerInScrollRect.VoidDelegate(Rename);
        UIEventTriggerInScrollRect uIEventTriggerInScrollRect5 = UIEventTriggerInScrollRect.Get(this.liveOn);
        uIEventTriggerInScrollRect5.onClick = new UIEventTriggerInScrollRect.VoidDelegate(LiveOn);
        UIEventTriggerInScrollRect uIEventTriggerInScrollRect6 = UIEventTriggerInScrollRect.Get(this.liveOff);
        uIEventTriggerInScrollRect6.onClick = new UIEventTriggerInScrollRect.VoidDelegate(LiveOff);
        UIEventTriggerInScrollRect uIEventTriggerInScrollRect7 = UIEventTriggerInScrollRect.Get(this._setRankBTN);
        uIEventTriggerInScrollRect7.onClick = new UIEventTriggerInScrollRect.VoidDelegate(OnClickSetRankBTN);
        UIEventTriggerInScrollRect uIEventTriggerInScrollRect8 = UIEventTriggerInScrollRect.Get(this._setAchievementBTN);
        uIEventTriggerInScrollRect8.onClick = new UIEventTriggerInScrollRect.VoidDelegate(OnClickSetAchievementBTN);
        UIEventTriggerInScrollRect uIEventTriggerInScrollRect9 = UIEventTriggerInScrollRect.Get(this._helpButton);
        uIEventTriggerInScrollRect9.onClick = new UIEventTriggerInScrollRect.VoidDelegate(ClickHelp);
        UIEventTriggerInScrollRect uIEventTriggerInScrollRect10 = UIEventTriggerInScrollRect.Get(this._achievementButton);
        uIEventTriggerInScrollRect10.onClick = new UIEventTriggerInScrollRect.VoidDelegate(OpenAchievement);
        UIEventTriggerInScrollRect uIEventTriggerInScrollRect11 = UIEventTriggerInScrollRect.Get(this._bindButton);
        uIEventTriggerInScrollRect11.onClick = new UIEventTriggerInScrollRect.VoidDelegate(OnBindButtonClick);
        // A long press on images[1] shows a two-second toast with the server id followed directly
        // by the server name, so id 7 and name "S7" show "7S7".
        UIEventTriggerInScrollRect uIEventTriggerInScrollRect12 = UIEventTriggerInScrollRect.Get(this.uiComponents.images[1]);
        uIEventTriggerInScrollRect12.onLongClick = new UIEventTriggerInScrollRect.VoidDelegate(delegate(GameObject go)
        {
            Toast.Show(global::GameData.currentServer.id.ToString() + global::GameData.currentServer.name, 2f, UITextStyleType.NORMAL_WHITE);
        });
        UIEventTriggerInScrollRect uIEventTriggerInScrollRect13 = UIEventTriggerInScrollRect.Get(this._userLogoBtn);
        uIEventTriggerInScrollRect13.onClick = new UIEventTriggerInScrollRect.VoidDelegate(OnUserLogoButtonClick);
        UIEventTriggerInScrollRect uIEventTriggerInScrollRect14 = UIEventTriggerInScrollRect.Get(this._countryBtn);
        uIEventTriggerInScrollRect14.onClick = new UIEventTriggerInScrollRect.VoidDelegate(OnCountryButtonClick);
        UIEventTriggerInScrollRect uIEventTriggerInScrollRect15 = UIEventTriggerInScrollRect.Get(this._exitButton);
        uIEventTriggerInScrollRect15.onClick = new UIEventTriggerInScrollRect.VoidDelegate(OnExitGameClick);
        UIEventTriggerInScrollRect uIEventTriggerInScrollRect16 = UIEventTriggerInScrollRect.Get(this._privacyBtn);
        uIEventTriggerInScrollRect16.onClick = new UIEventTriggerInScrollRect.VoidDelegate(OnPrivacyButtonClick);
        UIEventTriggerInScrollRect uIEventTriggerInScrollRect17 = UIEventTriggerInScrollRect.Get(this._termBtn);
        uIEventTriggerInScrollRect17.onClick = new UIEventTriggerInScrollRect.VoidDelegate(OnUserTermButtonClick);
        UIEventTriggerInScrollRect uIEventTriggerInScrollRect18 = UIEventTriggerInScrollRect.Get(this._playerInfoObj);
        // A long press on the player info block opens a tip with server and channel details.
        uIEventTriggerInScrollRect18.onLongClick = new UIEventTriggerInScrollRect.VoidDelegate(OnLongClickPlayerHead);
        UIEventTriggerInScrollRect uIEventTriggerInScrollRect19 = UIEventTriggerInScrollRect.Get(this._changeTitleButton);
        uIEventTriggerInScrollRect19.onClick = new UIEventTriggerInScrollRect.VoidDelegate(OnClickChangeTitle);
        UIEventTriggerInScrollRect uIEventTriggerInScrollRect20 = UIEventTriggerInScrollRect.Get(this._mediaLinkButton);
        uIEventTriggerInScrollRect20.onClick = new UIEventTriggerInScrollRect.VoidDelegate(OnMediaLinkClick);
        UIEventTriggerInScrollRect uIEventTriggerInScrollRect21 = UIEventTriggerInScrollRect.Get(this._giftCodeButton);
        uIEventTriggerInScrollRect21.onClick = new UIEventTriggerInScrollRect.VoidDelegate(OnGiftCodeClick);
        UIEventTriggerInScrollRect uIEventTriggerInScrollRect22 = UIEventTriggerInScrollRect.Get(this._facebookLoginBtn);
        uIEventTriggerInScrollRect22.onClick = new UIEventTriggerInScrollRect.VoidDelegate(OnFacebookConnectButton);
        UIEventTriggerInScrollRect uIEventTriggerInScrollRect23 = UIEventTriggerInScrollRect.Get(this._musicBgToggle);
        uIEventTriggerInScrollRect23.onClick = new UIEventTriggerInScrollRect.VoidDelegate(OnMusicBgToggleClick);
        UIEventTriggerInScrollRect uIEventTriggerInScrollRect24 = UIEventTriggerInScrollRect.Get(this._musicEffectToggle);
        uIEventTriggerInScrollRect24.onClick = new UIEventTriggerInScrollRect.VoidDelegate(OnMusicEffectToggleClick);
        UIEventTriggerInScrollRect uIEventTriggerInScrollRect25 = UIEventTriggerInScrollRect.Get(this._misopeartionToggle);
        uIEventTriggerInScrollRect25.onClick = new UIEventTriggerInScrollRect.VoidDelegate(OnMisopeartionToggleClick);
        UIEventTriggerInScrollRect uIEventTriggerInScrollRect26 = UIEventTriggerInScrollRect.Get(this._autoUltToggle);
        uIEventTriggerInScrollRect26.onClick = new UIEventTriggerInScrollRect.VoidDelegate(OnAutoUltToggleClick);
        UIEventTriggerInScrollRect uIEventTriggerInScrollRect27 = UIEventTriggerInScrollRect.Get(this._passiveEffectToggle);
        uIEventTriggerInScrollRect27.onClick = new UIEventTriggerInScrollRect.VoidDelegate(OnPassiveEffectToggleClick);
        APIGame.eventManager.Register(EventNotifyType.PLAYER_INFO_FACE_CHANGE, new Action<object>(ActorFaceChanged));
        APIGame.eventManager.Register(EventNotifyType.PLAYER_INFO_COUNTRY_CHANGE, new Action<object>(ActorCountryChanged));
        APIGame.eventManager.Register(EventNotifyType.PLAYER_TITLE_CHANGE, new Action<object>(ActorTitleChanged));
    }

    private void OnLongClickPlayerHead(GameObject go)
    {
        // Loads an optional TextAsset named "fn" from Resources; when it is absent, the tip shows
        // only the server and channel line.
        TextAsset textAsset = Resources.Load<TextAsset>("fn");
        TipsManager.TipsData tipsData = new TipsManager.TipsData();
        tipsData.trigger = go;
        tipsData.direction = TipsDirection.VERTICAL;
        // Builds the tip from the server id, server name, " - " and channel name, so id 7, name
        // "Alpha" and channel "X" give "7Alpha - X"; the asset's trimmed text, if any, is added on
        // a new line.
        string text = global::GameData.currentServer.id.ToString() + global::GameData.currentServer.name + " - " + GameConfig.Channel.name;
        if (textAsset != null)
        {
            text = text + "\n" + textAsset.text.Trim();
        }
        tipsData.data = text;
        APIGame.tipsManager.ShowTips<TipsClickView>(tipsData);
    }
    public override void RemoveListener()
    {
        base.RemoveListener();
        // Trigger handlers are cleared by assigning null.
        UIEventTriggerInScrollRect.Get(this.bt_close).onClick = null;
        UIEventTriggerInScrollRect.Get(this.bt_choose_language).onClick = null;
        UIEventTriggerInScrollRect.Get(this.bt_logout).onClick = null;
        UIEventTriggerInScrollRect.Get(this.bt_rename).onClick = null;
        UIEventTriggerInScrollRect.Get(this.liveOn).onClick = null;
        UIEventTriggerInScrollRect.Get(this.liveOff).onClick = null;
        UIEventTriggerInScrollRect.Get(this._setRankBTN).onClick = null;
        UIEventTriggerInScrollRect.Get(this._setAchievementBTN).onClick = null;
        UIEventTriggerInScrollRect.Get(this._helpButton).onClick = null;
        UIEventTriggerInScrollRect.Get(this._achievementButton).onClick = null;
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
        // Each unregister passes a new delegate; under C# delegate equality, a new delegate to the
        // same method on the same instance equals the one registered in AddListener.
        APIGame.eventManager.UnRegister(EventNotifyType.PLAYER_INFO_FACE_CHANGE, new Action<object>(ActorFaceChanged));
        APIGame.eventManager.UnRegister(EventNotifyType.PLAYER_INFO_COUNTRY_CHANGE, new Action<object>(ActorCountryChanged));
        APIGame.eventManager.UnRegister(EventNotifyType.PLAYER_TITLE_CHANGE, new Action<object>(ActorTitleChanged));
    }

    private void ClickHelp(GameObject go)
    {
        // Opens the help page through UIUtils.ShowHelpShift with argument 0.
        UIUtils.ShowHelpShift(0);
    }

    private void OpenAchievement(GameObject obj)
    {
        // The achievement button only shows a one-second toast with MAIN_CITY_015 and opens no
        // view.
        Toast.Show(APIGame.LOC_TEXT("MAIN_CITY_015"), 1f, UITextStyleType.NORMAL_WHITE);
    }

    private void OpenRanking(GameObject obj)
    {
        // Opens the rank list through its view model and sends a "profile"/"rank" analytics
        // action.
        APIGame.viewModelManager.rankListViewModel.OpenRankList();
        APIGame.ddnaManager.SendUserAction("profile", "rank");
    }

    private void OnBindButtonClick(GameObject obj)
    {
        // Starts account binding through LoginAsync; the bind button is refreshed in
        // BindGuestSuccess, not here.
        LoginAsync.Bind();
        APIGame.ddnaManager.SendUserAction("profile", "bindaccount");
    }

    public void BindGuestSuccess()
    {
        // Rereads the guest flag to redraw the bind button, then sends the bind success analytics
        // action.
        RefreshBindButton();
        APIGame.ddnaManager.SendUserAction("profile", "bindaccountsuccess");
    }

    private void ActorFaceChanged(object data)
    {
        // The three change handlers ignore their data argument and reread GameData.actor, so the
        // actor must already hold the new value when the event is raised.
        UIUtils.SetSprite(this.uiComponents.images[0], GameData.actor.face.resource.icon);
    }
    private void ActorCountryChanged(object data)
    {
        UIUtils.SetSprite(this._countryFlag, GameData.actor.actorCountry.icon);
        // Both flag images show the same country icon, matching what RefreshData sets.
        UIUtils.SetSprite(this._flagImage, GameData.actor.actorCountry.icon);
    }
    private void ActorTitleChanged(object data)
    {
        UIUtils.SetSprite(this._headFrameImage, GameData.actor.title.resource.icon);
    }
    /// <summary>
    /// 打开选择头像模块
    /// </summary>
    public void OnUserLogoButtonClick(GameObject obj)
    {
        // Shows the HUD overlay while the face list is requested from GameService.
        HUDView.Show();
        // req
        GameService.ActorFaces(delegate(ServiceResponse response)
        {
            // The overlay is removed before the response is checked, so it is also cleared when
            // the request fails; on success, the list goes to LoginModule's ChooseUserLogo_show.
            HUDView.Remove();
            if(GameUtil.CheckResponse(response, true))
            {
                var result = response.message as Result<ActorFaceTitleList>;
                var _faces = result.result;
                // open view
                APIGame.moduleManager.DispaterEventToModule("LoginModule", "ChooseUserLogo_show", _faces);
            }
        });
        // The analytics action is sent right after the request is issued, without waiting for the
        // reply.
        APIGame.ddnaManager.SendUserAction("profile", "avatar");
    }

    /// <summary>
    /// 打开选择国家模块
    /// </summary>
    /// <param name="obj"></param>
    public void OnCountryButtonClick(GameObject obj)
    {
        // The chooser lives in LoginModule and gets no data; the flag images here are redrawn by
        // ActorCountryChanged when the country change event arrives.
        APIGame.moduleManager.DispaterEventToModule("LoginModule", "ChooseCountry_show", null);
        APIGame.ddnaManager.SendUserAction("profile", "country");
    }

    /// <summary>
    /// 退出游戏
    /// </summary>
    /// <param name="go"></param>
    private void OnExitGameClick(GameObject go)
    {
        // Only reachable on Steam, the one source for which Init shows the exit button.
        APIGame.Exit();
    }

    private void OnPrivacyButtonClick(GameObject obj)
    {
        // Opens the channel's privacy URL in the system browser through Application.OpenURL.
        Application.OpenURL(GameConfig.Channel.privacyUrl);
    }

    private void OnUserTermButtonClick(GameObject obj)
    {
        // Opens the channel's user terms URL the same way.
        Application.OpenURL(GameConfig.Channel.userTermUrl);
    }

    private void OnClickChangeTitle(GameObject obj)
    {
        // Follows the same request pattern as the face chooser: the overlay is shown, the request
        // goes out, and the overlay is removed in the callback.
        HUDView.Show();

        GameService.ActorTitles(delegate(ServiceResponse response)
       {
           HUDView.Remove();

           if (GameUtil.CheckResponse(response, true) == true)
           {
               var result = response.message as Result<ActorFaceTitleList>;
               var titles = result.result;

               // On success, the title list, typed like the face list as ActorFaceTitleList, goes
               // to PlayerInfoModule's ChooseTitle_show; the head frame here is redrawn by
               // ActorTitleChanged.
               APIGame.moduleManager.DispaterEventToModule("PlayerInfoModule", "ChooseTitle_show", titles);
           }
       });

        // Sent right after the request is issued, without waiting for the reply.
        APIGame.ddnaManager.SendUserAction("profile", "avatarframe");
    }

    private void OnMediaLinkClick(GameObject obj)
    {
        // Opens the media link view with no data; the button is visible only when the channel's
        // showMediaLink flag is set.
        APIGame.viewManager.ShowView<MediaLinkView>(null);
    }

    private void OnGiftCodeClick(GameObject obj)
    {
        // Opens the gift code view with no data; the button is visible only when the channel's
        // showGiftCode flag is set.
        APIGame.viewManager.ShowView<GiftCodeView>(null);
    }
}
