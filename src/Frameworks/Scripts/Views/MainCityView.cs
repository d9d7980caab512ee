using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using superTween;
using superFunction;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using superGraphicRaycast;
using superRaycast;

public class MainCityView : ShadowFullScreenWindowView
{
    public const string UI_RES_NAME = "MainCityPanel";

    public const string REFRESH_MINE = "REFRESH_MINE";

    public const string REFRESH_ADVANCE = "REFRESH_ADVANCE";

    public const string MAIN_CITY_IN_TOP = "MAIN_CITY_IN_TOP";

    private Button _heroesButton;

    private Button _storeButton;

    private Button _prizeButton;

    private Button _mailButton;

    private Button _helpButton;

    private Button _guildButton;

    private Button _entrustButton;

    private Text _heroes;

    private Text _store;

    private Text _prize;

    private Text _entrust;

    private Text _help;

    private Text _guild;

    private UIButton _adventure;

    private UIButton _arena;

    private UIButton _trainingGrounds;

    private UIButton _mineMainButton;

    private UIButton _testTowerButton;

    private UIButton _mainClanButton;

    public UIButton _heroInfo;

    private UIComponents _adventureUIComponents;

    private UIComponents _academyUIComponents;

    private UIComponents _rightUIComponents;

    private UIComponents _mineUIComponents;

    private UIComponents _testTowerUIComponents;

    private UIComponents _clanUiComponents;

    private Image _storePromotion;

    private Text _minemainText;

    private Text _testTowerText;

    private Text _adventureText;

    private Text _mainClanText;

    private Text _arenaText;

    private Text _arenaUnlock;

    private Text _arenaUnlock_level;

    private Text _arenaTextGrey;

    private Text _pvpText;

    private Text _mainClanLockText;

    private GameObject _arenaUnlockGameObject;

    private GameObject _arenaImg_pvp_bar;

    private GameObject _arenaImg_pvp_bar_opened;

    private GameObject _training_container;

    private GameObject _training_advance_unlock;

    private Text _trainingGroundText;

    private Image _arenaImage;

    private Image _arenaBar;

    private Text _name;

    private Image _background;

    private GameObject _pvpEffect_1;

    private GameObject _pvpEffect_2;

    private GameObject _pvpEffect_3;

    private GameObject _pvpEffectDown;

    private GameObject _pvpEffectUp;

    private GameObject _adventureEffect_1;

    private GameObject _adventureEffect_2;

    private Image _adventureEffect_image;

    private Image _adventureImage;

    private GameObject _roleInformation;

    private Animator _roleInfoAnimation;

    private GameObject _actorExpEffectPos;

    private GameObject _mineLock;

    private GameObject _testTowerLock;

    private GameObject _arenaLock;

    private GameObject _mineTime;

    private GameObject _mainClanLock;

    public GameObject mineRedPoint;

    private UIText _mineLockText;

    private UIText _testTowerLockText;

    private UIText _arenaLockText;

    private UIText _mineUpgrade;

    private UIText _mineUpgradeTime;

    private Slider _expSlider;

    private MainCityViewModel _viewModel;

    private PlayerHeadCard _playerHead;

    private bool _isNeedPlayTrainingGroundUnclocked;

    private bool _isNeedPlayArenaUnclocked;

    private bool _isNeedPlayEndlessUnclocked;

    private GameObject _checkInRedPoint;

    private GameObject shopRewardRedPoint;

    private Transform oldParent;

    private Vector3 begainPos;

    private Vector3 playerHeadBeginPos;

    private MainCityMonthlyCardView monthlyCardView;

    private GameObject _mailRedPonit;

    private Button chatButton;

    private GameObject chatContainer;

    private Button arBt;

    private GameObject _imagePvpRank;

    private float _rankScrollIndex = 1f;

    private UIText _pvpRankText;

    private UIText _pvpRankText1;

    private UIText _pvpRankingText;

    private UIText _groupRankText;

    private UIText _groupRank;

    private UIText _pvpRank;

    private UIText _pvpRank1;

    private UIText _battleButtonText;

    private UIButton _pvpRankButton;

    private UIButton _pvpBattleButton;

    private ScrollRect _rankScrollRect;

    private UIText _mineText;

    private UIText _advanceButtonText;

    private UIButton _mineButton;

    private UIButton _advanceButton;

    private GameObject _expGameObject;

    private GameObject _entruseRedPoint;

    private GameObject _guildRedPoint;

    private GameObject _heroRedPoint;

    private GameObject _advanceRedPoint;

    private GameObject _guildExpeditioTag;

    private GameObject _expEffect;

    private GameObject helpRedPoint;

    private Button adButton;

    private IconText adText;

    private GameObject _promotionEffect;

    private GameObject _promotionEffect1;

    private GameObject fruitOrigin;

    private GameObject fruitFix;

    private GameObject fruit;

    private Animator fruitAnimator;

    private UIText _guildPointText;

    private GameObject _guildPointObj;

    private Image _guildPointImage;

    private Transform _guildPointOldParent;

    private Vector3 _guildPointBegainPos;

    private UIButton _weeklyActivityButton;

    private Image _weeklyActivityIcon;

    private UIText _weeklyActivityText;

    private GameObject _weeklyActivityRed;

    private Image _chatReddot;

    private GameObject _onlyMainPartical;

    private bool _isUpdateBackButtonVisible;

    private bool alternateRankShow;

    private long alternateRankShowInterval;

    private Tween _buttonSelectImgTween;

    private bool _viewObserversAdded;

    public override void Init()
    {
        base.Init();
        viewParams.viewType = ViewType.MODAL_WINDOW_SCENE;
        InitComponent();
        _viewModel = APIGame.viewModelManager.mainCityViewModel;
        _heroes.text = APIGame.LOC_TEXT("MAIN_CITY_006");
        _store.text = APIGame.LOC_TEXT("MAIN_CITY_001");
        _prize.text = APIGame.LOC_TEXT("PRIZE_001");
        _entrust.text = APIGame.LOC_TEXT("MAIN_CITY_ADVENTURE_003");
        _help.text = APIGame.LOC_TEXT("MAIN_CITY_004");
        _guild.text = APIGame.LOC_TEXT("MAIN_CITY_007");
        _mainClanText.text = APIGame.LOC_TEXT("MAIN_CITY_007");
        _trainingGroundText.text = APIGame.LOC_TEXT("HEADER_TEXT_003");
        _adventureText.text = APIGame.LOC_TEXT("HEADER_TEXT_006");
        _arenaText.text = APIGame.LOC_TEXT("HEADER_TEXT_004");
        _arenaTextGrey.text = APIGame.LOC_TEXT("HEADER_TEXT_004");
        _arenaUnlock.text = APIGame.LOC_TEXT("MAIN_CITY_UNLOCK");
        _pvpText.text = APIGame.LOC_TEXT("MAIN_CITY_013");
        _minemainText.text = APIGame.LOC_TEXT("MINE_ARENA_048");
        _testTowerText.text = APIGame.LOC_TEXT("MAIN_CITY_016");
        _advanceButtonText.text = APIGame.LOC_TEXT("MAIN_CITY_017");
        _battleButtonText.text = APIGame.LOC_TEXT("BUTTON_003");

        float tsa = 1.02f;
        _mainClanButton.touchedScale = _testTowerButton.touchedScale = _mineMainButton.touchedScale =
            _trainingGrounds.touchedScale = _arena.touchedScale = _adventure.touchedScale = tsa;

        helpRedPoint = uiComponents.objs[13];
        helpRedPoint.SetActive(HelpShiftUtil.count != "0");
        GameNotification.eventGo.AddComponent<GameNotification>();
        InitHelpShift();
    }

    private void InitHelpShift()
    {
        HelpShiftUtil.SetDidReceiveUnreadMessageCountCallBack(CheckRedPoint);
    }

    private void InitComponent()
    {
        chatButton = uiComponents.buttons[0];
        UIEventTrigger.Get(chatButton).onClick = ChatClick;
        var go0 = uiComponents.objs[0].GetComponent<UIComponents>();
        _heroesButton = go0.buttons[0];
        _storeButton = go0.buttons[1];
        _prizeButton = go0.buttons[2];
        _mailButton = go0.buttons[3];
        _helpButton = go0.buttons[4];
        _guildButton = go0.buttons[5];
        _entrustButton = go0.buttons[6];
        _heroInfo = uiComponents.buttons[1] as UIButton;
        _checkInRedPoint = go0.objs[0];
        _entruseRedPoint = go0.objs[3];
        _guildRedPoint = go0.objs[4];
        _heroRedPoint = go0.objs[5];
        _advanceRedPoint = go0.objs[6];
        _heroes = go0.texts[0];
        _store = go0.texts[1];
        _prize = go0.texts[2];
        _entrust = go0.texts[3];
        _help = go0.texts[4];
        _guild = go0.texts[5];
        _storePromotion = go0.images[0];
        _guildExpeditioTag = go0.objs[10];
        _mineButton = go0.buttons[7] as UIButton;
        _mineText = go0.texts[6] as UIText;
        _mineText.text = APIGame.LOC_TEXT("MINE_ARENA_048");
        _advanceButton = go0.buttons[8] as UIButton;
        _advanceButtonText = go0.texts[7] as UIText;
        _promotionEffect = go0.objs[7];
        _promotionEffect1 = go0.objs[8];
        _promotionEffect.SetActive(false);
        _promotionEffect1.SetActive(false);
        _adventureUIComponents = uiComponents.objs[2].GetComponent<UIComponents>();
        _academyUIComponents = uiComponents.objs[5].GetComponent<UIComponents>();
        _rightUIComponents = uiComponents.objs[4].GetComponent<UIComponents>();
        _mineUIComponents = uiComponents.objs[6].GetComponent<UIComponents>();
        _testTowerUIComponents = uiComponents.objs[7].GetComponent<UIComponents>();
        _clanUiComponents = uiComponents.objs[11].GetComponent<UIComponents>();
        _adventure = _adventureUIComponents.buttons[0] as UIButton;
        _arena = _rightUIComponents.buttons[0] as UIButton;
        _trainingGrounds = _academyUIComponents.buttons[0] as UIButton;
        _expGameObject = uiComponents.objs[12];
        _adventureText = _adventureUIComponents.texts[0];
        _adventureEffect_1 = _adventureUIComponents.objs[4];
        _adventureEffect_2 = _adventureUIComponents.objs[5];
        _adventureImage = _adventureUIComponents.images[4];
        _adventureEffect_image = _adventureUIComponents.images[5];
        _arenaText = _rightUIComponents.texts[0];
        _arenaUnlock = _rightUIComponents.texts[1];
        _arenaUnlock_level = _rightUIComponents.texts[2];
        _arenaTextGrey = _rightUIComponents.texts[3];
        _pvpText = _rightUIComponents.texts[4];
        _arenaImage = _rightUIComponents.images[1];
        _arenaBar = _rightUIComponents.images[2];
        _arenaUnlockGameObject = _rightUIComponents.objs[0];
        _arenaImg_pvp_bar = _rightUIComponents.objs[2];
        _arenaImg_pvp_bar_opened = _rightUIComponents.objs[1];
        _arenaLock = _rightUIComponents.objs[3];
        _arenaLockText = _rightUIComponents.texts[5] as UIText;
        _pvpEffect_1 = _rightUIComponents.objs[4];
        _pvpEffect_2 = _rightUIComponents.objs[5];
        _pvpEffect_3 = _rightUIComponents.objs[6];
        _pvpEffectDown = _rightUIComponents.objs[8];
        _pvpEffectUp = _rightUIComponents.objs[9];
        _imagePvpRank = _rightUIComponents.objs[7];
        _pvpRankText = _rightUIComponents.texts[6] as UIText;
        _pvpRankText.text = APIGame.LOC_TEXT("MAIN_CITY_010");
        _pvpRankText1 = _rightUIComponents.texts[12] as UIText;
        _pvpRankText1.text = APIGame.LOC_TEXT("MAIN_CITY_010");
        _pvpRank = _rightUIComponents.texts[7] as UIText;
        _pvpRank1 = _rightUIComponents.texts[13] as UIText;
        _pvpRankButton = _rightUIComponents.buttons[1] as UIButton;
        _pvpBattleButton = _rightUIComponents.buttons[2] as UIButton;
        _battleButtonText = _rightUIComponents.texts[8] as UIText;
        _pvpRankingText = _rightUIComponents.texts[9] as UIText;
        _pvpRankingText.text = APIGame.LOC_TEXT("MAIN_CITY_010");
        _groupRankText = _rightUIComponents.texts[10] as UIText;
        _groupRankText.text = APIGame.LOC_TEXT("RANK_LIST_014");
        _groupRank = _rightUIComponents.texts[11] as UIText;
        _rankScrollRect = _rightUIComponents.scrollRects[0];
        _trainingGroundText = _academyUIComponents.texts[0];
        _training_advance_unlock = _academyUIComponents.objs[0];
        _training_container = _academyUIComponents.objs[1];
        _name = uiComponents.objs[1].GetComponent<UIComponents>().texts[0];
        _expSlider = uiComponents.objs[1].GetComponent<UIComponents>().sliders[0];
        _roleInformation = uiComponents.objs[1];
        _playerHead = _roleInformation.GetComponent<UIComponents>().objs[0].AddComponent<PlayerHeadCard>();
        _playerHead.Initialize();
        _roleInfoAnimation = _roleInformation.GetComponent<Animator>();
        _actorExpEffectPos = _roleInformation.GetComponent<UIComponents>().objs[1];
        _expEffect = _roleInformation.GetComponent<UIComponents>().objs[2];
        shopRewardRedPoint = go0.objs[1];
        _mineMainButton = _mineUIComponents.buttons[0] as UIButton;
        _minemainText = _mineUIComponents.texts[0];
        _mineLock = _mineUIComponents.objs[0];
        _mineTime = _mineUIComponents.objs[1];
        _mineLockText = _mineUIComponents.texts[1] as UIText;
        _mineUpgrade = _mineUIComponents.texts[2] as UIText;
        _mineUpgradeTime = _mineUIComponents.texts[3] as UIText;
        mineRedPoint = _mineUIComponents.objs[2];
        _testTowerButton = _testTowerUIComponents.buttons[0] as UIButton;
        _testTowerText = _testTowerUIComponents.texts[0];
        _testTowerLock = _testTowerUIComponents.objs[0];
        _testTowerLockText = _testTowerUIComponents.texts[1] as UIText;
        _mainClanButton = _clanUiComponents.buttons[0] as UIButton;
        _mainClanText = _clanUiComponents.texts[0];
        _mainClanLock = _clanUiComponents.objs[0];
        _mainClanLockText = _clanUiComponents.texts[1] as UIText;
        _mailRedPonit = go0.objs[2];
        _mailRedPonit.gameObject.SetActive(false);

        if (GameConfig.Channel.disabledHelpShift)
        {
            _helpButton.gameObject.SetActive(false);
        }

        var monthlyCard = uiComponents.objs[8];
        monthlyCardView = monthlyCard.AddComponent<MainCityMonthlyCardView>();
        monthlyCardView.Init();

        oldParent = _roleInformation.transform.parent;
        begainPos = _roleInformation.GetComponent<RectTransform>().anchoredPosition;
        playerHeadBeginPos = _playerHead.gameObject.GetComponent<RectTransform>().anchoredPosition;
        SuperFunction.Instance.AddEventListener(APIGame.Instance().gameObject, "GUILD_DATA_CHANGED", GuildDataChange);
        SuperFunction.Instance.AddEventListener(APIGame.Instance().gameObject, "EXP_ARRIVE_ANIMATOR", ExpArriveEffect);
        SuperFunction.Instance.AddEventListener(APIGame.Instance().gameObject, REFRESH_ADVANCE, RefreshAdvanceRedPoint);
        SuperFunction.Instance.AddEventListener(APIGame.Instance().gameObject, REFRESH_MINE, RefreshMine);
        SuperFunction.Instance.AddEventListener(APIGame.Instance().gameObject, "REFRESH_MAINCITY_PROMOTION", RefreshStorePromotion);
        SuperFunction.Instance.AddEventListener(APIGame.Instance().gameObject, "GUILDPOINT_ARRIVE_MAINCITY_ANIMATOR", PlayGoldPointEffect);
        chatContainer = uiComponents.objs[9];
        var chatScroll = uiComponents.objs[10].AddComponent<ChatSmallScroll>();
        chatScroll.Init();
        _background = uiComponents.images[0];

        adButton = go0.buttons[9];
        adText = go0.texts[8] as IconText;
        adText.SetStyle(UITextStyleType.TextWhiteSmallRightAlignBottom);

        arBt = uiComponents.buttons[2];
        _chatReddot = uiComponents.images[4];
#if UNITY_IOS

#else
        Debug.Log("is not UNITY_IOS!");
        arBt.gameObject.SetActive(false);
#endif

        // 果实
        fruitOrigin = uiComponents.objs[15];
        fruitFix = uiComponents.objs[16];
        fruit = uiComponents.objs[14];
        fruitAnimator = fruit.GetComponent<Animator>();

        _guildPointText = uiComponents.texts[1] as UIText;
        _guildPointObj = uiComponents.objs[17];
        _guildPointImage = uiComponents.images[3];
        _guildPointOldParent = _guildPointImage.transform.parent;

        _weeklyActivityButton = go0.buttons[10] as UIButton;
        _weeklyActivityRed = go0.objs[9];
        _weeklyActivityText = go0.texts[9] as UIText;
        _weeklyActivityText.text = APIGame.LOC_TEXT("ACTIVITY_VIEW_015");
        _weeklyActivityIcon = go0.images[2];
        _onlyMainPartical = uiComponents.objs[18];

        SuperFunction.Instance.AddEventListener<bool>(APIGame.Instance().gameObject, MAIN_CITY_IN_TOP, MainCityToTop);
    }

    public GameObject GetGuildImage()
    {
        return _guildPointObj;
    }

    public void PlayGoldPointEffect(int _index)
    {
        _guildPointImage.gameObject.SetActive(true);
        _guildPointObj.SetActive(false);
        _guildPointObj.SetActive(true);
    }

    public void PopGuildPointPostion()
    {
        _guildPointImage.transform.SetParent(APIGame.viewManager.CanvasFrontContainer);
    }

    public void ResetGuildPointPostion()
    {
        _guildPointImage.transform.SetParent(_guildPointOldParent, false);
        _guildPointImage.GetComponent<RectTransform>().anchoredPosition = _guildPointBegainPos;
        _guildPointImage.gameObject.SetActive(false);
    }

    public void GuildPointAnimation()
    {
        var beginGold = Utils.CheckInt(_guildPointText.text);
        DOTween.To(() => beginGold, (x) =>
        {
            _guildPointText.text = x.ToString();
        }, GameData.actor.guildPoints, 0.5f);
    }

    private void RefreshFruit()
    {
        bool fruitCompleted = false;
        if (GameData.actor.tasks.TryGetValue(GameConstant.TASK_TYPE_SPECIAL, out IntJsonMap<ActorTask> tasks))
        {
            if (tasks.TryGetValue(2004, out ActorTask task) && task.status == GameConstant.TASK_STATUS_COMPLETED)
            {
                fruitCompleted = true;
            }
        }
        if (fruitCompleted)
        {
            fruitOrigin.SetActive(false);
            fruitFix.SetActive(true);
            UIEventListener.Get(fruit).onClick = ClickFruit;
        }
        else
        {
            fruitOrigin.SetActive(true);
            fruitFix.SetActive(false);
        }
    }

    private int clickFruitNum;

    private void ClickFruit(GameObject _go)
    {
        clickFruitNum++;
        if (clickFruitNum == 3)
        {
            UIEventListener.Get(fruit).onClick = null;

            fruitAnimator.SetTrigger("baozha");
            SuperGraphicRaycast.SetIsOpen(false, "fruit");

            SuperTween.Instance.DelayCall(2, this.RewardClickFruit);
        }
        else
        {
            fruitAnimator.SetTrigger("dianji");
            SuperTween.Instance.DelayCall(1, this.ClickOver);
        }
    }

    private void RewardClickFruit()
    {
        fruitOrigin.SetActive(true);
        fruitFix.SetActive(false);
        SuperGraphicRaycast.SetIsOpen(true, "fruit");
        var actorTask = GameData.actor.tasks[GameConstant.TASK_TYPE_SPECIAL][2004];
        ShowAdRewardPanel(actorTask);
    }

    private void ClickOver()
    {
        clickFruitNum = 0;
    }

    private bool IsChatContainerShow()
    {
        if (APIGame.viewModelManager.guildViewModel.guildDashboard != null &&
            APIGame.viewModelManager.guildViewModel.guildDashboard.record.guild != null)
        {
            return true;
        }
        return false;
    }

    private void GuildDataChange(int _index)
    {
        if (IsChatContainerShow())
        {
            chatContainer.SetActive(true);
        }
        else
        {
            chatContainer.SetActive(false);
        }
        MessageSystem.Start();
    }

    private void ChatClick(GameObject _go)
    {
        APIGame.viewManager.ShowView<ChatView>();
        APIGame.ddnaManager.SendUserAction("chat", "enter", string.Empty, string.Empty, string.Empty);
    }

    public GameObject GetExpGameObject()
    {
        return _expGameObject;
    }

    public override void AddListener()
    {
        base.AddListener();
        UIEventTrigger.Get(_heroesButton).onClick = OpenHeroes;
        UIEventTrigger.Get(_storeButton).onClick = OpenStore;
        UIEventTrigger.Get(_prizeButton).onClick = OpenPrize;
        UIEventTrigger.Get(_mailButton).onClick = OpenMail;
        UIEventTrigger.Get(_helpButton).onClick = ClickHelp;
        UIEventTrigger.Get(_heroInfo).onClick = OpenPlayerInfo;
        UIEventTrigger.Get(_adventure).onClick = OpenAdeventure;
        UIEventTrigger.Get(_trainingGrounds).onClick = OpenTrainingGrounds;
        UIEventTrigger.Get(_arena).onClick = OpenArena;
        UIEventTrigger.Get(_guildButton).onClick = OpenGuild;
        UIEventTrigger.Get(_mineMainButton).onClick = OpenMine;
        UIEventTrigger.Get(_testTowerButton).onClick = OpenTestTower;
        UIEventTrigger.Get(_mainClanButton).onClick = OpenGuild;
        UIEventTrigger.Get(_entrustButton).onClick = OpenEntrust;
        UIEventTrigger.Get(_mineButton).onClick = OpenMine;
        UIEventTrigger.Get(_pvpRankButton).onClick = OpenPvpRank;
        UIEventTrigger.Get(_pvpBattleButton).onClick = OpenPvpBattle;
        UIEventTrigger.Get(_advanceButton).onClick = OpenAdvanceMenu;
        UIEventTrigger.Get(_weeklyActivityButton).onClick = OpenWeeklyActivityButton;
        _viewModel.ActorChanged += RefreshActorInfo;
        _viewModel.ActorNameChange += RefreshActorName;
        _viewModel.ActorExpChanged += RefreshActorExp;
        _viewModel.ActorLevelUp += ActorLevelUpCallback;
        _viewModel.ActorFaceChanged += ActorFaceChanged;
        _viewModel.RefreshMailRedPoint += RefreshMailRedPoint;
        _viewModel.PvpRankChange += RefreshPvpRank;
        _viewModel.EntrustChange += EntrustChange;
        _viewModel.GuildDashBoardChange += GuildDashBoardChange;
        APIGame.eventManager.Register(EventNotifyType.HERO_DETAIL_ACTOR_EXP_CHANGE, ActorExpChangeAnimation);
        APIGame.eventManager.Register(EventNotifyType.COMBAT_REPORT_VIEW_CLOSED, OnCombatReportViewClosed);
        APIGame.eventManager.Register(EventNotifyType.MAIL_WINDOW_CLOSED, CheckMailRedPoint);
        APIGame.viewModelManager.shopViewModel.ShopRewardChanged += UpdateShopReward;
        APIGame.viewModelManager.friendlyBattleViewModel.ChangeHandler += RefreshChatReddot;
        SuperFunction.Instance.AddEventListener(Game.Mono.gameObject, "EVENT_GUIDE_OVER", OnGuideOver);
        Game.AddEventListener("EVENT_FRIENDLY_BATTLE_MATCHES_CHANGED", OnFriendlyBattleMatchesChanged);
    }

    public override void RemoveListener()
    {
        base.RemoveListener();
        UIEventTrigger.Get(_heroesButton).onClick = null;
        UIEventTrigger.Get(_storeButton).onClick = null;
        UIEventTrigger.Get(_prizeButton).onClick = null;
        UIEventTrigger.Get(_mailButton).onClick = null;
        UIEventTrigger.Get(_helpButton).onClick = null;
        UIEventTrigger.Get(_heroInfo).onClick = null;
        UIEventTrigger.Get(_adventure).onClick = null;
        UIEventTrigger.Get(_trainingGrounds).onClick = null;
        UIEventTrigger.Get(_arena).onClick = null;
        UIEventTrigger.Get(_guildButton).onClick = null;
        UIEventTrigger.Get(_mainClanButton).onClick = null;
        UIEventTrigger.Get(_mineButton).onClick = null;
        UIEventTrigger.Get(_pvpRankButton).onClick = null;
        UIEventTrigger.Get(_pvpBattleButton).onClick = null;
        UIEventTrigger.Get(_advanceButton).onClick = null;
        UIEventTrigger.Get(_weeklyActivityButton).onClick = null;
        _viewModel.ActorChanged -= RefreshActorInfo;
        _viewModel.ActorNameChange -= RefreshActorName;
        _viewModel.ActorExpChanged -= RefreshActorExp;
        _viewModel.ActorLevelUp -= ActorLevelUpCallback;
        _viewModel.ActorFaceChanged -= ActorFaceChanged;
        _viewModel.RefreshMailRedPoint -= RefreshMailRedPoint;
        _viewModel.PvpRankChange -= RefreshPvpRank;
        _viewModel.EntrustChange -= EntrustChange;
        _viewModel.GuildDashBoardChange -= GuildDashBoardChange;
        APIGame.eventManager.UnRegister(EventNotifyType.HERO_DETAIL_ACTOR_EXP_CHANGE, ActorExpChangeAnimation);
        APIGame.eventManager.UnRegister(EventNotifyType.TASK_AD_REWARD_COMPLETED_CLICKED);
        APIGame.eventManager.UnRegister(EventNotifyType.COMBAT_REPORT_VIEW_CLOSED, OnCombatReportViewClosed);
        APIGame.eventManager.UnRegister(EventNotifyType.MAIL_WINDOW_CLOSED, CheckMailRedPoint);
        APIGame.viewModelManager.shopViewModel.ShopRewardChanged -= UpdateShopReward;
        APIGame.viewModelManager.friendlyBattleViewModel.ChangeHandler -= RefreshChatReddot;
        SuperFunction.Instance.RemoveEventListener(Game.Mono.gameObject, "EVENT_GUIDE_OVER", OnGuideOver);
        Game.RemoveEventListener("EVENT_FRIENDLY_BATTLE_MATCHES_CHANGED", OnFriendlyBattleMatchesChanged);
    }

    private void OnGuideOver(int index)
    {
        Log.Debug("OnGuideOver...");
    }

    public override void RefreshData(object data)
    {
        _name.text = _viewModel.GetActorName();
        _expSlider.maxValue = _viewModel.GetNextLevelExp();
        _expSlider.value = _viewModel.GetCurrentExp();
        if (GameData.actor.IsMaxLevel())
        {
            _expSlider.maxValue = 1f;
            _expSlider.value = 1f;
        }
        CheckMailRedPoint(null);
        _playerHead.UpdatePrefab(GameData.actor);
        shopRewardRedPoint.SetActive(false);
        _entruseRedPoint.SetActive(false);
        _guildRedPoint.SetActive(false);

        _expEffect.SetActive(false);
        EntrustChange();
        fruitOrigin.gameObject.SetActive(true);
        fruitFix.gameObject.SetActive(false);
        HelpShiftUtil.Login();
        UpdateGuildRedPointFromExpedition();
    }

    public void UpdateGuildRedPointFromExpedition()
    {
        if (GameData.actor.guild != null)
        {
            APIGame.viewModelManager.guildViewModel.GetGuildExpeditionDashboard(() =>
            {
                if (APIGame.viewModelManager.guildViewModel.IsExpeditionStatus())
                {
                    if (APIGame.viewModelManager.guildViewModel.actorGuildExpeditionDashboard.actorSeason.status == 2)
                    {
                        _guildRedPoint.SetActive(true);
                    }
                    else
                    {
                        _guildRedPoint.SetActive(false);
                    }
                }
                TickUtil.TickPerSecond(GuildExpeditionTick);
            });
        }
    }

    private void GuildExpeditionTick()
    {
        if (!APIGame.viewManager.GetView<MainCityView>().isActiveAndEnabled)
        {
            return;
        }
        _guildExpeditioTag.SetActive(!APIGame.viewModelManager.guildViewModel.IsExpeditionEnd());
    }

    public override void OnEnterComplete()
    {
        base.OnEnterComplete();
    }

    public override void OnEnter()
    {
        base.OnEnter();
        monthlyCardView.UpdateUI();
        _guildPointBegainPos = _guildPointImage.GetComponent<RectTransform>().anchoredPosition;

        APIGame.audioManager.PlayBGM("bgm_main");

        _isUpdateBackButtonVisible = true;
        System.Action UpdateBackButtonVisible = () =>
        {
            var showBackButton = false;
            var views = APIGame.viewManager.GetStackViews();
            foreach (var view in views)
            {
                if (view.viewParams.viewType == ViewType.MODAL_WINDOW_FULL) showBackButton = true;
            }
            if (!showBackButton
                && showBackButton != APIGame.viewManager.GetView<HeaderView>().BackButtonIsActive())
            {
                BackToMainCityView();
            }
            var headerView = APIGame.viewManager.GetView<HeaderView>();
            headerView.SetBackButtonActive(showBackButton);
            _isUpdateBackButtonVisible = false;
        };
        if (!_viewObserversAdded)
        {
            _viewObserversAdded = true;
            NotificationCenter.GetInstance().AddObserver(VIEW_ENTER,
                notice =>
                {
                    UpdateBackButtonVisible();
                });
            NotificationCenter.GetInstance().AddObserver(VIEW_EXIT,
                (notice) =>
                {
                    UpdateBackButtonVisible();
                });
        }

        chatContainer.SetActive(IsChatContainerShow());
        RefreshPvpRank();
        ResetRoleInformation();
        UpdateHeroRedPoint();
        APIGame.ddnaManager.SendGameFlow("GAMEFLOW_MAIN_CITY", "<NULL>", string.Empty, string.Empty);
        AnalyticsUtils.LogEvent("GAMEFLOW_MAIN_CITY");
        FBAnalytics.LogCommonEvent("GAMEFLOW_MAIN_CITY");
        _guildPointText.text = GameData.actor.guildPoints.ToString();

        UpdateWeeklyActivityIcon();

        TrialModeDispose();
    }

    private void TrialModeDispose()
    {
        _pvpRankButton.gameObject.SetActive(!APIGame.viewModelManager.ladderActivatedViewModel.IsTrailMode());
        _battleButtonText.text = APIGame.viewModelManager.ladderActivatedViewModel.IsTrailMode() ? APIGame.LOC_TEXT("BUTTON_054") : APIGame.LOC_TEXT("BUTTON_003");
    }

    private void BackToMainCityView()
    {
        _playerHead.gameObject.GetComponent<RectTransform>().anchoredPosition = playerHeadBeginPos;
        _expEffect.SetActive(false);
        _roleInfoAnimation.SetBool("up", false);
        _roleInfoAnimation.SetBool("down", false);
        ResetRoleInformation();
        UpdateHeroRedPoint();
        APIGame.viewModelManager.shopViewModel.SendActorShopDashboardRequest(false);
        GameFunction gameFunction = DataHelper.GetGameFunction("mine");
        if (gameFunction.CheckActive())
        {
            APIGame.viewModelManager.mineArenaViewModel.OpenMine(false);
            APIGame.viewModelManager.mineArenaViewModel.OpenMineHisTory(false);
        }
        _guildPointText.text = GameData.actor.guildPoints.ToString();
        UpdateWeeklyActivityIcon();
    }

    private void RefreshPvpRank()
    {
        alternateRankShow = false;
        LeadingBoardVO leadingBoard = APIGame.viewModelManager.rankListViewModel.GroupLeadingBoardVO;
        if (leadingBoard == null)
        {
            RefreshPvpRankDefending();
        }
        else if (leadingBoard != null && leadingBoard.status == 1)
        {
            RefreshPvpRankDefending();
        }
        else if (leadingBoard != null && leadingBoard.status == 0)
        {
            RefreshPvpRankAttacking();
        }
        else
        {
            _rankScrollRect.gameObject.SetActive(false);
            _pvpRankingText.gameObject.SetActive(true);
        }
        Utils.ClearInterval(alternateRankShowInterval);
        _rankScrollRect.verticalNormalizedPosition = 1;
        if (alternateRankShow)
        {
            alternateRankShowInterval = Utils.SetInterval(() =>
            {
                AlternateRankShow();
            }, 5f);
        }
    }

    private void AlternateRankShow()
    {
        Sequence sequence = DOTween.Sequence();
        sequence.Append(
            _rankScrollRect.DOVerticalNormalizedPos(_rankScrollIndex / 2f, 1f)
        );
        sequence.AppendCallback(() =>
        {
            _rankScrollIndex = _rankScrollIndex - 1f;
            if (_rankScrollIndex < 0f)
            {
                _rankScrollIndex = 1f;
                _rankScrollRect.verticalNormalizedPosition = 1;
            }
        });
    }

    private void RefreshPvpRankDefending()
    {
        if (GameData.initialBean.pvpDashboard != null && GameData.initialBean.pvpDashboard.ranking <= ConfigValue.GetRankingSize() &&
            GameData.initialBean.pvpDashboard.ranking > 0)
        {
            _rankScrollRect.gameObject.SetActive(true);
            _pvpRankText.gameObject.SetActive(true);
            _pvpRank.gameObject.SetActive(true);
            _pvpRankingText.gameObject.SetActive(false);
            _pvpRank.text = _pvpRank1.text = GameData.initialBean.pvpDashboard.ranking.ToString();
        }
        else
        {
            _pvpRankText.gameObject.SetActive(false);
            _pvpRank.gameObject.SetActive(false);
            _pvpRankingText.gameObject.SetActive(true);
            _rankScrollRect.gameObject.SetActive(false);
        }
    }

    private void RefreshPvpRankAttacking()
    {
        LeadingBoardVO leadingBoard = APIGame.viewModelManager.rankListViewModel.GroupLeadingBoardVO;
        _rankScrollRect.gameObject.SetActive(true);
        if (leadingBoard.topList.Count > 0)
        {
            _rankScrollRect.gameObject.SetActive(true);
            _pvpRankingText.gameObject.SetActive(false);
            if (GameData.initialBean.pvpDashboard != null && GameData.initialBean.pvpDashboard.ranking <= ConfigValue.GetRankingSize() && GameData.initialBean.pvpDashboard.ranking > 0)
            {
                _pvpRankText.gameObject.SetActive(true);
                _pvpRank.gameObject.SetActive(true);
                _groupRank.gameObject.SetActive(true);
                _groupRankText.gameObject.SetActive(true);
                _pvpRank.text = _pvpRank1.text = GameData.initialBean.pvpDashboard.ranking.ToString();
                _groupRank.text = leadingBoard.myRank.rank <= 0 ? "--" : leadingBoard.myRank.rank.ToString();
                alternateRankShow = true;
            }
            else
            {
                _pvpRankText.gameObject.SetActive(false);
                _pvpRank.gameObject.SetActive(false);
                _groupRank.gameObject.SetActive(true);
                _groupRankText.gameObject.SetActive(true);
                _groupRank.text = leadingBoard.myRank.rank <= 0 ? "--" : leadingBoard.myRank.rank.ToString();
            }
        }
        else
        {
            _rankScrollRect.gameObject.SetActive(true);
            _pvpRankingText.gameObject.SetActive(false);
            if (GameData.initialBean.pvpDashboard != null && GameData.initialBean.pvpDashboard.ranking <= ConfigValue.GetRankingSize() && GameData.initialBean.pvpDashboard.ranking > 0)
            {
                _pvpRankText.gameObject.SetActive(true);
                _pvpRank.gameObject.SetActive(true);

                _groupRank.gameObject.SetActive(false);
                _groupRankText.gameObject.SetActive(false);
                _pvpRank.text = _pvpRank1.text = GameData.initialBean.pvpDashboard.ranking.ToString();
            }
            else
            {
                _rankScrollRect.gameObject.SetActive(false);
                _pvpRankingText.gameObject.SetActive(true);
            }
        }
    }

    private long _mineExpireLeftTime;

    public void StopMineTimeTick()
    {
        TickUtil.StopPerSecondTick(RefreshMineLastTime);
    }

    public void StartMineTimeTick()
    {
        TickUtil.TickPerSecond(RefreshMineLastTime);
    }

    private void RefreshMineLastTime()
    {
        _mineExpireLeftTime -= 1000;
        if (_mineExpireLeftTime <= 0)
        {
            _mineExpireLeftTime = 0;
            TickUtil.StopPerSecondTick(RefreshMineLastTime);
        }
        if (_mineExpireLeftTime == 0)
        {
            _mineUpgradeTime.SetStyle(UITextStyleType.TextRedSmallRightAlignBottom);
            _mineUpgradeTime.text = APIGame.LOC_TEXT("MINE_ARENA_052");
        }
        else
        {
            _mineUpgradeTime.SetStyle(UITextStyleType.TextWhiteSmallRightAlignBottom);
            _mineUpgradeTime.text = TimeUtil.FormatHhmmss(_mineExpireLeftTime);
        }
    }

    private double expStarNum;

    private void EntrustChange()
    {
        GameFunction gameFunction;
        gameFunction = DataHelper.GetGameFunction("entrust");
        if (!gameFunction.CheckActive())
        {
            _entruseRedPoint.SetActive(false);
            return;
        }

        int workingNumber;
        if (GameData.actorEntrustTaskDashboard == null || GameData.actorEntrustTaskDashboard.tasks == null)
        {
            return;
        }
        workingNumber = 0;
        foreach (var item in GameData.actorEntrustTaskDashboard.tasks)
        {
            if (item.Value.status > GameConstant.ENTRUST_TASK_STATUS_AVAILABLE)
            {
                workingNumber++;
            }
        }
        foreach (var item in GameData.actorEntrustTaskDashboard.tasks)
        {
            if (item.Value.status == GameConstant.ENTRUST_TASK_STATUS_COMPLETED ||
               (item.Value.status == GameConstant.ENTRUST_TASK_STATUS_AVAILABLE &&
               workingNumber < GameData.actorEntrustTaskDashboard.workers))
            {
                _entruseRedPoint.SetActive(true);
                return;
            }
        }
        _entruseRedPoint.SetActive(false);
    }

    private void GuildDashBoardChange(ActorGuildDashboard actorGuildDashboard)
    {
        if ((APIGame.viewModelManager.guildViewModel.IsCanDonationRequest() && GameData.actor.guild != null) || APIGame.viewModelManager.guildViewModel.IsHaveApplication())
        {
            _guildRedPoint.SetActive(true);
        }
        else
        {
            _guildRedPoint.SetActive(false);
        }

        chatContainer.SetActive(IsChatContainerShow());
        RefreshChatReddot();
    }

    private void RefreshActorName()
    {
        _name.text = _viewModel.GetActorName();
    }

    private void RefreshActorInfo()
    {
        _playerHead.UpdatePrefab(GameData.actor);
    }

    private void RefreshActorExp()
    {
        int currentExp = _viewModel.GetCurrentExp();
        int nextLevelExp = _viewModel.GetNextLevelExp();

        _expSlider.maxValue = nextLevelExp;
        _expSlider.value = currentExp;
        if (GameData.actor.IsMaxLevel())
        {
            _expSlider.maxValue = 1f;
            _expSlider.value = 1f;
        }
    }

    private void ActorExpChangeAnimation(object data)
    {
        _roleInformation.transform.SetParent(APIGame.viewManager.CanvasFrontContainer, true);
        object[] arr = data as object[];
        int addExp = (int)arr[0];
        expStarNum = (double)arr[1];
        int currentExp = _viewModel.GetCurrentExp();
        int nextLevelExp = _viewModel.GetNextLevelExp();
        if (!SimulateClick.CanClick(APIGame.viewManager.CanvasFrontGraphicRaycaster, APIGame.viewManager.FrontUICamera, _heroInfo))
        {
            _roleInfoAnimation.SetBool("up", false);
            _roleInfoAnimation.SetBool("down", true);
        }

        UIEventTrigger.Get(_heroInfo).onClick = null;
        _heroInfo.enabled = false;

        Sequence sequence = DOTween.Sequence();
        float animationDuration = 0.5f;
        var animationData = _roleInfoAnimation.GetCurrentAnimatorStateInfo(0);
        animationDuration = animationData.length;
        _expSlider.maxValue = nextLevelExp;
        _expSlider.value = currentExp - addExp;
        ActorBeforLevelUp actorBeforLevelUp = APIGame.viewModelManager.heroesViewModel.actoBeforLevelUp;
        if (currentExp - addExp < 0 && nextLevelExp != 0)
        {
            _playerHead.levelText.text = actorBeforLevelUp.level.ToString();
            _expSlider.value = _expSlider.maxValue;
        }
        if (GameData.actor.IsMaxLevel())
        {
            _expSlider.maxValue = 1f;
            _expSlider.value = 1f;
        }
        sequence.InsertCallback(0.5f, () =>
        {
            DOTween.To(() => currentExp - addExp, (x) =>
            {
                _expSlider.value = x;
                if (GameData.actor.IsMaxLevel())
                {
                    _expSlider.maxValue = 1f;
                    _expSlider.value = 1f;
                }
            }, currentExp, 0.5f);
        });
    }

    private void ResetRoleInformation()
    {
        _roleInfoAnimation.SetBool("down", false);
        _roleInfoAnimation.SetBool("up", false);
        _expEffect.SetActive(false);
        UIEventTrigger.Get(_heroInfo).onClick = OpenPlayerInfo;
        _heroInfo.enabled = true;
        _roleInformation.transform.SetParent(oldParent, true);
        _roleInformation.GetComponent<RectTransform>().anchoredPosition = begainPos;
    }

    private void ExpArriveEffect(int _index)
    {
        _expEffect.SetActive(false);
        _expEffect.SetActive(true);
    }

    public void ExpEffectEnd()
    {
        if (_roleInfoAnimation.GetBool("down"))
        {
            _roleInfoAnimation.SetBool("down", false);
            _roleInfoAnimation.SetBool("up", true);
        }
        _expEffect.SetActive(false);
        var animationData = _roleInfoAnimation.GetCurrentAnimatorStateInfo(0);
        var animationDuration = animationData.length;
        Utils.SetTimeout(() =>
        {

            ResetRoleInformation();
        }, 0.5f, true);
    }

    private void ActorLevelUpCallback(List<string> newFunctions)
    {
        Sequence temp = DOTween.Sequence();
        temp.InsertCallback(2.2f, () =>
        {
            _playerHead.UpdatePrefab(GameData.actor);
            APIGame.moduleManager.DispaterEventToModule("LoginModule", "ActorLevelUp_show", newFunctions);
        });
    }

    private void ActorFaceChanged()
    {
        _playerHead.UpdatePrefab(GameData.actor);
    }

    private void UpdateHeroRedPoint()
    {
        if (GameData.actor.newMercenaries.Count > 0)
        {
            _heroRedPoint.SetActive(true);
        }
        else
        {
            _heroRedPoint.SetActive(false);
        }
    }

    private void OpenStore(GameObject go)
    {
        APIGame.ddnaManager.SendGameFlow("STORE_BUTTON_OPEN_STORE", "<NULL>", string.Empty, string.Empty);
        APIGame.ddnaManager.SendUserAction("shop", "enter", string.Empty, string.Empty, string.Empty);
        GameUtil.OpenShop(-1, true);
    }

    private void OpenAD(GameObject obj)
    {
        Toast.Show(APIGame.LOC_TEXT("MAIN_CITY_015"), 1f);
    }

    private void OpenActivity(GameObject obj)
    {
        Toast.Show(APIGame.LOC_TEXT("MAIN_CITY_015"), 1f);
    }

    private void OpenMail(GameObject obj)
    {
        HUDView.Show();
        GameService.MailBox(response =>
        {
            HUDView.Remove();
            if (GameUtil.CheckResponse(response))
            {
                var result = response.message as Result<List<ActorMail>>;
                var _mail = result.result;
                APIGame.moduleManager.DispaterEventToModule("MailModule", "MailModule_MailMain_show", _mail);
            }
        });
    }

    private void OpenHeroes(GameObject obj)
    {
        APIGame.moduleManager.DispaterEventToModule("HeroesModule", "HeroesModule_show", null);
    }

    private void OpenGuildBattles(GameObject obj)
    {
        Toast.Show(APIGame.LOC_TEXT("MAIN_CITY_015"), 1f);
    }

    public void OpenGuild(GameObject obj)
    {
        GameFunction gameFunction = DataHelper.GetGameFunction("guild");
        if (!gameFunction.CheckActive())
        {
            LockAndGotoPath(gameFunction);
            return;
        }
        APIGame.viewModelManager.guildViewModel.OpenGuild(true);
        APIGame.ddnaManager.SendUserAction("clan", "enter", GameData.actor.guild != null ? "0" : "1", string.Empty, string.Empty);
    }

    private void OpenGuildSearch()
    {
        HUDView.Show();
        GameService.GetRandomGuildList(response =>
        {
            HUDView.Remove();
            if (GameUtil.CheckResponse(response))
            {
                var result = response.message as Result<string>;
                var guilds = result.result;
                var search = JSON.Decode<GuildSearchResult>(guilds);
                APIGame.moduleManager.DispaterEventToModule("GuildModule", "GuildSearchModule_show", null);
            }
        });
    }

    private void OpenAchievement(GameObject obj)
    {
        Toast.Show(APIGame.LOC_TEXT("MAIN_CITY_015"), 1f);
    }

    private void OpenRanking(GameObject obj)
    {
        Toast.Show(APIGame.LOC_TEXT("MAIN_CITY_015"), 1f);
    }

    private void OpenAdeventure(GameObject obj)
    {
        APIGame.moduleManager.DispaterEventToModule("StoryModule", "StoryModule_show", null);
    }

    private void OpenTrainingGrounds(GameObject obj)
    {
        APIGame.moduleManager.DispaterEventToModule("TrainingGroundsModule", "TrainingGroundsModule_show", null);
    }

    private void OpenPrize(GameObject obj)
    {
        APIGame.moduleManager.DispaterEventToModule("CheckInModule", "CheckInModule_show ", null);
    }

    public void OpenArena(GameObject obj)
    {

        GameFunction gameFunction = DataHelper.GetGameFunction("arena");
        if (!gameFunction.CheckActive())
        {
            LockAndGotoPath(gameFunction);
            return;
        }
        PlayerPrefs.SetString(GameData.actor.id + "PVPUNLOCK_ANIMATION_SELECTED", "PVPUNLOCK_ANIMATION_SELECTED");
        LadderUtils.PRETEST = false;
        DataHelper.SetPretestMode(LadderUtils.PRETEST);
        CombatBridge.GetInstance().ChangeCombatMode(LadderUtils.PRETEST);
        HUDView.Show();
        GameService.PvpLadderDashboard(response =>
        {
            HUDView.Remove();
            if (GameUtil.CheckResponse(response, false))
            {
                var result = response.message as Result<ActorPvpLadderDashboard>;
                var _ladderDashboard = result.result;
                if (_ladderDashboard.status == 2)
                {
                    Toast.Show(APIGame.LOC_TEXT("LADDER_TEXT_23"), 2f);
                    return;
                }
                _ladderDashboard.Notify("ladder_dashboard_changed", _ladderDashboard);
                APIGame.moduleManager.DispaterEventToModule("LadderModule", "LadderModule_LadderActivated_show", null);
            }
            else if (response.error.errorCode == 9003)
            {
                Toast.Show(APIGame.LOC_TEXT("LADDER_TEXT_35"), 2f);
            }
        });
    }

    private void OnLadderPreTest(GameObject obj)
    {
        GameFunction gameFunction = DataHelper.GetGameFunction("arena");
        if (!gameFunction.CheckActive())
        {
            LockAndGotoPath(gameFunction);
            return;
        }
        PlayerPrefs.SetString(GameData.actor.id + "PVPUNLOCK_ANIMATION_SELECTED", "PVPUNLOCK_ANIMATION_SELECTED");
        HUDView.Show();
        GameService.PvpLadderDashboard(response =>
        {
            HUDView.Remove();
            if (GameUtil.CheckResponse(response, false))
            {
                var result = response.message as Result<ActorPvpLadderDashboard>;
                var _ladderDashboard = result.result;
                if(_ladderDashboard.status == -1)
                {
                    Toast.Show(APIGame.LOC_TEXT("LADDER_TEXT_35"), 2f);
                    return;
                }
                _ladderDashboard.Notify("ladder_dashboard_changed", _ladderDashboard);
                APIGame.moduleManager.DispaterEventToModule("LadderModule", "LadderModule_LadderActivatedPreTest_show", null);
            }
            else if (response.error.errorCode == 9003)
            {
                Toast.Show(APIGame.LOC_TEXT("LADDER_TEXT_35"), 2f);
            }
        });
    }

    public void OpenPlayerInfo(GameObject go)
    {
        APIGame.moduleManager.DispaterEventToModule("PlayerInfoModule", "PlayerInfoModule_show", null);
    }

    public void OpenEndlessWar(GameObject go)
    {
        GameFunction gameFunction = DataHelper.GetGameFunction("endless");
        if (!gameFunction.CheckActive())
        {
            LockAndGotoPath(gameFunction);
            return;
        }
        HUDView.Show();
        GameService.EndlessDashboard(response =>
        {
            HUDView.Remove();
            if (GameUtil.CheckResponse(response))
            {
                var result = response.message as Result<ActorEndlessDashboard>;
                ActorEndlessDashboard dashboard = result.result;
                GameData.actor.Notify("ACTOR_ENDLESS_DASHBOARD_CHANGED", result.result);
                if (dashboard != null && dashboard.status == 1)
                {
                    dashboard.Notify("ACTOR_ENDLESS_WAR_COMBAT_START", dashboard);
                    UnityEvent method = new UnityEvent();
                    method.AddListener(() =>
                    {
                        APIGame.moduleManager.DispaterEventToModule("CombatModule", "CombatModule_show", dashboard);
                        APIGame.viewManager.GetView<LoadingView>().IsCommunicationComplete = true;
                    });
                    APIGame.viewManager.Stash(null);
                    APIGame.viewManager.ShowView<LoadingView>(method);
                }
                else
                {
                    APIGame.moduleManager.DispaterEventToModule("EndlessWarModule", "EndlessWarMainModule_show", null);
                }
            }
        });
    }

    private void OpenTestTower(GameObject go)
    {
        GameUtil.OpenTrialTower();
    }

    public void OpenEntrust(GameObject go)
    {
        GameFunction gameFunction = DataHelper.GetGameFunction("entrust");
        if (!gameFunction.CheckActive())
        {
            LockAndGotoPath(gameFunction);
            return;
        }
        HUDView.Show();
        GameService.EntrustTaskDashboard(response =>
        {
            HUDView.Remove();
            if (GameUtil.CheckResponse(response))
            {
                var result = response.message as Result<ActorEntrustTaskDashboard>;
                var actorEntrustTaskDashboard = result.result;
                GameData.actorEntrustTaskDashboard = actorEntrustTaskDashboard;
                APIGame.moduleManager.DispaterEventToModule("StoryModule", "Expedition_show", actorEntrustTaskDashboard);
            }
        });
    }

    public void OpenMine(GameObject go)
    {
        GameFunction gameFunction = DataHelper.GetGameFunction("mine");
        if (!gameFunction.CheckActive())
        {
            LockAndGotoPath(gameFunction);
            return;
        }
        HUDView.Show();
        GameService.MineDashboard(response =>
        {
            HUDView.Remove();
            if (GameUtil.CheckResponse(response))
            {
                var result = response.message as Result<ActorSegPvpDashboard>;
                var _segPvpDashBoard = result.result;
                APIGame.moduleManager.DispaterEventToModule("ArenaModule", "MineArena_show", null);
                _segPvpDashBoard.Notify("seg_dashboard_changed", _segPvpDashBoard);
                APIGame.ddnaManager.SendUserAction("mine", "enter", _segPvpDashBoard.actorState.level.ToString(), string.Empty, string.Empty);
            }
        });
    }

    public void OpenPvpRank(GameObject obj)
    {
        APIGame.viewModelManager.rankListViewModel.OpenRankList();
        APIGame.ddnaManager.SendUserAction("profile", "rank", string.Empty, string.Empty, string.Empty);
    }

    public void OpenPvpBattle(GameObject obj)
    {
        GameFunction gameFunction = DataHelper.GetGameFunction("arena");
        if (!gameFunction.CheckActive())
        {
            LockAndGotoPath(gameFunction);
            return;
        }
        LadderUtils.PRETEST = false;
        DataHelper.SetPretestMode(LadderUtils.PRETEST);
        CombatBridge.GetInstance().ChangeCombatMode(LadderUtils.PRETEST);
        HUDView.Show();
        GameService.PvpLadderDashboard(response =>
        {
            HUDView.Remove();
            if (GameUtil.CheckResponse(response, false))
            {
                var result = response.message as Result<ActorPvpLadderDashboard>;
                var _ladderDashboard = result.result;
                if (_ladderDashboard.status == 2)
                {
                    Toast.Show(APIGame.LOC_TEXT("LADDER_TEXT_23"), 2f);
                    return;
                }
                _ladderDashboard.Notify("ladder_dashboard_changed", _ladderDashboard);
                StartPvpBattle();
            }
            else if (response.error.errorCode == 9003)
            {
                Toast.Show(APIGame.LOC_TEXT("LADDER_TEXT_35"), 2f);
            }
        });
    }

    private void StartPvpBattle()
    {
        APIGame.viewModelManager.ladderActivatedViewModel.GetFormationData();
        ActorPvpLadderDashboard dashboard = GameData.initialBean.pvpDashboard;
        if (dashboard != null && dashboard.combatGame != null)
        {
            dashboard.Notify("ladder_combat_continue", null);
            APIGame.ddnaManager.SendUserAction("ladder", "rejoindeduce", GameData.actor.id.ToString(), LadderUtils.AI.ToString(), dashboard.combatGame.game.id);
        }
        else if (dashboard != null)
        {
            LadderVo _ladderVo = LadderVo.Initialize(dashboard);
            if (_ladderVo.seasonAwardVo.awardVo != null || _ladderVo.dailyAwardVo.awardVo != null)
            {
                APIGame.moduleManager.DispaterEventToModule("LadderModule", "LadderModule_LadderActivated_show", null);
                Toast.Show(APIGame.LOC_TEXT("LADDER_TEXT_30"), 2f);
                return;
            }
            if (_ladderVo.status == 1)
            {
                APIGame.viewModelManager.ladderActivatedViewModel.MatchOrDeduce();
            }
            else if (_ladderVo.status == 0)
            {
                Toast.Show(APIGame.LOC_TEXT("LADDER_TEXT_22"), 2f);
            }
            else if (_ladderVo.status == 2)
            {
                Toast.Show(APIGame.LOC_TEXT("LADDER_TEXT_23"), 2f);
            }
            else if (_ladderVo.status == 4)
            {
                Toast.Show(APIGame.LOC_TEXT("LADDER_TEXT_22"), 2f);
            }
        }
    }

    private void UpdateWeeklyActivityIcon()
    {
        if (GameData.initialBean.pvpEventDashboard != null && GameData.initialBean.pvpEventDashboard.record != null
            && GameData.initialBean.pvpEventDashboard.record.events != null && GameData.initialBean.pvpEventDashboard.record.events.Count > 0)
        {
            List<ActorPvpEventVO> events = GameData.initialBean.pvpEventDashboard.record.events.Values.ToList<ActorPvpEventVO>();
            events = events.FindAll((a) => a.endTime > TimeUtil.ServerMilliseconds);
            events.Sort((x, y) =>
            {
                if (APIGame.viewModelManager.activityChallengeViewModel.IsPasswordMode(x.pvpEvent.@params) ||
                APIGame.viewModelManager.activityChallengeViewModel.IsPasswordMode(y.pvpEvent.@params))
                {
                    string xPassword = APIGame.viewModelManager.activityChallengeViewModel.GetActivityChallengePassword(x.pvpEvent.@params);
                    string yPassword = APIGame.viewModelManager.activityChallengeViewModel.GetActivityChallengePassword(y.pvpEvent.@params);
                    return xPassword.CompareTo(yPassword);
                }
                return x.endTime.CompareTo(y.endTime);
            });
            if (events.Count > 0)
            {
                ActorPvpEventVO activity = events[0];
                UIUtils.SetSprite(_weeklyActivityIcon, activity.pvpEvent.resource.tinyIcon);
            }
        }
        else
        {
            UIUtils.SetSprite(_weeklyActivityIcon, "event_image_tiny_normal");
        }
    }


    private void OpenWeeklyActivityButton(GameObject obj)
    {
        if (GameData.initialBean.pvpEventDashboard != null && GameData.initialBean.pvpEventDashboard.record != null
            && GameData.initialBean.pvpEventDashboard.record.events != null && GameData.initialBean.pvpEventDashboard.record.events.Count > 0)
        {
            APIGame.viewModelManager.activityChallengeViewModel.OpenActivityChallenge(true);
        }
    }

    private void OpenAdvanceMenu(GameObject obj)
    {
        APIGame.moduleManager.DispaterEventToModule("LoginModule", "AdvanceMenuView_show", null);
    }

    private void LockAndGotoPath(GameFunction _gf)
    {
        APIGame.viewManager.ShowView<SiteTipView>(new Tuple<GameFunction, bool>(_gf, true));
    }

    private void ClickHelp(GameObject go)
    {
        UIUtils.ShowHelpShift();
    }

    private void CheckRedPoint(string _count)
    {
        helpRedPoint.SetActive(_count != "0");
    }

    public override void Hide()
    {
        base.Hide();
        adCountDown = false;
        if (isWaitingForAd)
        {
            isWaitingForAd = false;
            StopCoroutine("WaitForAd");
        }
    }

    private SiteDetailVO _siteDetailVo;

    private void HandleEventChange(object data)
    {
    }

    private void OnClickBattle(GameObject obj)
    {
        ActorSite actorSite = GameData.actor.GetActorSite(_siteDetailVo.siteId);
        APIGame.moduleManager.DispaterEventToModule("FormationModule", "FormationModule_show",
            FormationVO.InitializeDefenseFormation(actorSite.siteId, actorSite.site.GetDefenseTeamMembers()));
        APIGame.eventManager.Register(EventNotifyType.COMBAT_FORM_FINISH, OnCombatFormFinish);
        PlayerPrefs.SetString(GameData.actor.id + "ADVENTURE_BUTTON_SELECT", "ADVENTURE_BUTTON_SELECT");
    }

    private void OnCombatFormFinish(object data)
    {
        APIGame.viewManager.PopView(true);
        GameUtil.StartCombat(_siteDetailVo.siteId, CombatForm.TransformFromFormationVO((data as FormationVO).attackForm));
        APIGame.eventManager.UnRegister(EventNotifyType.COMBAT_FORM_FINISH, OnCombatFormFinish);
    }

    private void OnCombatReportViewClosed(object obj)
    {
        if (GameUtil.CheckExtensionPackagesDownload())
        {
            GameUtil.CheckExtensionPackagesDownloadReal();
        }
    }

    private void UpdateShopReward()
    {
        if (APIGame.viewModelManager.shopViewModel.HasNewCompareChest()
          || APIGame.viewModelManager.shopViewModel.HasNewPromotion()
          || APIGame.viewModelManager.shopViewModel.HasNewCrystalPromotion())
        {
            shopRewardRedPoint.SetActive(true);
        }
        else
        {
            shopRewardRedPoint.SetActive(false);
        }
    }

    public void RefreshMonthlyCard()
    {
        monthlyCardView.UpdateUI();
    }

    private void CheckMailRedPoint(object obj)
    {
        _viewModel.CheckMailRedPoint(RefreshMailRedPoint);
    }

    private void RefreshMailRedPoint(List<ActorMail> actorMails)
    {
        bool hasUnReadMail = false;
        foreach (var mail in actorMails)
        {
            if (mail.status == 0)
            {
                hasUnReadMail = true;
                break;
            }
        }
        _mailRedPonit.gameObject.SetActive(hasUnReadMail);
        var _image = _mailButton.GetComponent<Image>();
        if (hasUnReadMail)
        {
            UIUtils.SetSprite(_image, "main_city_mail");
        }
        else
        {
            UIUtils.SetSprite(_image, "main_city_mail_02");
        }
    }

    private void UpdateActivityWeekly()
    {
        if (GameData.initialBean.pvpEventDashboard != null && GameData.initialBean.pvpEventDashboard.record != null
            && GameData.initialBean.pvpEventDashboard.record.events != null && GameData.initialBean.pvpEventDashboard.record.events.Count > 0
            && GameData.initialBean.pvpEventDashboard.record.CheckAlive())
        {
            _weeklyActivityButton.gameObject.SetActive(true);
            bool hasChest = false;
            foreach (var item in GameData.initialBean.pvpEventDashboard.record.events)
            {
                if (item.Value.chest != null)
                {
                    hasChest = true;
                    break;
                }
            }
            _weeklyActivityRed.SetActive(hasChest);
        }
        else
        {
            _weeklyActivityButton.gameObject.SetActive(false);
            TickUtil.StopPerSecondTick(UpdateActivityWeekly);
        }
    }

    private void CheckPvpEvent()
    {
        TickUtil.StopPerSecondTick(UpdateActivityWeekly);
        TickUtil.TickPerSecond(UpdateActivityWeekly);
    }

    public override void Show()
    {
        base.Show();
        CheckPvpEvent();
        _roleInformation.GetComponent<RectTransform>().anchoredPosition = new Vector2(0.8f, 0f);
        var rightImages = uiComponents.objs[4].GetComponentsInChildren<MaskableGraphic>();
        var gameFunction = DataHelper.GetGameFunction("arena");
        GetAdState();
        TrialModeDispose();
        if (gameFunction.CheckActive())
        {
            _arenaText.gameObject.SetActive(true);
            _arenaLock.gameObject.SetActive(false);
            UIUtils.UnGreyImage(_arenaText.GetComponent<MaskableGraphic>());
            for (int i = 0; i < rightImages.Length; i++)
            {
                UIUtils.UnGreyImage(rightImages[i]);
            }
            UIUtils.SetSprite(_arenaImage, "main_city_pvp_2");
            _pvpEffectDown.gameObject.SetActive(true);
            _pvpEffectUp.gameObject.SetActive(true);
            UIUtils.SetSprite(_adventureImage, "main_city_adventure_2");
            _adventureEffect_1.gameObject.SetActive(true);
            _adventureEffect_2.gameObject.SetActive(true);
            _adventureEffect_image.gameObject.SetActive(true);
        }
        else
        {
            _pvpRankButton.gameObject.SetActive(false);
            for (int i = 0; i < rightImages.Length; i++)
            {
                UIUtils.DarkImage(rightImages[i]);
            }
            UIUtils.SetSprite(_arenaImage, "main_city_pvp_2");
            _pvpEffectDown.gameObject.SetActive(false);
            _pvpEffectUp.gameObject.SetActive(false);
            UIUtils.SetSprite(_adventureImage, "main_city_adventure_2");
            _adventureEffect_1.gameObject.SetActive(true);
            _adventureEffect_2.gameObject.SetActive(true);
            _adventureEffect_image.gameObject.SetActive(true);
            _arenaLock.gameObject.SetActive(true);
            _arenaLockText.text = gameFunction.closeMessage;
            foreach (var item in _arenaLock.GetComponentsInChildren<MaskableGraphic>())
            {
                UIUtils.UnGreyImage(item);
            }
        }

        var store = _storeButton.GetComponentsInChildren<MaskableGraphic>();
        gameFunction = DataHelper.GetGameFunction("shop");
        if (gameFunction.CheckActive())
        {
            for (int i = 0; i < store.Length; i++)
            {
                UIUtils.UnGreyImage(store[i]);
            }
        }
        else
        {
            for (int i = 0; i < store.Length; i++)
            {
                UIUtils.DarkImage(store[i]);
            }
        }
        var guild = _guildButton.GetComponentsInChildren<MaskableGraphic>();
        gameFunction = DataHelper.GetGameFunction("guild");
        if (gameFunction.CheckActive())
        {
            for (int i = 0; i < guild.Length; i++)
            {
                UIUtils.UnGreyImage(guild[i]);
            }
        }
        else
        {
            for (int i = 0; i < guild.Length; i++)
            {
                UIUtils.DarkImage(guild[i]);
            }
        }

        MaskableGraphic[] minemain = _mineUIComponents.gameObject.GetComponentsInChildren<MaskableGraphic>();
        gameFunction = DataHelper.GetGameFunction("mine");
        if (gameFunction.CheckActive())
        {
            _mineLock.gameObject.SetActive(false);
            _minemainText.gameObject.SetActive(true);
            UIUtils.UnGreyImage(_minemainText.GetComponent<MaskableGraphic>());
            for (int i = 0; i < minemain.Length; i++)
            {
                UIUtils.UnGreyImage(minemain[i]);
            }
        }
        else
        {
            _mineTime.gameObject.SetActive(false);
            for (int i = 0; i < minemain.Length; i++)
            {
                UIUtils.DarkImage(minemain[i]);
            }
            _mineLock.gameObject.SetActive(true);
            _mineLockText.text = gameFunction.closeMessage;
            foreach (var item in _mineLock.GetComponentsInChildren<MaskableGraphic>())
            {
                UIUtils.UnGreyImage(item);
            }
        }

        var clan = _clanUiComponents.gameObject.GetComponentsInChildren<MaskableGraphic>();
        gameFunction = DataHelper.GetGameFunction("guild");
        if (gameFunction.CheckActive())
        {
            _mainClanLock.gameObject.SetActive(false);
            _mainClanText.gameObject.SetActive(true);
            UIUtils.UnGreyImage(_mainClanText.GetComponent<MaskableGraphic>());
            for (int i = 0; i < clan.Length; i++)
            {
                UIUtils.UnGreyImage(clan[i]);
            }
        }
        else
        {
            for (int i = 0; i < clan.Length; i++)
            {
                UIUtils.DarkImage(clan[i]);
            }
            _mainClanLock.gameObject.SetActive(true);
            _mainClanLockText.text = gameFunction.closeMessage;
            foreach (var item in _mainClanLock.GetComponentsInChildren<MaskableGraphic>())
            {
                UIUtils.UnGreyImage(item);
            }
        }

        var entrust = _entrustButton.GetComponentsInChildren<MaskableGraphic>();
        gameFunction = DataHelper.GetGameFunction("entrust");
        if (gameFunction.CheckActive())
        {
            for (int i = 0; i < entrust.Length; i++)
            {
                UIUtils.UnGreyImage(entrust[i]);
            }
        }
        else
        {
            for (int i = 0; i < entrust.Length; i++)
            {
                UIUtils.DarkImage(entrust[i]);
            }
        }
        var trail = _testTowerButton.GetComponentsInChildren<MaskableGraphic>();
        gameFunction = DataHelper.GetGameFunction("trial");
        if (gameFunction.CheckActive())
        {
            _testTowerLock.gameObject.SetActive(false);
            _testTowerText.gameObject.SetActive(true);
            UIUtils.UnGreyImage(_testTowerText.GetComponent<MaskableGraphic>());
            for (int i = 0; i < trail.Length; i++)
            {
                UIUtils.UnGreyImage(trail[i]);
            }
        }
        else
        {
            for (int i = 0; i < trail.Length; i++)
            {
                UIUtils.DarkImage(trail[i]);
            }
            _testTowerLock.gameObject.SetActive(true);
            _testTowerText.gameObject.SetActive(false);
            _testTowerLockText.text = gameFunction.closeMessage;
            foreach (var item in _testTowerLock.GetComponentsInChildren<MaskableGraphic>())
            {
                UIUtils.UnGreyImage(item);
            }
        }
        RefreshAdvanceRedPoint(1);
        RefreshMine(1);
    }

    private void RefreshAdvanceRedPoint(int _index)
    {
        if (APIGame.viewModelManager.endlessWarModel.ChallengeEnable() || APIGame.viewModelManager.endlessWarModel.ClaimAward() || APIGame.viewModelManager.trialViewModel.ChallengageTimeLeft() > 0)
        {
            _advanceRedPoint.SetActive(true);
        }
        else
        {
            _advanceRedPoint.SetActive(false);
        }
    }

    private void RefreshMine(int _index)
    {
        _mineTime.gameObject.SetActive(false);
        GameFunction _gameFunction = DataHelper.GetGameFunction("mine");
        if (!_gameFunction.CheckActive())
        {
            mineRedPoint.SetActive(false);
            return;
        }
        UpdateMineDashBoard();
        mineRedPoint.SetActive(APIGame.viewModelManager.mineArenaViewModel.CheckDefenseFailed() || APIGame.viewModelManager.mineArenaViewModel.HasChest());
    }

    private void MainCityToTop(int _index, bool top)
    {
        _onlyMainPartical.SetActive(top);
    }

    private void UpdateMineDashBoard()
    {
        ActorSegPvpDashboard _dashBoard = APIGame.viewModelManager.mineArenaViewModel.MineDashboard();
        if (_dashBoard == null)
        {
            return;
        }
        _mineTime.gameObject.SetActive(true);
        if (_dashBoard.chest != null)
        {
            _mineUpgradeTime.SetStyle(UITextStyleType.TextRedSmallRightAlignBottom);
            _mineUpgradeTime.text = APIGame.LOC_TEXT("MINE_ARENA_052");
            switch (_dashBoard.actorState.exitGroupCode)
            {
                case 0:
                case 1:
                case 2:
                case 3:
                    _mineUpgrade.SetStyle(UITextStyleType.TextWhiteSmallRightAlignBottom);
                    _mineUpgrade.text = APIGame.LOC_TEXT("MINE_ARENA_051");
                    break;
                case 4:
                    _mineUpgrade.SetStyle(UITextStyleType.TextRedSmallRightAlignBottom);
                    _mineUpgrade.text = APIGame.LOC_TEXT("MINE_ARENA_049");
                    break;
                case 5:
                    _mineUpgrade.SetStyle(UITextStyleType.TextYellowSmallRightAlignBottom);
                    _mineUpgrade.text = APIGame.LOC_TEXT("MINE_ARENA_050");
                    break;
            }
        }
        else
        {
            long courseTimeLeft = _dashBoard.actorState.expireLeftTime;
            long upgradeCourseTime = _dashBoard.actorState.resourceSpeed != 0 ? (long)((_dashBoard.upgradeLimit - _dashBoard.actorState.resource) / (_dashBoard.actorState.resourceSpeed / 60f) * 1000) : long.MaxValue;
            long downgradeCourseTime = _dashBoard.actorState.resourceSpeed != 0 ? (long)((_dashBoard.downgradeLimit - _dashBoard.actorState.resource) / (_dashBoard.actorState.resourceSpeed / 60f) * 1000) : long.MaxValue;
            if (upgradeCourseTime <= courseTimeLeft)
            {
                _mineUpgrade.SetStyle(UITextStyleType.TextRedSmallRightAlignBottom);
                _mineUpgrade.text = APIGame.LOC_TEXT("MINE_ARENA_049");
            }
            else if (downgradeCourseTime <= courseTimeLeft)
            {
                _mineUpgrade.SetStyle(UITextStyleType.TextWhiteSmallRightAlignBottom);
                _mineUpgrade.text = APIGame.LOC_TEXT("MINE_ARENA_051");
            }
            else if (downgradeCourseTime > courseTimeLeft)
            {
                _mineUpgrade.SetStyle(UITextStyleType.TextYellowSmallRightAlignBottom);
                _mineUpgrade.text = APIGame.LOC_TEXT("MINE_ARENA_050");
            }
            _mineExpireLeftTime = _dashBoard.actorState.expireLeftTime;
            _mineUpgradeTime.text = TimeUtil.FormatHhmmss(_mineExpireLeftTime);
            StopMineTimeTick();
            StartMineTimeTick();
        }
    }

    private void RefreshStorePromotion(int _index)
    {
        UIComponents go0 = uiComponents.objs[0].GetComponent<UIComponents>();
        var hasPromotion = APIGame.viewModelManager.shopViewModel.HasPromotion() || APIGame.viewModelManager.shopViewModel.HasCrystalePromotion();

        UIUtils.SetSprite(go0.images[1], hasPromotion ? "main_city_store_promotion" : "main_city_store");
        if (!hasPromotion)
        {
            TickUtil.StopPerSecondTick(StorePromotionCountDown);
            _store.text = APIGame.LOC_TEXT("MAIN_CITY_001");
            _promotionEffect.SetActive(false);
            _promotionEffect1.SetActive(false);
        }
        else
        {
            StartStorePromotionTimeTick();
            _promotionEffect.SetActive(true);
            _promotionEffect1.SetActive(true);
        }
    }

    private long _storePromotionCountDown;

    private void StartStorePromotionTimeTick()
    {
        _storePromotionCountDown = APIGame.viewModelManager.shopViewModel.NearestPromotionTime();
        TickUtil.StopPerSecondTick(StorePromotionCountDown);
        TickUtil.TickPerSecond(StorePromotionCountDown);
    }

    private void StorePromotionCountDown()
    {
        long _time = _storePromotionCountDown - TimeUtil.ServerMilliseconds;
        if (_time <= 0)
        {
            _time = 0;
            TickUtil.StopPerSecondTick(StorePromotionCountDown);
            APIGame.viewModelManager.shopViewModel.SendActorShopDashboardRequest(false);
        }
        _store.text = TimeUtil.FormatCountdown(_time);
    }

    private bool adCountDown;

    private DateTime refreshTime;

    void Update()
    {
        if (adCountDown)
        {
            RefreshAdCountdown();
        }
    }

    private void GetAdState()
    {
        if (GameData.actor.tasks.TryGetValue(GameConstant.TASK_TYPE_DAILY, out IntJsonMap<ActorTask> temp))
        {
            var enumerable = ((IEnumerator<KeyValuePair<int, ActorTask>>)temp.GetEnumerator());

            if (temp.TryGetValue(3099, out ActorTask task)
                && task.status == GameConstant.TASK_STATUS_COMPLETED)
            {
                Debug.Log("ad get task completed");
                adButton.gameObject.SetActive(true);
                adText.text = "<size=16>+$<1></size><img src=tiny_icon_gold scale=0.6 />".fmt
                    (task.task.awards.awards.Values.First().amount);
                UIEventTrigger.VoidDelegate del = (_go) =>
                {
                    ShowAdRewardPanel(task);
                };
                UIEventTrigger.Get(adButton).onClick = del;
                return;
            }
            while (APIGame.adManager != null && enumerable.MoveNext())
            {
                var kv = enumerable.Current;
                var kvKey = kv.Key;
                var kvVal = kv.Value;
                if (kvKey >= 3001
                    && kvKey <= 3020
                    && GameData.actor.topupPoints < 100)
                {
                    task = kvVal;
                    if (task.status == GameConstant.TASK_STATUS_COMPLETED)
                    {
                        Debug.Log("ad get task completed");
                        adButton.gameObject.SetActive(true);
                        adText.text = "<size=16>+$<1></size><img src=tiny_icon_gold scale=0.6 />".fmt
                            (task.task.awards.awards.Values.First().amount);
                        UIEventTrigger.VoidDelegate del = (_go) =>
                        {
                            ShowAdRewardPanel(task);
                        };
                        UIEventTrigger.Get(adButton).onClick = del;
                        return;
                    }
                    else if (task.status == GameConstant.TASK_STATUS_ACCEPT)
                    {
                        Debug.Log("ad get task accepted:" + APIGame.adManager.IsReady());
                        if (APIGame.adManager.IsReady())
                        {
                            adButton.gameObject.SetActive(true);
                            adText.text = "<size=16>+$<1></size><img src=tiny_icon_gold scale=0.6 />".fmt
                                (task.task.awards.awards.Values.First().amount);

                            UIEventTrigger.VoidDelegate dele = (_go) =>
                            {
                                if (CheckAdAlert(task))
                                {
                                    ClickAdButtonWatchAd(task);
                                }
                            };
                            UIEventTrigger.Get(adButton).onClick = dele;
                        }
                        else
                        {
                            if (!isWaitingForAd)
                            {
                                isWaitingForAd = true;
                                StartCoroutine(WaitForAd(task));
                            }
                            adButton.gameObject.SetActive(false);
                        }
                        return;
                    }
                }
            }
        }
        adButton.gameObject.SetActive(false);
        adCountDown = true;
        if (TimeUtil.ServerDate.Hour < 5)
        {
            refreshTime = new DateTime(TimeUtil.ServerDate.Year, TimeUtil.ServerDate.Month,
                TimeUtil.ServerDate.Day, 5, 0, 0);
        }
        else
        {
            var nextDay = TimeUtil.ServerDate.AddDays(1);
            refreshTime = new DateTime(nextDay.Year, nextDay.Month, nextDay.Day, 5, 0, 0);
        }
        RefreshAdCountdown();
    }

    private void RefreshAdCountdown()
    {
        if (TimeUtil.ServerDate > refreshTime)
        {
            adCountDown = false;
            GameService.ActorTasks(response =>
            {
                GetAdState();
            });
        }
    }

    private bool isWaitingForAd;

    IEnumerator WaitForAd(ActorTask _task)
    {
        yield return new WaitUntil(APIGame.adManager.IsReady);
        isWaitingForAd = false;
        adButton.gameObject.SetActive(true);
        adText.text = "<size=16>+$<1></size><img src=tiny_icon_gold scale=0.6 />".fmt
            (_task.task.awards.awards.Values.First().amount);

        UIEventTrigger.VoidDelegate dele = (_go) =>
        {
            if (CheckAdAlert(_task))
            {
                ClickAdButtonWatchAd(_task);
            }
        };
        UIEventTrigger.Get(adButton).onClick = dele;
    }

    private void ClickAdButtonWatchAd(ActorTask _task)
    {
        Action<bool> _call = (bool _result) => { WatchAdCallBack(_result, _task); };
        SuperGraphicRaycast.SetIsOpen(false, "watchAd");
        SuperRaycast.SetIsOpen(false, "watchAd");
        APIGame.adManager.SetRewardCallBack(_call);
        APIGame.adManager.Show();
    }

    private bool CheckAdAlert(ActorTask _task)
    {
        if (GameData.actor.CheckAdvancedMembership())
        {
            return true;
        }
        if (PlayerPrefs.HasKey("AD_ALERT"))
        {
            string time = PlayerPrefs.GetString("AD_ALERT");
            DateTime lastShowAlertTime = DateTime.Parse(time);
            DateTime checkTime = DateTime.Now;
            DateTime ShowAlertTime = new DateTime(checkTime.Year, DateTime.Now.Month, DateTime.Now.Day);
            if (ShowAlertTime > lastShowAlertTime)
            {
                PlayerPrefs.SetString("AD_ALERT", ShowAlertTime.ToString());
                PlayerPrefs.Save();
                ShowAdAlert(_task);
                return false;
            }
            return true;
        }
        else
        {
            DateTime checkTime = DateTime.Now;
            DateTime ShowAlertTime = new DateTime(checkTime.Year, DateTime.Now.Month, DateTime.Now.Day);
            PlayerPrefs.SetString("AD_ALERT", ShowAlertTime.ToString());
            PlayerPrefs.Save();
            ShowAdAlert(_task);
            return false;
        }
    }

    private void ShowAdAlert(ActorTask _task)
    {
        var tip = TipContent.CreateTodoTip(APIGame.LOC_TEXT("AD_001"), APIGame.LOC_TEXT("SHOP_MONTH_CARD_05"), APIGame.LOC_TEXT("AD_002"));
        Action<AlertDialog> click = (_alert) =>
        {
            if (_alert == AlertDialog.YES)
            {
                ClickAdButtonWatchAd(_task);
            }
            else
            {
                GameUtil.GoToPath("openMembership;2");
            }
        };
        SmallWindowView.Show(tip, click);
    }

    private void WatchAdCallBack(bool _result, ActorTask _task)
    {
        Debug.Log("WatchAdCallBack:" + _result);
        SuperGraphicRaycast.SetIsOpen(true, "watchAd");
        SuperRaycast.SetIsOpen(true, "watchAd");
        if (_result)
        {
            HUDView.Show();
            var _SRH = new ServiceResponseHandler(_response =>
            {
                HUDView.Remove();
                if (GameUtil.CheckResponse(_response))
                {
                    ShowAdRewardPanel(_task);
                }
            });
            GameService.ClientWatchAd(_SRH);
        }
    }

    private void ShowAdRewardPanel(ActorTask actorTask)
    {
        TaskRewardView.TaskRewardViewVO _param = new TaskRewardView.TaskRewardViewVO();
        _param.title = actorTask.task.task.name;
        _param.rewardList = new List<Acquisition>();
        foreach (var item in actorTask.task.awards.awards)
        {
            _param.rewardList.Add(item.Value);
        }
        if (Int32.Parse(actorTask.task.task.credit) != 0)
        {
            var credit = new Acquisition();
            credit.amount = Int32.Parse(actorTask.task.task.credit);
            _param.rewardList.Add(credit);
        }
        Action _callBack = () => { ClickGetAdReward(actorTask); };
        _param.callBack = _callBack;
        APIGame.moduleManager.DispaterEventToModule("TaskModule", "TaskModule_TaskReward_show", _param);
    }

    private void ClickGetAdReward(ActorTask actorTask)
    {
        APIGame.viewModelManager.taskViewModel.PickTaskAward(actorTask, this.transform.position, GetAdReward, null);
    }

    private void GetAdReward()
    {
        GetAdState();
    }

    public void RefreshChatReddot()
    {
        var show = APIGame.viewModelManager.friendlyBattleViewModel.CheckReddotVisible();
        _chatReddot.gameObject.SetActive(show);

        var chat = APIGame.viewManager.GetView<ChatView>();
        if (chat)
        {
            chat.RefreshReddot();
        }
    }

    private void OnFriendlyBattleMatchesChanged()
    {
        RefreshChatReddot();
    }
}
