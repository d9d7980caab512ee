/*
 * Runs the pre-battle loading screen. Depending on the combat type, it shows the two sides or a
 * single start effect, rotates loading tips, plays the matching sounds and holds the screen until
 * loading has finished. RefreshData must run first to pick up the payload, combat type and
 * callback. AddEffectToView then draws the intro and starts ShowBattleAnim, which frees cached
 * assets, invokes the payload's UnityEvent and waits on three flags: one set by the loading-bar
 * event, one by the map-load event and one through the public IsCommunicationComplete setter.
 * Remove then plays the closing effect and, after a delay chosen by combat type, hides the module
 * and dispatches the combat-start notification.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class LoadingView : BaseView {
    public const string UI_RES_NAME = "LoadingPanel";
    /// <summary>
    /// Event name for the SuperFunction listener added in InitComponent, which delivers site ids to
    /// UpdateSiteName.
    /// </summary>
    public const string LOADING_VIEW_SET_NAME = "LOADING_VIEW_SET_NAME";

    /// <summary>
    /// Set by EventCallback when LOADING_BAR_PROGRESS fires; ShowBattleAnim waits on it first, and
    /// RefreshData resets it.
    /// </summary>
    bool IsAnimationComplete = false;
    /// <summary>
    /// Set by MapEventCallback on COMBAT_MAP_LOAD_OVER; it is the last of the three waits in
    /// ShowBattleAnim.
    /// </summary>
    bool IsMapBackgroundComplete = false;
    /// <summary>
    /// Nothing in this class sets this to true, so code outside must set it or ShowBattleAnim never
    /// reaches Remove; RefreshData resets it to false.
    /// </summary>
    public bool IsCommunicationComplete {
        get;
        set;
    } = false;

    private PlayerHeadCard _playerHeadLeft;
    private PlayerHeadCard _playerHeadRight;
    private UIText _challengerName;
    private UIText _challengerGuild;
    private UIText _challengerRanking;
    private UIText _challengerPlace;
    private Image _challengerGuildIcon;

    private UIText _rivalerName;
    private UIText _rivalerGuild;
    private UIText _rivalerRanking;
    private UIText _rivalerPlace;

    private UIText _gameId;
    private Image _rivalerGuildIcon;

    private GameObject _effectPos;

    private GameObject ui_combat_start_arena_end;
    private GameObject ui_combat_start_arena_start;

    private GameObject ui_combat_start_pve_end;
    private GameObject ui_combat_start_pve_start;

    private GameObject ui_combat_start_mine_end;

    private GameObject fightEffect;

    private GameObject ui_combat_start_boss_end;
    private GameObject ui_combat_start_boss_start;

    private Image _bgImage;

    private LoadingDataRivalVO _loadingData;
    private LoadingDataRivalVoWithId _loadingReplayData;
    /// <summary>
    /// Selects the branches in AddEffect, ShowTip and Remove; RefreshData resets it to 0 and leaves
    /// it there when the payload is a bare UnityEvent.
    /// </summary>
    private int _combatType = 0;
    private int _replayType = 0;

    /// <summary>
    /// Callback taken from the payload and invoked once by ShowBattleAnim after the asset cleanup
    /// and a one-second wait.
    /// </summary>
    private UnityEngine.Events.UnityEvent _unityEvent;
    private RivalVO _challenger;
    private RivalVO _rivaler;
    /// <summary>
    /// _leftMember and _rightMamber hold _challenger and _rivaler reordered so the local actor sits
    /// on the left; only the ladder, weekly and duel branch of AddEffect reads them.
    /// </summary>
    private RivalVO _leftMember;
    private RivalVO _rightMamber;

    private UIText _tipText;
    private UIText _loadingText;

    private UIText _scene_name;
    private UIText _fight1;
    private UIText _fight2;
    private UIText _scene_description;

    private LoadingDataActorSegPvpStateVO _loadingMineData;
    private ActorSegPvpStateVO attacker;
    private ActorSegPvpStateVO defender;

    private UIButton _clickBg;
    /// <summary>
    /// Filled by UpdateSiteName; while null, PlaySceneSound falls back to pvp_arena and Remove
    /// shows no end effect for combat type -1.
    /// </summary>
    private Site _site;
    /// <summary>
    /// Read only from a LoadingDataRivalVoWithId payload and shown by the combat type -1 branch of
    /// AddEffect.
    /// </summary>
    private long gameId;

    public override void Init() {
        base.Init();
        // Sorting order 5000 and the FRONTUICANVAS container decide where the panel is drawn;
        // widget lookup follows.
        currentSortingOrder = 5000;
        viewParams.viewContainerType = ViewContainerType.FRONTUICANVAS;
        InitComponent();
    }

    /// <summary>
    /// Binds every widget by fixed index into the prefab's uiComponents arrays, so reordering
    /// prefab entries rebinds these fields. PlayerHeadCard is attached at runtime to objs[2] for
    /// the left side and objs[1] for the right. Each card's own UIComponents supplies texts 1 to 4
    /// (name, guild, ranking, place) and image 3 (guild icon), read before Initialize runs.
    /// </summary>
    private void InitComponent() {
        _effectPos = uiComponents.objs[0];
        _playerHeadLeft = uiComponents.objs[2].AddComponent<PlayerHeadCard>();
        _playerHeadRight = uiComponents.objs[1].AddComponent<PlayerHeadCard>();
        _challengerName = _playerHeadLeft.GetComponent<UIComponents>().texts[1] as UIText;
        _challengerGuild = _playerHeadLeft.GetComponent<UIComponents>().texts[2] as UIText;
        _challengerRanking = _playerHeadLeft.GetComponent<UIComponents>().texts[3] as UIText;
        _challengerPlace = _playerHeadLeft.GetComponent<UIComponents>().texts[4] as UIText;
        _challengerGuildIcon = _playerHeadLeft.GetComponent<UIComponents>().images[3];

        _rivalerName = _playerHeadRight.GetComponent<UIComponents>().texts[1] as UIText;
        _rivalerGuild = _playerHeadRight.GetComponent<UIComponents>().texts[2] as UIText;
        _rivalerRanking = _playerHeadRight.GetComponent<UIComponents>().texts[3] as UIText;
        _rivalerPlace = _playerHeadRight.GetComponent<UIComponents>().texts[4] as UIText;
        _rivalerGuildIcon = _playerHeadRight.GetComponent<UIComponents>().images[3];

        _playerHeadLeft.Initialize();
        _playerHeadRight.Initialize();

        _tipText = uiComponents.texts[1] as UIText;
        _loadingText = uiComponents.texts[2] as UIText;
        _gameId = uiComponents.texts[3] as UIText;
        // Static labels are set once here, not on each RefreshData.
        _loadingText.text = APIGame.LOC_TEXT("MAIN_LOADING_003");
        ui_combat_start_arena_end = uiComponents.objs[3];
        ui_combat_start_arena_start = uiComponents.objs[4];

        ui_combat_start_pve_end = uiComponents.objs[5];
        ui_combat_start_pve_start = uiComponents.objs[6];

        ui_combat_start_mine_end = uiComponents.objs[8];

        ui_combat_start_boss_end = uiComponents.objs[9];
        ui_combat_start_boss_start = uiComponents.objs[10];

        fightEffect = uiComponents.objs[7];

        _bgImage = uiComponents.images[0];
        _fight1 = uiComponents.texts[4] as UIText;
        _fight2 = uiComponents.texts[5] as UIText;

        _fight1.text = APIGame.LOC_TEXT("COMBAT_FIGHT");
        _fight2.text = APIGame.LOC_TEXT("COMBAT_FIGHT");

        _scene_name = uiComponents.texts[6] as UIText;
        _scene_description = uiComponents.texts[7] as UIText;
        _clickBg = uiComponents.buttons[0] as UIButton;
        _clickBg.touchedScale = 1;

        // Registered once here rather than in AddListener; UpdateSiteName receives the site id as
        // its second argument.
        superFunction.SuperFunction.Instance.AddEventListener<int>(APIGame.Instance().gameObject, LOADING_VIEW_SET_NAME, UpdateSiteName);
    }

    /// <summary>
    /// Hides every start and end effect and clears the three completion flags, then unpacks the
    /// payload by its runtime type. LoadingDataRivalVoWithId is tested first. A payload of any
    /// other type is cast with as, so a non-event object leaves _unityEvent null.
    /// </summary>
    public override void RefreshData(object data) {
        base.RefreshData(data);

        _gameId.gameObject.SetActive(false);
        ui_combat_start_arena_end.gameObject.SetActive(false);
        ui_combat_start_arena_start.gameObject.SetActive(false);

        ui_combat_start_pve_end.gameObject.SetActive(false);
        ui_combat_start_pve_start.gameObject.SetActive(false);

        ui_combat_start_mine_end.gameObject.SetActive(false);

        ui_combat_start_boss_start.gameObject.SetActive(false);
        ui_combat_start_boss_end.gameObject.SetActive(false);
        IsAnimationComplete = false;
        IsMapBackgroundComplete = false;
        IsCommunicationComplete = false;
        _combatType = 0;
        _site = null;
        // Only the flags, _combatType and _site are reset. _replayType, _challenger, _rivaler,
        // attacker and defender keep earlier values when the new payload does not set them.
        if (data is LoadingDataRivalVoWithId) {
            _loadingReplayData = data as LoadingDataRivalVoWithId;
            _combatType = _loadingReplayData.combatType;
            _replayType = _loadingReplayData.replayType;
            _unityEvent = _loadingReplayData.unityEvent;

            _challenger = _loadingReplayData.challenger;
            _rivaler = _loadingReplayData.rivaler;

            gameId = _loadingReplayData.gameId;

        } else if (data is LoadingDataRivalVO) {
            _loadingData = data as LoadingDataRivalVO;
            _combatType = _loadingData.combatType;
            _replayType = _loadingData.replayType;
            _unityEvent = _loadingData.unityEvent;

            _challenger = _loadingData.challenger;
            _rivaler = _loadingData.rivaler;

        } else if (data is LoadingDataActorSegPvpStateVO) {
            _loadingMineData = data as LoadingDataActorSegPvpStateVO;
            _combatType = _loadingMineData.combatType;
            _unityEvent = _loadingMineData.unityEvent;
            attacker = _loadingMineData.attacker;
            defender = _loadingMineData.defender;
            // The seg-PvP states carry actors, which RivalVO.Initialize wraps so the display code
            // can use the same challenger/rivaler fields.
            _challenger = RivalVO.Initialize(attacker.actor);
            _rivaler = RivalVO.Initialize(defender.actor);
        } else if (data is LoadingDataExpedition) {
            // An expedition payload sets only the callback and combat type.
            var _LoadingDataExpedition = data as LoadingDataExpedition;
            _unityEvent = _LoadingDataExpedition.unityEvent;
            _combatType = _LoadingDataExpedition.combatType;
        }else {
            _unityEvent = data as UnityEngine.Events.UnityEvent;
        }
        // Puts the local actor on the left. Example: with challenger id 7, rivaler id 9 and local
        // actor 9, the left side shows the rivaler (9) and the right side the challenger (7). A
        // null challenger keeps the original order.
        if ((_challenger == null) || (_challenger.id == GameData.actor.id)) {
            _leftMember = _challenger;
            _rightMamber = _rivaler;
        } else {
            _leftMember = _rivaler;
            _rightMamber = _challenger;
        }
    }

    public override void AddListener() {
        base.AddListener();
        UIEventTrigger.Get(_clickBg).onClick = OnClickBg;
        // The loading-bar and map-load events feed the completion flags that ShowBattleAnim waits
        // on; RemoveListener unregisters the same pair.
        APIGame.eventManager.Register(EventNotifyType.LOADING_BAR_PROGRESS, EventCallback);
        APIGame.eventManager.Register(EventNotifyType.COMBAT_MAP_LOAD_OVER, MapEventCallback);
    }

    public override void RemoveListener() {
        base.RemoveListener();
        UIEventTrigger.Get(_clickBg).onClick = null;
        APIGame.eventManager.UnRegister(EventNotifyType.LOADING_BAR_PROGRESS, EventCallback);
        APIGame.eventManager.UnRegister(EventNotifyType.COMBAT_MAP_LOAD_OVER, MapEventCallback);
    }

    public override void OnEnter() {
        base.OnEnter();
        // On iPhone X layouts the panel is inset 72 units on each horizontal side.
        if (APIGame.viewManager.isIphoneX) {
            var temp = gameObject.GetComponent<RectTransform>();
            temp.offsetMax = new Vector2(-72, 0);
            temp.offsetMin = new Vector2(72, 0);
        }
        // Head cards stay hidden until AddEffect turns them on for the combat types that show both
        // sides.
        HideAllChildren();
    }

    public override void OnEnterComplete() {
        base.OnEnterComplete();
        _loadingText.gameObject.SetActive(true);
        _tipText.gameObject.SetActive(true);
        // Tips start only after the enter transition: first at once, then every 8 seconds.
        // InvokeRepeating finds ShowTip by its string name, so renaming the method breaks this and
        // the CancelInvoke calls.
        InvokeRepeating("ShowTip", 0f, 8f);
    }

    public override void OnExitComplete() {
        base.OnExitComplete();
        // Stops the looping clip started in PlayPVPStartSound and the tip timer.
        APIGame.audioManager.StopSoundFx("vs_loop", "vs_loop");
        CancelInvoke("ShowTip");
    }

    /// <summary>
    /// Restarts the tip cycle so the next automatic change comes 8 seconds after the click. ShowTip
    /// runs directly and again at time 0 through InvokeRepeating, so one click refreshes the tip
    /// twice in a row.
    /// </summary>
    private void OnClickBg(GameObject obj) {
        CancelInvoke("ShowTip");
        ShowTip();
        InvokeRepeating("ShowTip", 0f, 8f);
    }

    /// <summary>
    /// Maps the combat type to a tips category, with ladder, weekly event and friendly duel sharing
    /// one. Guild chapter first gets the common category and is replaced by boss-specific tips only
    /// when the guild view model has current boss data.
    /// </summary>
    private void ShowTip() {
        var script = string.Empty;
        if (_combatType == CombatConstant.COMBAT_TYPE_PVP_LADDER_BASIC || 
            _combatType == CombatConstant.COMBAT_TYPE_WEEKLY_EVENT || 
            _combatType == CombatConstant.COMBAT_TYPE_FRIENDLY_DUEL) {
            script = "ladder";
        } else if (_combatType == CombatConstant.COMBAT_TYPE_ENDLESS) {
            script = "endless";
        } else if (_combatType == CombatConstant.COMBAT_TYPE_ARENA) {
            script = "arena";
        } else {
            script = "common";
        }
        _tipText.text = GameUtil.GetTipsMessage(script);
        if (_combatType == CombatConstant.COMBAT_TYPE_GUILD_CHAPTER) {
            script = "guild_boss";
            if (APIGame.viewModelManager.guildViewModel.GetCurBossData() != null) {
                _tipText.text = GameUtil.GetTipsMessage(script, APIGame.viewModelManager.guildViewModel.GetCurBossData().tips);
            }

        }
    }

    /// <summary>
    /// Draws the intro for the current combat type, then starts the coroutine that waits for
    /// loading to end.
    /// </summary>
    public override void AddEffectToView() {
        base.AddEffectToView();
        AddEffect();
        StartCoroutine(ShowBattleAnim());
    }

    public override void OnExit() {
        base.OnExit();
    }

    private void HideAllChildren() {
        _playerHeadLeft.gameObject.SetActive(false);
        _playerHeadRight.gameObject.SetActive(false);
    }

    private void UpdateSiteName(int _index, int siteId) {
        // When the id matches no site, the labels keep their previous text and _site stays null.
        _site = DataHelper.GetSite(siteId);
        if (_site != null) {
            _scene_name.text = _site.name;
            _scene_description.text = _site.description;
        }
    }

    /// <summary>
    /// Chooses one of four layouts by _combatType. The ladder, weekly and duel branch uses the
    /// reordered _leftMember and _rightMamber, while the arena and -1 branches use _challenger and
    /// _rivaler in payload order. The place labels are cleared first, so only the ladder-style
    /// branch shows them.
    /// </summary>
    private void AddEffect() {
        _bgImage.gameObject.SetActive(true);

        _challengerPlace.text = string.Empty;
        _rivalerPlace.text = string.Empty;

        if (_combatType == CombatConstant.COMBAT_TYPE_PVP_LADDER_BASIC || _combatType == CombatConstant.COMBAT_TYPE_WEEKLY_EVENT || _combatType == CombatConstant.COMBAT_TYPE_FRIENDLY_DUEL) {
            var isFriendlyDuel = _combatType == CombatConstant.COMBAT_TYPE_FRIENDLY_DUEL;

            _playerHeadLeft.gameObject.SetActive(true);
            _playerHeadRight.gameObject.SetActive(true);
            // Rankings are hidden for a friendly duel; the weekly event hides them further down.
            _challengerRanking.gameObject.SetActive(!isFriendlyDuel);
            _rivalerRanking.gameObject.SetActive(!isFriendlyDuel);
            _challengerGuildIcon.gameObject.SetActive(false);
            _rivalerGuildIcon.gameObject.SetActive(false);

            // Only the weekly event and the basic ladder pass the extra 0 argument to
            // UpdatePrefab.
            if (_combatType == CombatConstant.COMBAT_TYPE_WEEKLY_EVENT ||
                _combatType == CombatConstant.COMBAT_TYPE_PVP_LADDER_BASIC) {
                _playerHeadLeft.UpdatePrefab(_leftMember, 0);
            } else {
                _playerHeadLeft.UpdatePrefab(_leftMember);
            }
            _challengerName.text = _leftMember.name;
            _challengerRanking.text = _leftMember.ranking.ToString();
            _challengerGuild.text = _leftMember.guildName;
            if (_leftMember.guild != null) {
                _challengerGuildIcon.gameObject.SetActive(true);
                UIUtils.SetSprite(_challengerGuildIcon, _leftMember.guild.GuildIcon.icon);
            }

            if (_combatType == CombatConstant.COMBAT_TYPE_WEEKLY_EVENT ||
                _combatType == CombatConstant.COMBAT_TYPE_PVP_LADDER_BASIC) {
                _playerHeadRight.UpdatePrefab(_rightMamber, 0);
            } else {
                _playerHeadRight.UpdatePrefab(_rightMamber);
            }
            _rivalerName.text = _rightMamber.name;
            _rivalerRanking.text = _rightMamber.ranking.ToString();
            _rivalerGuild.text = _rightMamber.guildName;
            if (_rightMamber.guild != null) {
                _rivalerGuildIcon.gameObject.SetActive(true);
                UIUtils.SetSprite(_rivalerGuildIcon, _rightMamber.guild.GuildIcon.icon);
            }

            ui_combat_start_arena_start.gameObject.SetActive(true);
            _gameId.gameObject.SetActive(true);
            // The shown id comes from the static LadderUtils.GAME_ID, not from the payload's
            // gameId.
            _gameId.text = GameUtil.PreFixGameId() + LadderUtils.GAME_ID;

            // Background music is muted for the ladder-style and arena intros, but not for the
            // combat type -1 intro.
            APIGame.audioManager.SetBGMVolume(0f);
            PlayPVPStartSound();

            if( _combatType == CombatConstant.COMBAT_TYPE_WEEKLY_EVENT){
                _challengerRanking.gameObject.SetActive(false);
                _rivalerRanking.gameObject.SetActive(false);
            }
            // The labels follow payload roles rather than screen sides. When the local actor is
            // the challenger (shown left), the left side gets PVP_LADDER_AWAY. Otherwise the local
            // actor is the rivaler, still shown left, and the left side gets PVP_LADDER_HOME.
            if (_challenger.id == GameData.actor.id) {
                _challengerPlace.text = APIGame.LOC_TEXT("PVP_LADDER_AWAY");
                _rivalerPlace.text = APIGame.LOC_TEXT("PVP_LADDER_HOME");
            } else {
                _challengerPlace.text = APIGame.LOC_TEXT("PVP_LADDER_HOME");
                _rivalerPlace.text = APIGame.LOC_TEXT("PVP_LADDER_AWAY");
            }

        } else if (_combatType == CombatConstant.COMBAT_TYPE_ARENA) {
            _challengerRanking.gameObject.SetActive(true);
            _rivalerRanking.gameObject.SetActive(true);
            _playerHeadLeft.gameObject.SetActive(true);
            _playerHeadRight.gameObject.SetActive(true);
            _challengerGuildIcon.gameObject.SetActive(false);
            _rivalerGuildIcon.gameObject.SetActive(false);

            _playerHeadLeft.UpdatePrefab(_challenger);
            _challengerName.text = _challenger.name;
            // The arena rankings come from attacker.floor and defender.floor, which only a
            // LoadingDataActorSegPvpStateVO payload sets.
            _challengerRanking.text = this.attacker.floor.ToString();
            _challengerGuild.text = _challenger.guildName;
            if (_challenger.guild != null) {
                _challengerGuildIcon.gameObject.SetActive(true);
                UIUtils.SetSprite(_challengerGuildIcon, _challenger.guild.GuildIcon.icon);
            }

            _playerHeadRight.UpdatePrefab(_rivaler);
            _rivalerName.text = _rivaler.name;
            _rivalerRanking.text = this.defender.floor.ToString();
            _rivalerGuild.text = _rivaler.guildName;
            if (_rivaler.guild != null) {
                _rivalerGuildIcon.gameObject.SetActive(true);
                UIUtils.SetSprite(_rivalerGuildIcon, _rivaler.guild.GuildIcon.icon);
            }

            ui_combat_start_arena_start.gameObject.SetActive(true);

            APIGame.audioManager.SetBGMVolume(0f);
            PlayPVPStartSound();

        } else if (_combatType == -1) {
            _playerHeadLeft.gameObject.SetActive(true);
            _playerHeadRight.gameObject.SetActive(true);
            _challengerGuildIcon.gameObject.SetActive(false);
            _rivalerGuildIcon.gameObject.SetActive(false);

            _challengerName.text = _challenger.name;
            _challengerRanking.gameObject.SetActive(false);
            _rivalerRanking.gameObject.SetActive(false);
            _challengerGuild.text = _challenger.guildName;
            if (_challenger.guild != null) {
                _challengerGuildIcon.gameObject.SetActive(true);
                UIUtils.SetSprite(_challengerGuildIcon, _challenger.guild.GuildIcon.icon);
            }

            _rivalerName.text = _rivaler.name;
            _rivalerGuild.text = _rivaler.guildName;
            if (_rivaler.guild != null) {
                _rivalerGuildIcon.gameObject.SetActive(true);
                UIUtils.SetSprite(_rivalerGuildIcon, _rivaler.guild.GuildIcon.icon);
            }

            ui_combat_start_arena_start.gameObject.SetActive(true);

            _gameId.gameObject.SetActive(true);
            _gameId.text = GameUtil.PreFixGameId() + gameId;

            PlayPVPStartSound();

            if (_replayType == CombatConstant.COMBAT_TYPE_PVP_LADDER_BASIC || _replayType == CombatConstant.COMBAT_TYPE_WEEKLY_EVENT) {
                _playerHeadLeft.UpdatePrefab(_challenger, 0);
                _playerHeadRight.UpdatePrefab(_rivaler, 0);
            } else {
                _playerHeadLeft.UpdatePrefab(_challenger);
                _playerHeadRight.UpdatePrefab(_rivaler);
            }
        } else {
            // All remaining types show no head cards: guild chapter gets the boss start effect,
            // and every other type gets the PvE one.
            if (_combatType == CombatConstant.COMBAT_TYPE_GUILD_CHAPTER) {
                ui_combat_start_boss_start.gameObject.SetActive(true);
            } else {
                ui_combat_start_pve_start.gameObject.SetActive(true);
            }
            PlayPveStartSound();
        }
        // The background image is hidden again through a SetTimeout delay of 1, whatever branch
        // ran.
        Utils.SetTimeout(() => _bgImage.gameObject.SetActive(false),1);
    }

    private void PlayPveStartSound() {
        APIGame.audioManager.PlaySoundFx("battle_ready_start", "battle_ready_start", false);
    }

    /// <summary>
    /// vs_loop plays looped at volume 1f until PlayPVPEndSound or OnExitComplete stops it.
    /// </summary>
    private void PlayPVPStartSound() {
        APIGame.audioManager.PlaySoundFx("vs_begin", "vs_begin", false);
        APIGame.audioManager.PlaySoundFx("vs_loop", "vs_loop", true, 1f);
    }

    private void PlayPVPEndSound() {
        APIGame.audioManager.StopSoundFx("vs_loop", "vs_loop");
        APIGame.audioManager.PlaySoundFx("vs_end", "vs_end", false);
    }

    private void PlaySceneSound() {
        // _site is read when the timeout fires, so a site update that arrives before then still
        // changes the clip; with no site the clip is pvp_arena.
        Utils.SetTimeout((()=> {
            var clip = _site == null ? "pvp_arena" : _site.soundOpening;
            APIGame.audioManager.PlaySoundFx(clip, clip);
        }),1);
    }

    private void EventCallback(object data) {
        // The payload is ignored; any dispatch of the event marks the loading bar as done.
        IsAnimationComplete = true;
    }

    private void MapEventCallback(object data) {
        IsMapBackgroundComplete = true;
    }

    /// <summary>
    /// These three predicates are the WaitUntil conditions in ShowBattleAnim.
    /// </summary>
    private bool IsComplete() {
        return IsAnimationComplete;
    }

    private bool IsMapComplete() {
        return IsMapBackgroundComplete;
    }

    private bool IsCommunicationEnd() {
        return IsCommunicationComplete;
    }

    /// <summary>
    /// Frees cached objects, textures, audio and unused assets before the battle loads, waits one
    /// second, then fires the payload callback. The waits check sticky flags, so an event that
    /// arrived before its wait still counts. COMBAT_START_ANIMATION is dispatched through Remove's
    /// handler, only after the end effect's hold time.
    /// </summary>
    System.Collections.IEnumerator ShowBattleAnim() {
        gameObjectFactory.GameObjectFactory.Instance.Dispose(false);
        textureFactory.TextureFactory.Instance.Dispose(false);
        audio.AudioFactory.Instance.Dispose(false);
        Resources.UnloadUnusedAssets();
        yield return new WaitForSeconds(1f);

        _unityEvent.Invoke();
        yield return new WaitUntil(IsComplete);
        yield return new WaitUntil(IsCommunicationEnd);
        yield return new WaitUntil(IsMapComplete);

        Remove(() => {
            APIGame.eventManager.Dispatcher(EventNotifyType.COMBAT_START_ANIMATION, null);
        });
    }

    /// <summary>
    /// Hides the start visuals, shows the end effect for the combat type and picks how long to hold
    /// it. For example, a ladder match holds 5.1, with the scene clip after 1 and the fight sound
    /// after 3, while an arena match holds 2.1 with the fight sound at 0.4. PvE types keep the
    /// default 2, and combat type -1 with no site shows no end effect but still waits 2.
    /// </summary>
    public void Remove(System.Action handler = null) {
        var time = 2f;
        _tipText.gameObject.SetActive(false);
        _loadingText.gameObject.SetActive(false);
        _playerHeadLeft.gameObject.SetActive(false);
        _playerHeadRight.gameObject.SetActive(false);
        ui_combat_start_arena_start.gameObject.SetActive(false);
        ui_combat_start_pve_start.gameObject.SetActive(false);
        ui_combat_start_boss_start.gameObject.SetActive(false);

        if (_combatType == CombatConstant.COMBAT_TYPE_PVP_LADDER_BASIC || 
            _combatType == CombatConstant.COMBAT_TYPE_WEEKLY_EVENT || 
            _combatType == CombatConstant.COMBAT_TYPE_FRIENDLY_DUEL) {
            time = 5.1f;
            ui_combat_start_arena_end.gameObject.SetActive(true);
            PlayPVPEndSound();
            PlaySceneSound();
            SratFightSound(3f);
        } else if (_combatType == -1) {
            if (_site != null) {
                PlayPVPEndSound();
                // Sites in arena chapters get the long PvP closing; any other chapter uses the
                // mine end effect with the short hold.
                if (_site.GetBelongChapter().type == (byte)EnumSectionType.ARENA || _site.GetBelongChapter().type == (byte)EnumSectionType.ARENA_STAGE7) {
                    time = 5.1f;
                    ui_combat_start_arena_end.gameObject.SetActive(true);
                    PlayPVPEndSound();
                    PlaySceneSound();
                    SratFightSound(3f);
                } else {
                    time = 2.1f;
                    ui_combat_start_mine_end.SetActive(true);
                    SratFightSound(0.4f);
                }
            }
        } else if (_combatType == CombatConstant.COMBAT_TYPE_ARENA) {
            time = 2.1f;
            ui_combat_start_mine_end.SetActive(true);
            SratFightSound(0.4f);
        } else {
            APIGame.audioManager.PlaySoundFx("battle_ready_end", "battle_ready_end", false);
            if (_combatType == CombatConstant.COMBAT_TYPE_GUILD_CHAPTER) {
                ui_combat_start_boss_end.gameObject.SetActive(true);
            } else {
                ui_combat_start_pve_end.gameObject.SetActive(true);
            }
        }
        // After the hold, every end effect is hidden whichever one was shown, then the handler
        // runs before the loading module is told to hide.
        Utils.SetTimeout(() => {
            ui_combat_start_arena_end.gameObject.SetActive(false);
            ui_combat_start_pve_end.gameObject.SetActive(false);
            ui_combat_start_boss_end.gameObject.SetActive(false);
            ui_combat_start_mine_end.SetActive(false);
            if (handler != null) handler();
            APIGame.moduleManager.DispaterEventToModule("LoadingModule", "LoadingModule_hide");
        }, time);
    }

    /// <summary>
    /// Plays the fight sound once after the given delay, which Remove sets to line up with its end
    /// effect.
    /// </summary>
    private void SratFightSound(float time) {
        Utils.SetTimeout(() => {
            APIGame.audioManager.PlaySoundFx("battle_start_fight", "battle_start_fight", false);
        }, time);
    }
}
