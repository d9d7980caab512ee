/*
 * Builds and maintains a full-screen shop window. It fills one vertical scroll content with
 * sections (promotion packs, daily deals, chests, crystals, support cards, monthly card, welfare
 * cells, compare chests and a recommended hero) from the shop view model, and keeps a tab bar in
 * step with the scroll position. Init fetches widgets from the uiComponents arrays by fixed index.
 * RefreshData stores the entry tab and calls Refresh to rebuild the sections, and the view model's
 * ChangeHandler calls Refresh again while listeners are attached. Tab i corresponds to content
 * child i+1, because child 0 is not a section. Per-second ticks drive the card refresh, crystal
 * promotion and compare chest countdowns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using superFunction;
using superTween;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Init also sets the view type to a full-screen modal window, so the view manager treats it as a
/// modal page.
/// </summary>
public class ShopTotalView : FullScreenWindowView
{
    public const string UI_RES_NAME = "ShopTotalPanel";

    public const string GET_GIFT_EVENT_NAME = "getGiftEvent";

    /// <summary>
    /// PROMOTION_TO_GREY and CRYSTAL_TO_GREY are dispatched with an index, an id and a grey flag.
    /// InitCompnent routes them to PromotionToGrey and CaystalToGrey, which look the id up in the
    /// promotion maps or the crystal map.
    /// </summary>
    public const string PROMOTION_TO_GREY = "PROMOTION_TO_GREY";

    public const string CRYSTAL_TO_GREY = "CRYSTAL_TO_GREY";

    /// <summary>
    /// The three click events only re-evaluate red points. Their int argument is passed through to
    /// handlers that do not read it.
    /// </summary>
    public const string PROMOTION_BUTTON_CLICK = "PROMOTION_BUTTON_CLICK";

    public const string COMPARECHEST_BUTTON_CLICK = "COMPARECHEST_BUTTON_CLICK";

    public const string DIAMOND_BUTTON_CLICK = "DIAMOND_BUTTON_CLICK";

    /// <summary>
    /// Taken from the view model manager in Init. Every section reads its data from it, and
    /// AddListener subscribes to its change events.
    /// </summary>
    private ShopViewModel _viewModel;

    private GameObject _crystalePromotionTimeBox;

    private GameObject _dailyDealItem;

    private GameObject _dailyDealsBanner1;

    private GameObject _dailyDealsBanner2;

    private GameObject _cardPromotionBanner;

    private GameObject _btnList;

    private GameObject _giftItem;

    private GameObject _supportBanner;

    private GameObject _supportItem;

    private GameObject _chestItem;

    private GameObject _chestBanner;

    private GameObject _crystalItem;

    private GameObject _crystalBanner1;

    private GameObject _crystalBanner2;

    private GameObject _crystalBanner3;

    private GameObject _chestPromotionBanner;

    private GameObject _chestPromotionRepeatableBanner;

    private GameObject _chestSecondBanner;

    private GameObject _compareChestBanner;

    private Button _claimBtn;

    private Button _cardInfoButton;

    private Button _monthCardsInfoButton;

    private UIButton _countdownBg;

    private UIText _countdownLabel;

    private UIText _availableTimeText;

    private UIText _countdownTipLabel;

    private long _availableTime;

    /// <summary>
    /// Set when a mercenary card detail is opened, so that OnBuyShopMercenaryCardChanged can push a
    /// new buy amount to that same card.
    /// </summary>
    private ShopMercenaryCard _selectedShopMercenaryCard;

    private ScrollRect _scrollRect;

    /// <summary>
    /// An absolute server time in milliseconds. The countdown subtracts TimeUtil.ServerMilliseconds
    /// from it on each tick.
    /// </summary>
    private long _crystalePromotionCountdown;

    private ShopRewardCardVO _rewardCardVo;

    private TabBtnBar _tabBtnBar;

    private GameObject _packCell;

    private GameObject _cardCell;

    private GameObject _chestCell;

    private GameObject _crystalCell;

    private GameObject _supportCell;

    private GameObject _rewardCell;

    private GameObject monthlyCardCell;

    private GameObject _welfareDecorationCell;

    private GameObject _compareChestCell;

    private RectTransform _content;

    private RectTransform _viewport;

    private List<GameObject> btns;

    private List<GameObject> _banners;

    private float _distance;

    private float _top;

    private bool _selected;

    /// <summary>
    /// The content's local y at the previous ChangeSelectedBtn call. When two calls see the same y,
    /// the follow tick stops.
    /// </summary>
    private float _contentY;

    private GameObject prizeRedPoint;

    private Button buyMonthlyCardBt;

    private GameObject _activeRedPoint;

    private GameObject _diamondRedPoint;

    private GameObject _compareRedPoint;

    private GameObject _recommendItem;

    private GameObject _recommendItemBunner;

    private UIText _refreshCardTime;

    private GameObject _welfareRedPoint;

    private GameObject _luckyBagBanner;

    private GameObject _magicBoxBanner;

    private GameObject _oneOfTwoChestBanner;

    private GameObject _reelectChestBunner;

    private GameObject _luckyChestBunner;

    private UIText _compareTitle;

    private UIText _compareSubTitle;

    private UIText _compareCountDown;

    /// <summary>
    /// The tab index given to RefreshData. A negative value selects the first tab and scrolls to
    /// the top. SelectBanner resets it to 0 after each use.
    /// </summary>
    private int _enterIndex;

    /// <summary>
    /// Starts at -1, so the first SelectBanner call always takes the forward branch. SelectBanner
    /// stores a content child index here, while ChangeSelectedBtn stores a tab index.
    /// </summary>
    private int _selectedIndex = -1;

    /// <summary>
    /// Maps iapId to the crystal card object built by the latest UpdateCrystalList, so
    /// CaystalToGrey can find a card by id. If two crystals share an iapId, the later card replaces
    /// the earlier one.
    /// </summary>
    private Dictionary<int, GameObject> _crystaleGameObjects = new Dictionary<int, GameObject>();

    /// <summary>
    /// Compare promotions from the view model. Element 0's promotion end time drives the compare
    /// countdown label.
    /// </summary>
    private List<ShopPromotionSpecialVO> _compariShopPromotions;

    private ShopRecommendHeroItem _shopRecommendHero;

    private ShopMonthlyCardView _shopMonthlyCardView;

    /// <summary>
    /// Promotion id to banner object, replaced with a new dictionary each time the pack list is
    /// rebuilt. PromotionToGrey looks ids up here after checking the card map.
    /// </summary>
    private Dictionary<int, GameObject> _promotionPackList;

    private Dictionary<int, GameObject> _promotionCardList;

    /// <summary>
    /// The daily deal item last clicked for a reward of target type 4. Its world position is the
    /// start point of the drop animation in BuyCrystalDailyDealEnd.
    /// </summary>
    private GameObject _currentClickDailyDeal;

    /// <summary>
    /// Holds 0 while no scroll-follow tick runs, and the value returned by TickUtil.TickPerSecond
    /// otherwise. OnEndDrag uses it so that a second tick is not started.
    /// </summary>
    private long OnEndDragTime = 0;
    /// <summary>
    /// The crystal card that started the last purchase. It is public for other code and cleared in
    /// OnExit, and NonSerialized keeps Unity from serializing it.
    /// </summary>
    [NonSerialized]
    public GameObject currentBuyCrystal;

    /// <summary>
    /// The crystal data of the last purchase started through BuyCrystal.
    /// </summary>
    private ShopCrystalVO _shopCrystalVo;

    /// <summary>
    /// Order matters: InitCompnent must assign the widget fields before InitStaticalLabel writes
    /// their texts. The view-stack handler changes the header text each time this view becomes the
    /// top of the stack.
    /// </summary>
    public override void Init()
    {
        base.Init();
        InitCompnent();
        InitStaticalLabel();
        this.viewParams.viewType = ViewType.MODAL_WINDOW_FULL;

        _viewModel = APIGame.viewModelManager.shopViewModel;

        _compariShopPromotions = new List<ShopPromotionSpecialVO>();

        // The handler compares the new stack top with this instance, so it does nothing when
        // another view is on top.
        APIGame.eventManager.Register(EventNotifyType.VIEW_STACK_CHANGED,
            delegate (object stackTopView)
            {
                if ((stackTopView as BaseView) == this)
                {
                    APIGame.eventManager.Dispatcher(EventNotifyType.HEADER_TEXT_CHANGED, APIGame.LOC_TEXT("HEADER_TEXT_007"));
                }
            });
    }

    /// <summary>
    /// Every widget comes from a fixed slot of the uiComponents arrays, so these indices must match
    /// the prefab. The peers-buy switch is off only when the URL value equals "close"; any other
    /// value, including null, turns it on.
    /// </summary>
    public void InitCompnent()
    {
        if (GameData.initialBean.GetUrl("PEERS_BUY_KEY") == "close")
        {
            APIGame.viewModelManager.shopViewModel.bOpenPeersBuy = false;
        }
        else
        {
            APIGame.viewModelManager.shopViewModel.bOpenPeersBuy = true;
        }
        _btnList = uiComponents.objs[0];
        // The tab bar is added at runtime. ItemClick passes the tab index to TabBtnClick, which
        // adds one to reach the matching content child.
        _tabBtnBar = _btnList.AddComponent<TabBtnBar>();
        _tabBtnBar.Initialize();
        _tabBtnBar.ItemClick = TabBtnClick;

        _packCell = uiComponents.objs[18];

        _cardCell = uiComponents.objs[1];
        _refreshCardTime = _cardCell.GetComponent<UIComponents>().texts[1] as UIText;
        _cardInfoButton = _cardCell.GetComponent<UIComponents>().buttons[0] as UIButton;
        _cardInfoButton.gameObject.SetActive(false);

        _chestCell = uiComponents.objs[2];
        _crystalCell = uiComponents.objs[3];
        _supportCell = uiComponents.objs[4];
        _rewardCell = uiComponents.objs[5];
        this.monthlyCardCell = uiComponents.objs[20];
        this._monthCardsInfoButton = this.monthlyCardCell.GetComponent<UIComponents>().buttons[0];

        _chestItem = uiComponents.objs[6];
        _chestBanner = uiComponents.objs[7];
        _chestSecondBanner = uiComponents.objs[32];
        _crystalItem = uiComponents.objs[8];
        _crystalBanner1 = uiComponents.objs[9];
        _crystalBanner2 = uiComponents.objs[13];
        _crystalBanner3 = uiComponents.objs[26];
        _supportItem = uiComponents.objs[10];
        _supportBanner = uiComponents.objs[11];

        _giftItem = uiComponents.objs[12];

        _cardPromotionBanner = uiComponents.objs[14];
        _dailyDealsBanner1 = uiComponents.objs[15];
        _dailyDealsBanner2 = uiComponents.objs[25];
        _dailyDealItem = uiComponents.objs[16];

        _crystalePromotionTimeBox = uiComponents.objs[17];

        _chestPromotionBanner = uiComponents.objs[22];
        _chestPromotionRepeatableBanner = uiComponents.objs[27];

        this.buyMonthlyCardBt = uiComponents.buttons[1];

        _activeRedPoint = uiComponents.objs[23];
        _diamondRedPoint = uiComponents.objs[24];
        // The crystal promotion time box has its own UIComponents. Its tip text, countdown text
        // and background button are read from that component's arrays.
        UIComponents crystalCountdown = _crystalePromotionTimeBox.GetComponent<UIComponents>();
        _countdownTipLabel = crystalCountdown.texts[0] as UIText;
        _countdownLabel = crystalCountdown.texts[1] as UIText;
        _countdownBg = crystalCountdown.buttons[0] as UIButton;
        _countdownBg.touchedScale = 1f;

        _availableTimeText = uiComponents.texts[0] as UIText;
        _claimBtn = uiComponents.buttons[0];

        // The content and viewport rect transforms feed the world-space distance helpers used for
        // tab scrolling and tab tracking.
        _scrollRect = uiComponents.scrollRects[0];
        _content = _scrollRect.content;
        _viewport = _scrollRect.viewport;

        this.monthlyCardCell = uiComponents.objs[20];
        uiComponents.objs[21].gameObject.SetActive(false);

        prizeRedPoint = uiComponents.objs[19];

        // These listeners are bound to this view's own GameObject, so the events must be
        // dispatched to that object to reach the handlers.
        SuperFunction.Instance.AddEventListener(this.gameObject, PROMOTION_BUTTON_CLICK, UpdateActiveRedPointButton);
        SuperFunction.Instance.AddEventListener(this.gameObject, COMPARECHEST_BUTTON_CLICK, UpdateCompareRedPoint);
        SuperFunction.Instance.AddEventListener(this.gameObject, DIAMOND_BUTTON_CLICK, UpdateDiamondRedPoint);
        SuperFunction.Instance.AddEventListener<int, bool>(this.gameObject, PROMOTION_TO_GREY, PromotionToGrey);
        SuperFunction.Instance.AddEventListener<int, bool>(this.gameObject, CRYSTAL_TO_GREY, CaystalToGrey);

        // The monthly card cell gets its own ShopMonthlyCardView. UpdateMonthlyCard calls its
        // RefreshView and UpdateUI calls its UpdateUI.
        _shopMonthlyCardView = this.monthlyCardCell.AddComponent<ShopMonthlyCardView>();
        _shopMonthlyCardView.InitComponent();

        _welfareRedPoint = uiComponents.objs[28];
        _luckyBagBanner = uiComponents.objs[29];
        this._welfareDecorationCell = uiComponents.objs[30];
        _magicBoxBanner = uiComponents.objs[31];
        _luckyChestBunner = uiComponents.objs[33];
        _oneOfTwoChestBanner = uiComponents.objs[34];
        _reelectChestBunner = uiComponents.objs[35];
        _compareChestBanner = uiComponents.objs[36];
        _compareChestCell = uiComponents.objs[37];
        _compareRedPoint = uiComponents.objs[38];
        // The compare chest cell's three texts are the title, the subtitle and the countdown. The
        // countdown is rewritten each second by UpdateCompareTime.
        _compareTitle = _compareChestCell.GetComponent<UIComponents>().texts[0] as UIText;
        _compareSubTitle = _compareChestCell.GetComponent<UIComponents>().texts[1] as UIText;
        _compareCountDown = _compareChestCell.GetComponent<UIComponents>().texts[2] as UIText;

        _recommendItem = uiComponents.objs[40];
        // The recommended hero item is initialised once here. UpdateRecommendHeroItem later feeds
        // it a lucky chest.
        _shopRecommendHero = _recommendItem.AddComponent<ShopRecommendHeroItem>();
        _shopRecommendHero.Initialize();
        _recommendItemBunner = uiComponents.objs[41];
    }

    /// <summary>
    /// Writes the localized section titles once. The pack, chest, crystal and support cells use
    /// GetComponentInChildren, which returns the first UIText in hierarchy order, so the title must
    /// be the first text in each of those cells.
    /// </summary>
    public void InitStaticalLabel()
    {
        _countdownTipLabel.text = APIGame.LOC_TEXT("SHOP_TEXT_05");

        var cell1 = _packCell.GetComponentInChildren<UIText>();
        cell1.text = APIGame.LOC_TEXT("SHOP_TEXT_07");

        var cell2 = _cardCell.GetComponent<UIComponents>().texts[0];
        cell2.text = APIGame.LOC_TEXT("SHOP_TEXT_08");

        var cell3 = _chestCell.GetComponentInChildren<UIText>();
        cell3.text = APIGame.LOC_TEXT("SHOP_TEXT_09");

        var cell4 = _crystalCell.GetComponentInChildren<UIText>();
        cell4.text = APIGame.LOC_TEXT("SHOP_TEXT_10");

        var cell5 = _supportCell.GetComponentInChildren<UIText>();
        cell5.text = APIGame.LOC_TEXT("SHOP_TEXT_11");

        var welfareCell = this._welfareDecorationCell.GetComponent<UIComponents>().texts[0];
        welfareCell.text = APIGame.LOC_TEXT("SHOP_TEXT_54");

        this._compareTitle.text = APIGame.LOC_TEXT("SHOP_TEXT_100");
        this._compareSubTitle.text = APIGame.LOC_TEXT("SHOP_TEXT_101");
    }

    /// <summary>
    /// The data must be a boxed int; any other object makes the cast throw. The guide event is
    /// dispatched one frame later through NextFrameCall. The tab is selected here only while the
    /// view is already active; otherwise the delayed call in OnEnter selects it.
    /// </summary>
    public override void RefreshData(object data)
    {
        _enterIndex = (int)data;
        Refresh();
        _viewModel.CheckMonthlyCardTask();
        Action executeAction = () =>
        {
            SuperFunction.Instance.DispatchEvent(GuideWeakManager.eventGo, "guideWeakEventName", 19);

        };
        SuperTween.Instance.NextFrameCall(executeAction);

        if(this.gameObject.activeSelf)
        {
            SelectTabBtnByIndex(_enterIndex);

        }
    }

    /// <summary>
    /// Promotion banners are built first because they are parented into the pack and card cells.
    /// The tab states are read only after every section has set its own visibility. The red point
    /// updates pass -1 because their handlers ignore the index.
    /// </summary>
    private void Refresh()
    {
        UpdatePromotionPackAndCard();
        UpdatePackList();
        UpdateWelfare();
        UpdateCardList();
        UpdateChestList();
        UpdateCrystalList();
        CheckCrystalepromotionTimeLabel();
        UpdateSupportList();
        UpdateMonthlyCard();
        SetTabBarBtnActive();
        UpdateTabBarState();
        UpdateActiveRedPointButton(-1);
        UpdateCompareRedPoint(-1);
        UpdateDiamondRedPoint(-1);
        UpdateRecommendHeroItem();
        UpdateMembership();
    }

    private void UpdateMembership()
    {
        _viewModel.GetMembership();
    }

    /// <summary>
    /// Scans the chests for the lucky type and hands each match to the recommended hero item. With
    /// several lucky chests, the last one in enumeration order stays shown.
    /// </summary>
    private void UpdateRecommendHeroItem()
    {
        Dictionary<int, ShopChestVO> dictionary = _viewModel.GetChests();
        if (dictionary == null)
        {
            return;
        }

        foreach (KeyValuePair<int, ShopChestVO> item in dictionary)
        {

            // Null entries are skipped, because chest slots can hold null for an empty slot.
            if (item.Value != null && item.Value.chest.type == GameConstant.CHEST_TYPE_LUCKY)
            {
                 _shopRecommendHero.UpdatePrafab(item.Value, OpenChestDetailView);

            }

        }
    }

    /// <summary>
    /// After 0.12 seconds, selects the entry tab and places the monthly card cell. It goes either
    /// last in the content and last in the tab bar, or at content child 4 and tab 3, which is the
    /// same slot once the +1 offset is applied. With peers buy open, the last position also needs a
    /// subscription level of 360; with it closed, the membership check alone decides. UpdateUI
    /// repeats this placement.
    /// </summary>
    public override void OnEnter()
    {
        base.OnEnter();
        Utils.SetTimeout(() =>
        {
            SelectTabBtnByIndex(_enterIndex);
            if (APIGame.viewModelManager.shopViewModel.bOpenPeersBuy)
            {
                if (GameData.actor.CheckSuperAdvancedMembership() && GameData.actor.GetSubscriptionDateLevel() == 360)
                {
                    this.monthlyCardCell.transform.SetAsLastSibling();
                    this._tabBtnBar.ChangeMonthlyBtnToLast();
                }
                else
                {
                    this.monthlyCardCell.transform.SetSiblingIndex(4);
                    this._tabBtnBar.ChangeMonthlyToIndex(3);
                }
            }
            else
            {
                if (GameData.actor.CheckSuperAdvancedMembership())
                {
                    this.monthlyCardCell.transform.SetAsLastSibling();
                    this._tabBtnBar.ChangeMonthlyBtnToLast();
                }
                else
                {
                    this.monthlyCardCell.transform.SetSiblingIndex(4);
                    this._tabBtnBar.ChangeMonthlyToIndex(3);
                }
            }
        }, 0.12f);

        _shopRecommendHero.OnEnter();
    }

    public override void OnEnterComplete()
    {
        base.OnEnterComplete();
        GameUtil.CheckPromotionBox();
    }

    /// <summary>
    /// A non-negative index is passed to the tab bar. A negative one selects the first tab, sets
    /// the normalized position to 1 (the top of a vertical ScrollRect) and clears _enterIndex.
    /// </summary>
    private void SelectTabBtnByIndex(int index)
    {
        if (index >= 0)
        {
            _tabBtnBar.ChangeIndex(index);
        }
        else
        {
            _tabBtnBar.SelectFirstBtn();
            _scrollRect.verticalNormalizedPosition = 1;
            _enterIndex = 0;
        }
    }

    /// <summary>
    /// Content child 0 is skipped, so tab i mirrors whether child i+1 is active. For example, 8
    /// children drive tabs 0 to 6 from children 1 to 7. This must run after sections change their
    /// visibility.
    /// </summary>
    private void SetTabBarBtnActive()
    {
        int contentLenth = _content.childCount;
        for (int i = 0; i < contentLenth - 1; i++)
        {
            GameObject item = _content.GetChild(i + 1).gameObject;
            _tabBtnBar.SetBtnActive(i, item.activeSelf);
        }
    }

    private void UpdateTabBarState()
    {
        _tabBtnBar.UpdateTabBarState();
    }

    private void TabBtnClick(int index)
    {
        SelectBanner(index+1);
    }

    /// <summary>
    /// Tweens the content vertically over 0.3 seconds with snapping, so the chosen child ends at
    /// the GetDistance target. When moving to a later child, the move is capped at the content's
    /// bottom gap if that is smaller. For example, distance 5 and bottom gap 3 give a move of 3, so
    /// the content bottom does not rise above the viewport bottom. Moving to an earlier or the same
    /// child always uses the full distance.
    /// </summary>
    private void SelectBanner(int index)
    {
        GameObject selectedBanner = _scrollRect.content.GetChild(index).gameObject;

        float distance = GetDistance(selectedBanner);
        float contentDistance = GetContentBottomDistance();

        // A negative entry index means that only a jump to the top is wanted, with no tween.
        if (_enterIndex < 0)
        {
            _scrollRect.verticalNormalizedPosition = 1;
        }
        else
        {
            if (_selectedIndex < index)
            {
                if (Math.Abs(contentDistance) > Math.Abs(distance))
                {
                    _content.DOMoveY(_content.position.y + distance, 0.3f, true);
                }
                else
                {
                    _content.DOMoveY(_content.position.y + contentDistance, 0.3f, true);
                }

            }
            else
            {
                _content.DOMoveY(_content.position.y + distance, 0.3f, true);
            }
        }

        _selectedIndex = index;
        _enterIndex = 0;
    }

    /// <summary>
    /// rect.max is the top-right corner, so targetBottom holds the banner's top edge in world y.
    /// The result is the viewport pivot's world y minus that edge minus 0.8. Example: pivot 10 and
    /// top 4 give 5.2; moving the content up by 5.2 puts the top at 9.2.
    /// </summary>
    private float GetDistance(GameObject banner)
    {
        RectTransform rt = banner.GetComponent<RectTransform>();
        float targetBottom = rt.TransformPoint(rt.rect.max).y;
        float viewPortButtom = _viewport.position.y;
        return viewPortButtom - targetBottom - 0.8f;
    }

    /// <summary>
    /// Positive when the content extends below the viewport's bottom edge. Adding it to the
    /// content's y lines the two bottom edges up.
    /// </summary>
    private float GetContentBottomDistance()
    {
        float contentBottom = _content.TransformPoint(_content.rect.min).y;
        float viewPortButtom = _viewport.TransformPoint(_viewport.rect.min).y;
        return viewPortButtom - contentBottom;
    }

    /// <summary>
    /// Hides the compare cell and banner when there are no compare promotions. Otherwise the
    /// ComparePromotionChest component is added and initialised once and then reused. The countdown
    /// label is set at once, and a per-second tick keeps it current. The view model must return a
    /// list, not null.
    /// </summary>
    private void UpdateCompareChest()
    {
        _compariShopPromotions.Clear();

        _compariShopPromotions = _viewModel.GetPromotionCompareSpecials();
        if (_compariShopPromotions.Count == 0)
        {
            _compareChestCell.SetActive(false);
            _compareChestBanner.SetActive(false);
            return;
        }
        _compareChestCell.SetActive(true);
        _compareChestBanner.SetActive(true);

        ComparePromotionChest compareChest = _compareChestBanner.GetComponent<ComparePromotionChest>();
        if (!compareChest)
        {
            compareChest = _compareChestBanner.AddComponent<ComparePromotionChest>();
            compareChest.Initialize();
        }
        compareChest.UpdatePrafab(_compariShopPromotions);
        compareChest.OnPromotionChestCardClick = OnPromotionChestCardClick;
        
        ShopPromotionSpecialVO newSpecialVO = _compariShopPromotions[0];
        // Remaining milliseconds until the first compare promotion ends.
        long dueTime = newSpecialVO.promotion.endTime - TimeUtil.ServerMilliseconds;
        _compareCountDown.text = APIGame.LOC_TEXT("MINE_ARENA_012", TimeUtil.FormatDdHhmmss(dueTime));
        // The tick is stopped in UpdateCompareTime when the list empties or the time runs out, and
        // in OnExit.
        TickUtil.TickPerSecond(UpdateCompareTime);
    }

    /// <summary>
    /// Once the first promotion expires, clamps the time to zero, stops ticking and asks for a new
    /// shop dashboard one second later. The label still shows the clamped zero.
    /// </summary>
    private void UpdateCompareTime()
    {
        if (_compariShopPromotions.Count == 0)
        {
            TickUtil.StopPerSecondTick(UpdateCompareTime);
            return;
        }
        
        ShopPromotionSpecialVO newSpecialVO = _compariShopPromotions[0];
        long dueTime = newSpecialVO.promotion.endTime - TimeUtil.ServerMilliseconds;
        if (dueTime <= 0)
        {
            dueTime = 0;
            TickUtil.StopPerSecondTick(UpdateCompareTime);
            Utils.SetTimeout(() =>
            {
                _viewModel.SendActorShopDashboardRequest(false);
            }, 1f);
        }
        _compareCountDown.text = APIGame.LOC_TEXT("MINE_ARENA_012", TimeUtil.FormatDdHhmmss(dueTime));
    }

    /// <summary>
    /// Clears the pooled objects of all six promotion banner prefabs before the pack and card
    /// promotions are rebuilt from them. It then recomputes tab states, because the pack cell and
    /// compare cell may have changed visibility.
    /// </summary>
    private void UpdatePromotionPackAndCard()
    {
        GameObjectPool.ClearObject(_cardPromotionBanner);
        GameObjectPool.ClearObject(_chestPromotionBanner);
        GameObjectPool.ClearObject(_chestPromotionRepeatableBanner);
        GameObjectPool.ClearObject(_reelectChestBunner);
        GameObjectPool.ClearObject(_oneOfTwoChestBanner);
        GameObjectPool.ClearObject(_luckyChestBunner);

        UpdatePromotionPack();
        UpdatePromotionCard();
        UpdateCompareChest();
        SetTabBarBtnActive();
    }

    /// <summary>
    /// The pack cell stays hidden unless the "special" list has items. Promotions with an "award"
    /// reward get a card banner and those with a "chest" reward get a chest banner. Other reward
    /// types get no banner and no map entry.
    /// </summary>
    private void UpdatePromotionPack()
    {
        _packCell.gameObject.SetActive(false);
        List<ShopPromotionSpecialVO> list = _viewModel.GetPromotionSpecials("special");
        if (list == null || list.Count == 0)
        {
            return;
        }
        _packCell.gameObject.SetActive(true);
        _promotionPackList = new Dictionary<int, GameObject>();
        for (int i = 0; i < list.Count; i++)
        {
            ShopPromotionSpecialVO shopPromotion = list[i];
            if (shopPromotion.promotion.rewardType.Equals("award"))
            {
                GameObject banner = CreateCardPromotion(shopPromotion, _packCell.transform);
                _promotionPackList[shopPromotion.promotion.id] = banner;
            }
            else if (shopPromotion.promotion.rewardType.Equals("chest"))
            {
                GameObject banner = CreateChestPromotion(shopPromotion, _packCell.transform);
                _promotionPackList[shopPromotion.promotion.id] = banner;
            }
        }
    }

    /// <summary>
    /// Same build as UpdatePromotionPack, but for the "mercenary" list and into the card cell. This
    /// method does not change the card cell's visibility; UpdateCardList does that.
    /// </summary>
    private void UpdatePromotionCard()
    {
        List<ShopPromotionSpecialVO> list = _viewModel.GetPromotionSpecials("mercenary");
        if (list == null || list.Count == 0)
        {
            return;
        }
        _promotionCardList = new Dictionary<int, GameObject>();
        for (int i = 0; i < list.Count; i++)
        {
            ShopPromotionSpecialVO shopPromotion = list[i];
            if (shopPromotion.promotion.rewardType.Equals("award"))
            {
                GameObject banner = CreateCardPromotion(shopPromotion, _cardCell.transform);
                _promotionCardList[shopPromotion.promotion.id] = banner;
            }
            else if (shopPromotion.promotion.rewardType.Equals("chest"))
            {
                GameObject banner = CreateChestPromotion(shopPromotion, _cardCell.transform);
                _promotionCardList[shopPromotion.promotion.id] = banner;
            }
        }
    }

    /// <summary>
    /// Takes an instance from the pool, attaches it under the parent with worldPositionStays false
    /// so it takes the parent's layout, and adds ShopPromotionCard only on first use. It ungreys
    /// the object because a reused pooled object may still be grey from an earlier PromotionToGrey.
    /// </summary>
    private GameObject CreateCardPromotion(ShopPromotionSpecialVO shopPromotion, Transform parent)
    {
        PoolItem poolItem = GameObjectPool.GetObject(_cardPromotionBanner);
        GameObject gameObject = poolItem.obj;
        gameObject.transform.SetParent(parent, false);
        gameObject.SetActive(true);
        ShopPromotionCard shopPromotionCard = gameObject.GetComponent<ShopPromotionCard>();
        if (!shopPromotionCard)
        {
            shopPromotionCard = gameObject.AddComponent<ShopPromotionCard>();
            shopPromotionCard.Initialize();
        }
        shopPromotionCard.UpdatePrafab(shopPromotion);
        shopPromotionCard.OnPromotionChestCardClick = OnPromotionChestCardClick;

        UpdateGreyObj(gameObject, false);

        return gameObject;
    }

    /// <summary>
    /// Chooses the prefab and the component class together, so each branch of the second chain must
    /// match the first. Only promotions with repeatable greater than 1 use the type-specific
    /// prefabs. For example, repeatable 3 with a lucky chest gives _luckyChestBunner with
    /// ShopPromotionLuckyChest, while repeatable 1 gives the plain chest banner whatever the chest
    /// type.
    /// </summary>
    private GameObject CreateChestPromotion(ShopPromotionSpecialVO shopPromotion, Transform parent)
    {
        bool repeatable = shopPromotion.repeatable > 1;
        GameObject prefab = _chestPromotionBanner;
        if (repeatable)
        {
            if (shopPromotion.promotion.chest.type == GameConstant.CHEST_TYPE_CARD_REPLACABLE)
            {
                prefab = _reelectChestBunner;
            }
            else if (shopPromotion.promotion.chest.type == GameConstant.CHEST_TYPE_ONE_OF_TWO)
            {
                prefab = _oneOfTwoChestBanner;
            }
            else if (shopPromotion.promotion.chest.type == GameConstant.CHEST_TYPE_LUCKY)
            {
                prefab = _luckyChestBunner;
            }
            else
            {
                prefab = _chestPromotionRepeatableBanner;
            }
        }
        PoolItem poolItem = GameObjectPool.GetObject(prefab);
        GameObject gameObject = poolItem.obj;
        gameObject.transform.SetParent(parent, false);
        gameObject.SetActive(true);
        // Each specialised component is assigned to a ShopPromotionChest variable, so each must
        // derive from ShopPromotionChest.
        ShopPromotionChest shopPromotionChest;
        if(repeatable)
        {
            if (shopPromotion.promotion.chest.type == GameConstant.CHEST_TYPE_CARD_REPLACABLE)
            {
                shopPromotionChest = gameObject.GetComponent<ShopPromotionReelectChest>();
                if (!shopPromotionChest)
                {
                    shopPromotionChest = gameObject.AddComponent<ShopPromotionReelectChest>();
                    shopPromotionChest.Initialize();
                }

            }
            else if (shopPromotion.promotion.chest.type == GameConstant.CHEST_TYPE_ONE_OF_TWO)
            {
                shopPromotionChest = gameObject.GetComponent<ShopPromotionOneOfTwoChest>();
                if (!shopPromotionChest)
                {
                    shopPromotionChest = gameObject.AddComponent<ShopPromotionOneOfTwoChest>();
                    shopPromotionChest.Initialize();
                }

            }
            else if (shopPromotion.promotion.chest.type == GameConstant.CHEST_TYPE_LUCKY)
            {
                shopPromotionChest = gameObject.GetComponent<ShopPromotionLuckyChest>();
                if (!shopPromotionChest)
                {
                    shopPromotionChest = gameObject.AddComponent<ShopPromotionLuckyChest>();
                    shopPromotionChest.Initialize();
                }

            }
            else
            {
                shopPromotionChest = gameObject.GetComponent<ShopPromotionRepeatableChest>();
                if (!shopPromotionChest)
                {
                    shopPromotionChest = gameObject.AddComponent<ShopPromotionRepeatableChest>();
                    shopPromotionChest.Initialize();
                }

            }
        }
        else
        {
            shopPromotionChest = gameObject.GetComponent<ShopPromotionChest>();
            if (!shopPromotionChest)
            {
                shopPromotionChest = gameObject.AddComponent<ShopPromotionChest>();
                shopPromotionChest.Initialize();
            }
        }
        shopPromotionChest.UpdatePrafab(shopPromotion);
        shopPromotionChest.OnPromotionChestCardClick = OnPromotionChestCardClick;
        UpdateGreyObj(gameObject, false);

        return gameObject;
    }


    /// <summary>
    /// Replaceable and one-of-two chests open the replace detail view, and lucky chests open the
    /// lucky detail view. For any other promotion, a purchase already in progress for its option id
    /// shows a toast and stops. Otherwise a "chest" reward opens the chest detail and any other
    /// reward type opens the time-limited card view.
    /// </summary>
    private void OnPromotionChestCardClick(ShopPromotionSpecialVO promotion)
    {
        if (promotion.promotion.chest.type == GameConstant.CHEST_TYPE_CARD_REPLACABLE || promotion.promotion.chest.type == GameConstant.CHEST_TYPE_ONE_OF_TWO)
        {
            APIGame.viewManager.ShowView<ShopReplaceChestDetailView>(promotion);
        }
        else if (promotion.promotion.chest.type == GameConstant.CHEST_TYPE_LUCKY)
        {
            APIGame.viewManager.ShowView<ShopLuckyChestDetailView>(promotion);
        } else {
            if (GameUtil.InPurchasingIap.ContainsKey(promotion.optionId))
            {
            Toast.Show(APIGame.LOC_TEXT("SHOP_TEXT_20"), 0.8f, UITextStyleType.ERROR);
            return;

            }
            if(promotion.promotion.rewardType == "chest"){
                APIGame.viewManager.ShowView<ShopPromotionChestDetail>(promotion);
            }else{
                APIGame.viewManager.ShowView<ShopBuyTimeLimittedCardView>(promotion);
            }
        }
    }

    private void UpdatePackList()
    {
    }

    /// <summary>
    /// The decoration cell is shown when a lucky bag or a lottery exists. Both cells are moved to
    /// sibling 0, so the magic box, created second, ends up before the lucky bag. This also runs on
    /// its own through LotteryTicketChange.
    /// </summary>
    private void UpdateWelfare()
    {
        GameObjectPool.ClearObject(_luckyBagBanner);
        GameObjectPool.ClearObject(_magicBoxBanner);

        if (_viewModel.GetLuckyBag() != null || _viewModel.GetLottery() != null)
        {
            _welfareDecorationCell.SetActive(true);

            if (_viewModel.GetLuckyBag() != null)
            {
                CreateLuckyBagCell(_viewModel.GetLuckyBag(), _welfareDecorationCell.transform);
            }

            if (_viewModel.GetLottery() != null)
            {
                CreateMagicBoxCell(_viewModel.GetLottery(), _welfareDecorationCell.transform);
            }
        }
        else
        {
            _welfareDecorationCell.SetActive(false);
        }
    }

    /// <summary>
    /// Takes a pooled lucky bag banner, moves it to the front of the parent, and adds and
    /// initialises LuckyBagCell only on first use. Clicks are forwarded to the shop module.
    /// </summary>
    private GameObject CreateLuckyBagCell(ActorLuckyBagVO actorLuckyBagVO, Transform parent)
    {
        PoolItem poolItem = GameObjectPool.GetObject(_luckyBagBanner);
        GameObject gameObject = poolItem.obj;
        gameObject.transform.SetParent(parent, false);
        gameObject.SetActive(true);

        gameObject.transform.SetSiblingIndex(0);
        LuckyBagCell shopPromotionChest = gameObject.GetComponent<LuckyBagCell>();
        if (!shopPromotionChest)
        {
            shopPromotionChest = gameObject.AddComponent<LuckyBagCell>();
            shopPromotionChest.Initialize();
        }
        shopPromotionChest.UpdatePrafab(actorLuckyBagVO);
        shopPromotionChest.OnLuckyBagCellClick = OnLuckyBagCellClick;

        return gameObject;
    }

    void OnLuckyBagCellClick(ActorLuckyBagVO actorLuckyBag)
    {
        APIGame.moduleManager.DispaterEventToModule("ShopModule", "LuckyBag_show", actorLuckyBag);
    }

    /// <summary>
    /// Same pooling pattern as CreateLuckyBagCell, using the magic box prefab and LotteryShopCell.
    /// </summary>
    private GameObject CreateMagicBoxCell(ActorLotteryVO actorLotteryVO, Transform parent)
    {
        PoolItem poolItem = GameObjectPool.GetObject(_magicBoxBanner);
        GameObject gameObject = poolItem.obj;
        gameObject.transform.SetParent(parent, false);
        gameObject.SetActive(true);

        gameObject.transform.SetSiblingIndex(0);
        LotteryShopCell lotteryShopCell = gameObject.GetComponent<LotteryShopCell>();
        if (!lotteryShopCell)
        {
            lotteryShopCell = gameObject.AddComponent<LotteryShopCell>();
            lotteryShopCell.Initialize();
        }
        lotteryShopCell.UpdatePrafab(actorLotteryVO);
        lotteryShopCell.OnLotteryCellClick = OnLotteryCellClick;

        return gameObject;
    }

    void OnLotteryCellClick(ActorLotteryVO actorLotteryVO)
    {
        APIGame.moduleManager.DispaterEventToModule("ShopModule", "LuckyMagicBox_show", actorLotteryVO);
    }

    #region cardPackage logic
    private void OnCardInfoClick(GameObject obj)
    {
    }

    /// <summary>
    /// Stops any running refresh tick first, so a repeat call does not tick twice. A null list
    /// hides the card cell. Otherwise six slots are filled, with slots 1 to 3 in the first banner
    /// and 4 to 6 in the second; a slot with no child at that position gets a new daily deal item.
    /// BuyGoodsChange also calls this method directly.
    /// </summary>
    private void UpdateCardList()
    {
        _cardPromotionBanner.SetActive(false);
        TickUtil.StopPerSecondTick(UpdateCardRefreshTime);
        List<ActorGoodsDetailVO> list = _viewModel.GetGoodsDetails();
        if (list == null)
        {
            _cardCell.SetActive(false);
            return;
        }
        _cardCell.SetActive(true);
        _dailyDealsBanner2.SetActive(true);

        int banner1Children = _dailyDealsBanner1.transform.childCount;
        int banner2Children = _dailyDealsBanner2.transform.childCount;
        // Slots beyond the list show the Goods that DataHelper returns for that slot number. For
        // example, a list of 4 fills slots 1 to 4 from the list and slots 5 and 6 from GetGoods(5)
        // and GetGoods(6).
        for (int i = 1; i <= 6; i++)
        {
            GameObject listItem = null;
            if (i < 4)
            {
                listItem = (i - 1 >= banner1Children) ? UnityEngine.Object.Instantiate(_dailyDealItem, _dailyDealsBanner1.transform, false).gameObject : _dailyDealsBanner1.transform.GetChild(i - 1).gameObject;
            }
            else
            {
                listItem = (i - 4 >= banner2Children) ? UnityEngine.Object.Instantiate(_dailyDealItem, _dailyDealsBanner2.transform, false).gameObject : _dailyDealsBanner2.transform.GetChild(i - 4).gameObject;
            }
            ShopDailyDeal shopDailyDeal = listItem.GetComponent<ShopDailyDeal>();
            if (shopDailyDeal == null)
            {
                shopDailyDeal = listItem.AddComponent<ShopDailyDeal>();
            }
            // Initialize runs on each refresh, not only when the component is first added.
            shopDailyDeal.Initialize();
            shopDailyDeal.callback = BuyDailyDeal;
            if (i > list.Count)
            {
                Goods goods = DataHelper.GetGoods(i);
                shopDailyDeal.UpdatePrafab(goods);
            }
            else
            {
                ActorGoodsDetailVO actorGoodsDetailVo = list[i - 1];
                shopDailyDeal.UpdatePrafab(actorGoodsDetailVo);
            }
        }
        // _cardPromotionBanner was deactivated at the top, so the tick starts whenever the first
        // daily deals banner is active.
        if (_cardCell.activeSelf)
		{
			if (_cardPromotionBanner.activeSelf || _dailyDealsBanner1.activeSelf)
			{
				TickUtil.TickPerSecond(UpdateCardRefreshTime);
			}
		}
    }

    /// <summary>
    /// A Goods object comes from a slot the list did not fill, and a click shows its required
    /// level. A real deal opens a view chosen by reward target type: 1 opens the hero detail, 4 the
    /// crystal view and 8 the chest detail. For each of these, status 1 shows a toast instead.
    /// Other target types do nothing.
    /// </summary>
    private void BuyDailyDeal(object obj,GameObject gameObject)
    {
        if (obj is Goods)
        {
            Goods goods = obj as Goods;
            Toast.Show(APIGame.LOC_TEXT("SHOP_TEXT_50", goods.requiredLevel), 2f, UITextStyleType.ERROR);
        }
        else if (obj is ActorGoodsDetailVO)
        {
            ActorGoodsDetailVO actorGoodsDetailVo = obj as ActorGoodsDetailVO;
            switch (actorGoodsDetailVo.reward.targetType)
            {
                case 1:
                    if (actorGoodsDetailVo.status == 1)
                    {
                        Toast.Show(APIGame.LOC_TEXT("SHOP_TEXT_51"), 2f, UITextStyleType.ERROR);
                        return;
                    }
                    APIGame.viewManager.ShowView<ShopDailyDealHeroDetailView>(actorGoodsDetailVo);
                    break;
                case 4:
                    // Stored before the status check, so even a click that only shows a toast
                    // updates the drop start point.
                    _currentClickDailyDeal = gameObject;
                    if (actorGoodsDetailVo.status == 1)
                    {
                        Toast.Show(APIGame.LOC_TEXT("SHOP_TEXT_51"), 2f, UITextStyleType.ERROR);
                        return;
                    }
                    APIGame.viewManager.ShowView<ShopDailyDealCrystalView>(actorGoodsDetailVo);
                    break;
                case 8:
                    if (actorGoodsDetailVo.status == 1)
                    {
                        Toast.Show(APIGame.LOC_TEXT("SHOP_TEXT_51"), 2f, UITextStyleType.ERROR);
                        return;
                    }
                    APIGame.viewManager.ShowView<ShopDailyDealChestDetailView>(actorGoodsDetailVo);
                    break;
            }
        }
    }

    /// <summary>
    /// Needs a type 4 deal to have been clicked earlier, because the drop starts from that item's
    /// world position. The reward is wrapped in a one-item list and sent to the actor as
    /// PRODUCT_DROP.
    /// </summary>
    public void BuyCrystalDailyDealEnd(ActorGoodsDetailVO actorGoodsDetailVo)
    {
        GamePruduct dailyGamePruduct = new GamePruduct
        {
            startGO = _currentClickDailyDeal.transform.position,
            data = new List<Acquisition> { actorGoodsDetailVo.reward }
        };
        GameData.actor.Notify("PRODUCT_DROP", dailyGamePruduct);
    }

    /// <summary>
    /// A new hero opens the summon view for that mercenary, after an empty one-time listener is
    /// added for "eventClose". Otherwise the reward is sent to the mail module's reward display as
    /// a one-item list.
    /// </summary>
    public void BuyCardDailyDealEnd(ActorGoodsDetailVO actorGoodsDetailVo)
    {
        if (GameUtil.CheckHeroIsNew(actorGoodsDetailVo.reward.targetId, actorGoodsDetailVo.reward.amount))
        {
            SuperFunction.SuperFunctionCallBack0 eventHandler = delegate(int _tmpIndex) {};
            SuperFunction.Instance.AddOnceEventListener(APIGame.Instance().gameObject, "eventClose", eventHandler);
            APIGame.viewManager.ShowView<SummonHeroView>(StaticalCardVO.Initialize(DataHelper.GetMercenary(actorGoodsDetailVo.reward.targetId)));
            return;
        }
        APIGame.moduleManager.DispaterEventToModule("MailModule", "MailModule_ItemReward_show", new List<Acquisition> { actorGoodsDetailVo.reward });
    }

    public void BuyChestDailyDealEnd(ActorGoodsDetailVO actorGoodsDetailVo)
    {
    }
    
    /// <summary>
    /// CardRefreshtime is used directly as remaining milliseconds, without subtracting the server
    /// time. At zero, the tick stops, a dashboard request follows one second later and the label
    /// shows the clamped zero.
    /// </summary>
    private void UpdateCardRefreshTime()
    {
        long dueTime = _viewModel.CardRefreshtime();
        if (dueTime <= 0)
        {
            dueTime = 0;
            TickUtil.StopPerSecondTick(UpdateCardRefreshTime);
            Utils.SetTimeout(() =>
            {
                _viewModel.SendActorShopDashboardRequest(false);
            }, 1f);
        }
        _refreshCardTime.text = APIGame.LOC_TEXT("SHOP_TEXT_22", TimeUtil.FormatDdHhmmss(dueTime));
    }

    /// <summary>
    /// Remembers the clicked card before asking the shop module to show its detail, so a later buy
    /// amount change reaches it.
    /// </summary>
    private void OpenShopMercenaryCardDetailView(ShopMercenaryCard selectedMercenaryCard, ShopMercenaryCardVo mercenaryCardVo)
    {
        _selectedShopMercenaryCard = selectedMercenaryCard;
        APIGame.moduleManager.DispaterEventToModule("ShopModule", "ShopMercenaryCardDetailModule_show", mercenaryCardVo);
    }

    private void OnBuyShopMercenaryCardChanged(int buyAmount)
    {
        if (_selectedShopMercenaryCard != null)
        {
            _selectedShopMercenaryCard.UpdatePrafab(buyAmount);
        }
    }
    #endregion
    #region chestPackage logic
    /// <summary>
    /// Keys are taken as 1-based slots: key k uses child k-1 of the chest banner. A new item is
    /// appended when the banner has too few children, so keys should run 1, 2, 3 and so on for each
    /// new child to land at index k-1. A null value hides its slot.
    /// </summary>
    private void UpdateChestList()
    {
        Dictionary<int, ShopChestVO> chestList = _viewModel.GetChests();
        int banner1Children = _chestBanner.transform.childCount;


        foreach (KeyValuePair<int, ShopChestVO> item in chestList)
        {
            GameObject chestGameObject = (item.Key - 1 >= banner1Children) ? UnityEngine.Object.Instantiate(_chestItem, _chestBanner.transform, false).gameObject : _chestBanner.transform.GetChild(item.Key - 1).gameObject;
            if (item.Value == null)
            {
                chestGameObject.gameObject.SetActive(false);
            }
            else
            {
                chestGameObject.gameObject.SetActive(true);
                ShopChestCard shopChestCard = chestGameObject.GetComponent<ShopChestCard>();
                if (shopChestCard == null)
                    shopChestCard = chestGameObject.AddComponent<ShopChestCard>();
                shopChestCard.Initialize();
                shopChestCard.UpdatePrafab(item.Value, item.Key);
                shopChestCard.callback = OpenChestDetailView;
            }
        }
    }

    /// <summary>
    /// Replaceable and one-of-two chests open the lighting chest view, and lucky chests open the
    /// new lucky detail view. Any other type goes to the shop module's chest card detail event.
    /// </summary>
    private void OpenChestDetailView(ShopChestVO shopChestVO, int slot)
    {
        if (shopChestVO.chest.type == GameConstant.CHEST_TYPE_CARD_REPLACABLE || shopChestVO.chest.type == GameConstant.CHEST_TYPE_ONE_OF_TWO)
        {
            APIGame.viewManager.ShowView<ShopLightingChestView>(shopChestVO);
        } 
        else if(shopChestVO.chest.type == GameConstant.CHEST_TYPE_LUCKY){
            APIGame.viewManager.ShowView<ShopLuckyChestDetailViewNew>(shopChestVO);
        } 
        else
        {
            APIGame.moduleManager.DispaterEventToModule("ShopModule", "ShopChestCardDetailModule_show", shopChestVO);
        } 
    }

    /// <summary>
    /// Fills the second chest banner with one ShopSpecialChest per promotion, reusing child i or
    /// appending a new item. The banner is hidden when the list is empty.
    /// </summary>
    private void UpdateCRChestList()
    {
        List<ShopPromotionSpecialVO> shopPromotionSpecialVOs = _viewModel.GetCRChest();
        _chestSecondBanner.SetActive(!(shopPromotionSpecialVOs.Count == 0));
        int banner1Children = _chestSecondBanner.transform.childCount;

        for (int i = 0; i < shopPromotionSpecialVOs.Count; i++)
        {
            GameObject chestGameObject = (i >= banner1Children) ? UnityEngine.Object.Instantiate(_chestItem, _chestSecondBanner.transform, false).gameObject : _chestSecondBanner.transform.GetChild(i).gameObject;
            
            chestGameObject.gameObject.SetActive(true);
            ShopSpecialChest shopChestCard = chestGameObject.GetComponent<ShopSpecialChest>();
            if (shopChestCard == null)
                shopChestCard = chestGameObject.AddComponent<ShopSpecialChest>();
            shopChestCard.Initialize();
            shopChestCard.UpdatePrafab(shopPromotionSpecialVOs[i]);
            shopChestCard.callback = OpenCRChestDetailView;
        }
    }

    private void OpenCRChestDetailView(ShopPromotionSpecialVO promotionSpecialVO)
    {
        APIGame.viewManager.ShowView<ShopReplaceChestDetailView>(promotionSpecialVO);
    }
    #endregion

    #region crystaleCell logic

    /// <summary>
    /// Crystals are laid out three per row: indices 0 to 2 go in the first banner, 3 to 5 in the
    /// second and 6 onward in the third. For example, 7 crystals fill two rows and put one in the
    /// third, and both extra banners are shown. The iapId map is cleared first, so it only holds
    /// cards from this build.
    /// </summary>
    private void UpdateCrystalList()
    {
        _crystaleGameObjects.Clear();
        List<ShopCrystalVO> list = _viewModel.GetCrystales();

        if (list == null || list.Count == 0)
        {
            _crystalCell.SetActive(false);
            return;
        }
        _crystalCell.SetActive(true);
        int i = 0;
        int banner1Children = _crystalBanner1.transform.childCount;
        int banner2Children = _crystalBanner2.transform.childCount;
        int banner3Children = _crystalBanner3.transform.childCount;
        _crystalBanner2.SetActive(list.Count > 3);
        _crystalBanner3.SetActive(list.Count > 6);
        foreach (ShopCrystalVO crystalVO in list)
        {
            GameObject listItem = null;
            if (i < 3)
            {
                listItem = (i >= banner1Children) ? UnityEngine.Object.Instantiate(_crystalItem, _crystalBanner1.transform, false).gameObject : _crystalBanner1.transform.GetChild(i).gameObject;
            }
            else if(i < 6)
            {
                listItem = (i - 3 >= banner2Children) ? UnityEngine.Object.Instantiate(_crystalItem, _crystalBanner2.transform, false).gameObject : _crystalBanner2.transform.GetChild(i - 3).gameObject;
            }
            else
            {
                listItem = (i - 6 >= banner3Children) ? UnityEngine.Object.Instantiate(_crystalItem, _crystalBanner3.transform, false).gameObject : _crystalBanner3.transform.GetChild(i - 6).gameObject;
            }
            
            ShopCrystalCard shopCrystalCard = listItem.GetComponent<ShopCrystalCard>();
            if (shopCrystalCard == null)
                shopCrystalCard = listItem.AddComponent<ShopCrystalCard>();
            shopCrystalCard.Initialize();
            // The click handler is set on each refresh, which also undoes a null left by an
            // earlier CaystalToGrey.
            shopCrystalCard.OnCrystalCardClick = BuyCrystal;
            shopCrystalCard.UpdatePrafab(crystalVO);
            _crystaleGameObjects[crystalVO.iapId] = listItem;
            i++;
        }
    }

    /// <summary>
    /// Refuses to start while that option id is still in GameUtil.InPurchasingIap. Otherwise it
    /// remembers the card object, asks the view model to buy, and then stores the crystal data.
    /// </summary>
    private void BuyCrystal(ShopCrystalCard shopCrystalCard, ShopCrystalVO shopCrystalVo)
    {
        if (GameUtil.InPurchasingIap.ContainsKey(shopCrystalVo.optionId))
        {
            Toast.Show(APIGame.LOC_TEXT("SHOP_TEXT_20"), 0.8f, UITextStyleType.ERROR);
            return;
        }
        currentBuyCrystal = shopCrystalCard.gameObject;
        _viewModel.BuyCrystal(shopCrystalVo);
        _shopCrystalVo = shopCrystalVo;
    }

    /// <summary>
    /// Ids not in the map are ignored. Greying also removes the card's click handler, so a grey
    /// card cannot start a purchase; ungreying restores BuyCrystal.
    /// </summary>
    private void CaystalToGrey(int _index, int iapId, bool grey)
    {
        GameObject gameObject = null;
        _crystaleGameObjects.TryGetValue(iapId, out gameObject);
        if (gameObject != null)
        {
            UpdateGreyObj(gameObject, grey);
            if (grey)
            {
                gameObject.GetComponent<ShopCrystalCard>().OnCrystalCardClick = null;
            }
            else
            {
                gameObject.GetComponent<ShopCrystalCard>().OnCrystalCardClick = BuyCrystal;
            }
        }
    }

    /// <summary>
    /// The card map is searched before the pack map. An id found in neither, while compare
    /// promotions exist, is forwarded to the compare chest component, if one has been added.
    /// </summary>
    private void PromotionToGrey(int _index, int promotionId, bool grey)
    {
        GameObject gameObject = null;
        if (_promotionCardList != null && _promotionCardList.ContainsKey(promotionId))
        {
            _promotionCardList.TryGetValue(promotionId, out gameObject);
            
        }
        else if (_promotionPackList != null && _promotionPackList.ContainsKey(promotionId))
        {
            _promotionPackList.TryGetValue(promotionId, out gameObject);
            
        }

        if (gameObject != null) {
            UpdateGreyObj(gameObject,grey);
        }
        else if (_compariShopPromotions.Count != 0)
        {
            ComparePromotionChest compareChest = _compareChestBanner.GetComponent<ComparePromotionChest>();
            if (compareChest != null)
            {
                compareChest.PromotionToGrey(promotionId,grey);
            }   
        }
    }

    /// <summary>
    /// Applies DarkImage or UnGreyImage to each MaskableGraphic under the object.
    /// GetComponentsInChildren skips inactive objects by default, so children that are hidden at
    /// this moment are left unchanged.
    /// </summary>
    private void UpdateGreyObj(GameObject obj,bool isGrey)
    {
        if(obj == null){
            return;
        }
        MaskableGraphic[] objGraphics = obj.GetComponentsInChildren<MaskableGraphic>();
        if (isGrey)
        {
            for (int i = 0; i < objGraphics.Length; i++)
            {
                UIUtils.DarkImage(objGraphics[i]);
            }
        }
        else
        {
            for (int i = 0; i < objGraphics.Length; i++)
            {
                UIUtils.UnGreyImage(objGraphics[i]);
            }
        }
    }

    /// <summary>
    /// The cell is shown, and its view refreshed, only when the membership list has items.
    /// MonthlyCardChange also calls this before recomputing tab states.
    /// </summary>
    private void UpdateMonthlyCard()
    {
        List<ShopMembershipVO> localVos = this._viewModel.GetMembershipList();
        if (Utils.IsEmpty<ShopMembershipVO>(localVos) || localVos.Count == 0)
        {
            this.monthlyCardCell.SetActive(false);
        }
        else
        {
            this.monthlyCardCell.SetActive(true);
            this._shopMonthlyCardView.RefreshView();
        }
    }

    private void BuyCrystalChanged()
    {
        CheckCrystalepromotionTimeLabel();
    }

    /// <summary>
    /// Stores the promotion end time. The box is shown and a per-second countdown started only
    /// while that time is in the future. For example, an end 90,000 ms from now shows 00:01:30 on
    /// the first tick; the label is first written by that tick.
    /// </summary>
    private void CheckCrystalepromotionTimeLabel()
    {
        _crystalePromotionCountdown = _viewModel.GetCrystalePromotionTime();
        long dueTime = _crystalePromotionCountdown - TimeUtil.ServerMilliseconds;
        if (dueTime > 0)
        {
            _crystalePromotionTimeBox.SetActive(true);
            TickUtil.TickPerSecond(RefreshCrystalePromotionCountdown);
        }
        else
        {
            _crystalePromotionTimeBox.SetActive(false);
        }
    }

    /// <summary>
    /// At expiry, clamps the time to zero, stops ticking and hides the box after the last label
    /// update.
    /// </summary>
    private void RefreshCrystalePromotionCountdown()
    {
        long dueTime = _crystalePromotionCountdown - TimeUtil.ServerMilliseconds;
        if (dueTime <= 0)
        {
            dueTime = 0;
            TickUtil.StopPerSecondTick(RefreshCrystalePromotionCountdown);
            _crystalePromotionTimeBox.SetActive(false);
        }
        UpdatePromotionTimeLabel(dueTime);
    }

    private void UpdatePromotionTimeLabel(long countdown)
    {
        _countdownLabel.text = TimeUtil.Format(countdown, "HH:mm:ss");
    }
    #endregion

    #region SupportCell logic
    /// <summary>
    /// Reuses children by enumeration position, not by key as the chest list does. A null value
    /// hides its slot, and a missing child is appended from the support item prefab.
    /// </summary>
    private void UpdateSupportList()
    {
        Dictionary<int, ShopSupportVO> supportVos = _viewModel.GetSupportes();
        int banner1Children = _supportBanner.transform.childCount;
        int i = 0;
        foreach (var supportCard in supportVos)
        {
            GameObject listItem = (i >= banner1Children) ? UnityEngine.Object.Instantiate(_supportItem, _supportBanner.transform, false).gameObject : _supportBanner.transform.GetChild(i).gameObject;
            ShopSupportVO supportValue = supportCard.Value;
            if (supportValue != null)
            {
                listItem.gameObject.SetActive(true);
                ShopSupportCard shopSupportCard = listItem.GetComponent<ShopSupportCard>();
                if (shopSupportCard == null)
                    shopSupportCard = listItem.AddComponent<ShopSupportCard>();
                shopSupportCard.Initialize();
                shopSupportCard.UpdatePrafab(supportCard.Value);
                shopSupportCard.callback = OpenSupportCardDetailView;
            }
            else
            {
                listItem.gameObject.SetActive(false);
            }
            i++;
        }
    }

    /// <summary>
    /// Sends the show event to the shop module first, then sets the trigger object on the support
    /// detail view taken from the view manager.
    /// </summary>
    private void OpenSupportCardDetailView(ShopSupportCard selectedSupportCard, ShopSupportVO supportVo)
    {
        APIGame.moduleManager.DispaterEventToModule("ShopModule", "ShopSupportCardDetailModule_show", supportVo);
        APIGame.viewManager.GetView<ShopSupportDetailView>().triggerGameObject = selectedSupportCard.gameObject;
    }
    #endregion

    #region bottom test
    /// <summary>
    /// Each red point mirrors one view model query. The index argument is ignored; Refresh passes
    /// -1, and the click events pass their own value.
    /// </summary>
    private void UpdateActiveRedPointButton(int index)
    {
        if (APIGame.viewModelManager.shopViewModel.HasNewPromotion())
        {
            _activeRedPoint.SetActive(true);
        }
        else
        {
            _activeRedPoint.SetActive(false);
        }
    }
    private void UpdateCompareRedPoint(int index)
    {
        if (APIGame.viewModelManager.shopViewModel.HasNewCompareChest())
        {
            _compareRedPoint.SetActive(true);
        }
        else
        {
            _compareRedPoint.SetActive(false);
        }
    }

    private void UpdateDiamondRedPoint(int index)
    {
        _diamondRedPoint.SetActive(_viewModel.HasNewCrystalPromotion());
    }
    #endregion

    /// <summary>
    /// After a drag ends, ChangeSelectedBtn runs each second while the content keeps moving.
    /// OnEndDragTime stops a second tick from starting while one is already running.
    /// </summary>
    private void OnEndDrag(GameObject go, object o)
    {
        if (OnEndDragTime == 0)
        {
            OnEndDragTime = TickUtil.TickPerSecond(ChangeSelectedBtn);
        }
    }

    /// <summary>
    /// Scroll-wheel input updates the selected tab at once instead of through the tick.
    /// </summary>
    private void OnScroll(GameObject go, object o)
    {
        ChangeSelectedBtn();
    }

    /// <summary>
    /// When the content has moved since the last call, measures the absolute GetDistance of each
    /// content child from index 1. Inactive children get 100000, so an active child always wins.
    /// IndexOf picks the first minimum as the tab index: for example, distances 120, 4 and 30
    /// select tab 1. When nothing has moved, the tick stops and OnEndDragTime is reset so the next
    /// drag can start a new one.
    /// </summary>
    private void ChangeSelectedBtn()
    {
        float contentY = _content.localPosition.y;
        if (contentY != _contentY)
        {
            List<float> distList = new List<float>();
            int len = _content.childCount;

            for (int i = 1; i < len ; i++)
            {
                GameObject go = _content.GetChild(i).gameObject;
                if (go.activeSelf)
                {
                    float d = GetDistance(go);
                    distList.Add(Math.Abs(d));
                }
                else {
                    distList.Add(100000);
                }
            }

            float min = distList.Min();
            int index = distList.IndexOf(min);
            _tabBtnBar.SelectBtn(index);
            _selectedIndex = index;
           
        }
        else
        {
            TickUtil.StopPerSecondTick(ChangeSelectedBtn);
            OnEndDragTime = 0;
        }

        _contentY = contentY;
        
    }

    /// <summary>
    /// Stops only the compare countdown tick, clears the remembered crystal card and tells the
    /// header to change its top buttons.
    /// </summary>
    public override void OnExit()
    {
        base.OnExit();
        currentBuyCrystal = null;
        TickUtil.StopPerSecondTick(UpdateCompareTime);
        APIGame.viewManager.GetView<HeaderView>().ChangeTopBtnFromShop(true);
    }

    /// <summary>
    /// Each subscription here has a matching removal in RemoveListener, and the two must stay in
    /// step. ChangeHandler rebuilds everything. BuyGoodsChange and LotteryTicketChange rebuild only
    /// the daily deals and the welfare cells.
    /// </summary>
    public override void AddListener()
    {
        base.AddListener();
        _viewModel.ChangeHandler += Refresh;
        UIEventTrigger.Get(_countdownBg).onClick = OnCrystalCountdownClick;
        UIEventTrigger.Get(_cardInfoButton).onClick = OnCardInfoClick;
        UIEventTrigger.Get(_monthCardsInfoButton).onClick = OnMonthCardInfoClick;
        _viewModel.OnBuyShopMercenaryCardChanged += OnBuyShopMercenaryCardChanged;
        _viewModel.BuyCrystalChanged += BuyCrystalChanged;
        _viewModel.ButIapPromotionEnd += ButIapPromotionEnd;
        _viewModel.BuyGoodsChange += UpdateCardList;
        _viewModel.LotteryTicketChange += UpdateWelfare;
        _viewModel.ActorChestOpened += ActorChestOpened;


        UIEventTrigger.Get(_scrollRect).onEndDrag = OnEndDrag;
        UIEventTrigger.Get(_scrollRect).onScroll = OnScroll;
    }

    /// <summary>
    /// Repeats the monthly card placement done in OnEnter, without the delay, then lets the monthly
    /// card view update its own UI.
    /// </summary>
    private void UpdateUI()
    {
        if (APIGame.viewModelManager.shopViewModel.bOpenPeersBuy)
        {
            if (GameData.actor.CheckSuperAdvancedMembership() && GameData.actor.GetSubscriptionDateLevel() == 360)
            {
                this.monthlyCardCell.transform.SetAsLastSibling();
                this._tabBtnBar.ChangeMonthlyBtnToLast();
            }
            else
            {
                this.monthlyCardCell.transform.SetSiblingIndex(4);
                this._tabBtnBar.ChangeMonthlyToIndex(3);
            }
        }
        else
        {
            if (GameData.actor.CheckSuperAdvancedMembership())
            {
                this.monthlyCardCell.transform.SetAsLastSibling();
                this._tabBtnBar.ChangeMonthlyBtnToLast();
            }
            else
            {
                this.monthlyCardCell.transform.SetSiblingIndex(4);
                this._tabBtnBar.ChangeMonthlyToIndex(3);
            }
        }
        this._shopMonthlyCardView.UpdateUI();
    }
    /// <summary>
    /// Undoes AddListener one for one; the click and scroll handlers are set to null instead of
    /// removed.
    /// </summary>
    public override void RemoveListener()
    {
        base.RemoveListener();
        _viewModel.ChangeHandler -= Refresh;
        UIEventTrigger.Get(_countdownBg).onClick = null;
        UIEventTrigger.Get(_cardInfoButton).onClick = null;
        UIEventTrigger.Get(_monthCardsInfoButton).onClick = null;
        _viewModel.OnBuyShopMercenaryCardChanged -= OnBuyShopMercenaryCardChanged;
        _viewModel.BuyCrystalChanged -= BuyCrystalChanged;
        _viewModel.ButIapPromotionEnd -= ButIapPromotionEnd;
        _viewModel.BuyGoodsChange -= UpdateCardList;
        _viewModel.LotteryTicketChange -= UpdateWelfare;
        _viewModel.ActorChestOpened -= ActorChestOpened;

        UIEventTrigger.Get(_scrollRect).onEndDrag = null;
        UIEventTrigger.Get(_scrollRect).onScroll = null;
    }

    private void OnCrystalCountdownClick(GameObject obj)
    {
        UIUtils.ShowAlertTipWindow(APIGame.LOC_TEXT("RULES_SHOP_EXTRA_GEMS"));
    }

    /// <summary>
    /// Shows the subscription rules as a vertical tip anchored to the clicked object.
    /// </summary>
    private void OnMonthCardInfoClick(GameObject obj)
    {
        TipsManager.TipsData td = new TipsManager.TipsData();
        td.trigger = obj;
        td.direction = TipsDirection.VERTICAL;
        td.data = APIGame.LOC_TEXT("RULES_SUBSCRIPTION");
        APIGame.tipsManager.ShowTips<TipsClickView>(td);
    }

    /// <summary>
    /// Opening a chest only asks the view model to refresh the dashboard.
    /// </summary>
    private void ActorChestOpened()
    {
        _viewModel.RefreshDashboard();
    }

    /// <summary>
    /// Rebuilds all promotion banners and the compare chest, whichever promotion ended.
    /// </summary>
    public void ButIapPromotionEnd(int promotionId)
    {
       UpdatePromotionPackAndCard();
    }

    // Buys what the monthly card info view shows: 1 the membership, 2 the monthly card.
    public void BuyMonthlyCard(int monthlyCardType)
    {
        if (monthlyCardType == 1)
        {
            _viewModel.BuyMembership();
        }
        else if (monthlyCardType == 2)
        {
            _viewModel.BuyMonthlyCard();
        }
    }

    /// <summary>
    /// Updates the monthly card's visibility before the tab states are read from it, then places
    /// the cell and the tab and refreshes the card view.
    /// </summary>
    public void MonthlyCardChange()
    {
        UpdateMonthlyCard();
        SetTabBarBtnActive();
        this.UpdateUI();
    }
}
