/*
 * Shows the shop's membership subscription panel: a header, up to three subscription cards that
 * can be bought, and a scrolling list of benefit rows. InitComponent wires the components and
 * handlers, then calls UpdateUI. UpdateUI reads the actor's subscription level, builds the low or
 * higher tier through ShowMembershipUI and sets each card's buy button state. The upgrade button
 * can override the tier through showItemTag, and ResetUseDefaultData clears it. A card's buy
 * button passes the purchase through ClickBuySubscription to the shop view model, and a payment
 * event greys or re-enables the buttons.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// InitComponent must run before RefreshView or UpdateUI, because both use the card list and the UI
/// references it fills in.
/// </summary>
public class ShopMonthlyCardView : MonoBehaviour
{
    UIComponents uiComponents;

    GameObject _platinum;
    GameObject _crystal;

    Image _droppingGoldImage;

    UIText _platinumText;
    UIText _ptMoneyText;
    UIText _ptDescriableText;
    UIText _subscribeText;
    UIText _ptFirstText;
    UIText _ptFirstAward;

    UIButton _infoButton1;

    IconText _memberShopCutNum;
    Image _ptImage;
    Image _ptSelected;
    Image _memberShipImage;
    Image _ptCutImage;

    GameObject _plLayout;
    GameObject _ptFirstBuy;

    UIText _crystalText;
    UIText _crlMoneyText;
    UIText _crDescriableText;
    UIText _crystalNumText;
    UIText _crFirstText;
    UIText _crFirstAward;

    UIButton _infoButton2;

    IconText _crCutNumText;
    Image _crImage;
    Image _crSelected;
    Image _crystalIconImage;
    Image _cutImage;

    GameObject _crFirstBuy;

    Button _subscriptionInfoButton;

    public bool isMembership;
    public bool isMonthlyCard;
    Money _dayCrystal;
    int _dayCount;

    private ShopMonthlyCardVO _shopMonthlyCardVO;
    private List<ShopMembershipVO> _curShopMembershipVO;
    /// <summary>
    /// The private setter also pushes the list into shopViewModel.CurShopMembershipList.
    /// ShowMembershipUI can assign it twice in one refresh, and the view model keeps whichever list
    /// was assigned last.
    /// </summary>
    public List<ShopMembershipVO> CurShopMembershipVo
    {
        get { return _curShopMembershipVO; }
        private set {
            _curShopMembershipVO = value;
            APIGame.viewModelManager.shopViewModel.CurShopMembershipList = _curShopMembershipVO;
        } 
    }
    private int _subscriptionLevel;
    private List<SubscriptionItem> _subscriptionItemScript;

    private UIText _headTitleText;
    private UIText _infoText;
    private UIButton _infoBtn;
    private ScrollRect _scrollRect;
    private GameObject _membershipItemTpl_one;
    private UIButton _restoreBtn;
    private UIButton _buyPremiumBtn;
    private UIButton _tipInfoBtn;
    private UIButton _openPeersBuyTestBtn;
    private UIText _restoreBtnText;
    private UIText _buyPremiumBtnText;
    private UIText _tipInfoText;
    private UIText _monthlyCardTime;

    /// <summary>
    /// A value of -1 means the tier follows the subscription level. Any other value is a
    /// Payment.MembershipID that forces that tier.
    /// </summary>
    private int showItemTag;
    /// <summary>
    /// clickCount counts taps on the test button within one timer window, and _timeId holds that
    /// timer so it can clear itself.
    /// </summary>
    private int clickCount;
    private long _timeId;

    private UIButton _openSubscriptionDetialBtn1;

    public void InitComponent()
    {
        ResetUseDefaultData();

        uiComponents = GetComponent<UIComponents>();

        // Every uiComponents index here must match the order in which the prefab lists its scroll
        // rects, objects, images, buttons and texts.
        _scrollRect = uiComponents.scrollRects[0];
        _membershipItemTpl_one = uiComponents.objs[0];

        _droppingGoldImage = uiComponents.images[0];

        if (_subscriptionItemScript == null)
        {
            _subscriptionItemScript = new List<SubscriptionItem>();
        }
        // Exactly three cards are created. ShowMembershipUI binds them in this list order, from
        // the end of the membership list backwards.
        _subscriptionItemScript.Add(uiComponents.objs[1].AddComponent<SubscriptionItem>());
        _subscriptionItemScript.Add(uiComponents.objs[2].AddComponent<SubscriptionItem>());
        _subscriptionItemScript.Add(uiComponents.objs[3].AddComponent<SubscriptionItem>());

        _infoBtn = uiComponents.buttons[0] as UIButton;
        _restoreBtn = uiComponents.buttons[1] as UIButton;
        _buyPremiumBtn = uiComponents.buttons[2] as UIButton;
        _tipInfoBtn = uiComponents.buttons[3] as UIButton;
        _openPeersBuyTestBtn = uiComponents.buttons[4] as UIButton;

        _headTitleText = uiComponents.texts[0] as UIText;
        _infoText = uiComponents.texts[1] as UIText;
        _restoreBtnText = uiComponents.texts[2] as UIText;
        _buyPremiumBtnText = uiComponents.texts[3] as UIText;
        _tipInfoText = uiComponents.texts[4] as UIText;
        _monthlyCardTime = uiComponents.texts[5] as UIText;

        _infoText.text = APIGame.LOC_TEXT("SHOP_MONTHLYCARD_023");
        _restoreBtnText.text = APIGame.LOC_TEXT("BUTTON_044");
        _tipInfoText.text = APIGame.LOC_TEXT("SHOP_SUBSCRIPTION_26");

        UIEventTrigger.Get(_restoreBtn).onClick = (go) => { GameUtil.Restore(); };
        UIEventTrigger.Get(_buyPremiumBtn).onClick = ClickBuyPremiumPlus;
        UIEventTrigger.Get(_tipInfoBtn).onClick = ClickTipInfo;

        UIEventTrigger.Get(_openPeersBuyTestBtn).onClick = OpenPeersBuyClick;

        // The restore button is wired but starts hidden.
        _restoreBtn.gameObject.SetActive(false);

        // On iPhone X layouts the background image moves 72 units right. Each call to
        // InitComponent moves it again.
        if(APIGame.viewManager.isIphoneX)
        {
            var v3 = _droppingGoldImage.transform.localPosition;
            v3.x += 72.0f;
            _droppingGoldImage.transform.localPosition = v3;
        }

        // The first build happens before the payment listener is registered, so all buttons start
        // from UpdateUI's state.
        UpdateUI();

        // When the "MEMBERSHIP_DURING_PAYMENT" event fires, MembershipPurchaseCancel greys or
        // restores the card and premium buttons for the duration of a payment.
        superFunction.SuperFunction.Instance.AddEventListener(APIGame.Instance().gameObject, "MEMBERSHIP_DURING_PAYMENT",
            new superFunction.SuperFunction.SuperFunctionCallBack1<bool>(MembershipPurchaseCancel));
    }

    /// <summary>
    /// 打开福利解释界面
    /// </summary>
    /// <param name="go"></param>
    void OpenSubscriptionDetialClick(GameObject go)
    {
        APIGame.viewManager.ShowView<SubscriptionDetialView>();
    }

    /// <summary>
    /// 打开内购测试入口
    /// </summary>
    /// <param name="go"></param>
    void OpenPeersBuyClick(GameObject go)
    {
        // Only the first tap of a burst starts the timer, and every tap raises clickCount. When
        // the timer fires, five or more taps toggle bOpenPeersBuy. For example, six quick taps
        // flip the flag once, while four taps change nothing, and either way the count is reset.
        if (0 == clickCount)
        {
            _timeId = Utils.SetInterval(() =>
            {
                // The interval clears itself on its first run, so it acts as a one-shot delay.
                Utils.ClearTimeout(_timeId);
                if (clickCount >= 5)
                {
                    APIGame.viewModelManager.shopViewModel.bOpenPeersBuy = !APIGame.viewModelManager.shopViewModel.bOpenPeersBuy;
                }

                Log.Debug("==================>> ClickCount: " + clickCount);
                clickCount = 0;

                // Re-enabling every card before UpdateUI lets the new flag value start from a
                // clean state. With the flag on, UpdateUI only touches some cards.
                if (_subscriptionItemScript != null)
                {
                    foreach (var subItem in _subscriptionItemScript)
                    {
                        subItem.SetBtnState(true);
                    }
                }
                UpdateUI();
            }, 1);
        }
        clickCount++;
    }

    void ResetUseDefaultData()
    {
        // Clears the tier override, enables any cards that already exist and cancels the tap
        // counter's bookkeeping. The timer id is dropped, not cleared.
        showItemTag = -1;
        if (_subscriptionItemScript != null)
        {
            foreach (var subItem in _subscriptionItemScript)
            {
                subItem.SetBtnState(true);
            }
        }
        clickCount = 0;
        _timeId = 0;
    }

    void ClickBuyPremiumPlus(GameObject go)
    {
        // The early return leaves the tier unchanged when no membership list has been loaded yet.
        if (CurShopMembershipVo == null)
        {
            return;
        }

        // Switches the forced tier to whichever tier the first listed membership is not. If that
        // id matches neither tier, showItemTag keeps its old value.
        if (CurShopMembershipVo[0].iapMembership.membershipId == (int)Payment.MembershipID.HigherMambership)
        {
            showItemTag = (int)Payment.MembershipID.Mambership;
        }
        else if (CurShopMembershipVo[0].iapMembership.membershipId == (int)Payment.MembershipID.Mambership)
        {
            showItemTag = (int)Payment.MembershipID.HigherMambership;
        }

        UpdateUI();
    }

    void ClickTipInfo(GameObject go)
    {
        string tipStr;

        // The tip text depends on the store channel: Apple, Google, or a fallback for any other
        // channel.
        if (GameConfig.Channel.isApple)
        {
            tipStr = APIGame.LOC_TEXT_N("SHOP_SUBSCRIPTION_27");
        }
        else if (GameConfig.Channel.isGoogle)
        {
            tipStr = APIGame.LOC_TEXT_N("SHOP_SUBSCRIPTION_28");
        }
        else
        {
            tipStr = APIGame.LOC_TEXT_N("SHOP_SUBSCRIPTION_29");
        }

        // The text is shown through the check-in module's rule popup, sent as the
        // "checkInRuleModule_show" event.
        APIGame.moduleManager.DispaterEventToModule("CheckInModule", "checkInRuleModule_show", tipStr);
    }

    /// <summary>
    /// Reads a nested UIComponents on objs[0]. Texts 7 to 13 show configured bonus values with a
    /// "+" prefix, and two of them also get a "%" suffix.
    /// </summary>
    void InitPlatinum()
    {
        _platinum = uiComponents.objs[0];
        UIComponents com = _platinum.GetComponent<UIComponents>();
        var epDesText = com.texts[7];
        var ekDesText = com.texts[8];
        var idDesText = com.texts[9];
        var wipandText = com.texts[10];
        var wcDesText = com.texts[11];
        var gabDesText = com.texts[12];
        var freeDesText = com.texts[13];

        epDesText.text = "+" + ConfigValue.GetMembershipExtraDonationLimit() + "%";
        ekDesText.text = "+" + ConfigValue.GetMembershipExtraMineFreeChallenges();
        idDesText.text = "+" + ConfigValue.GetSkipAdGetGold();
        wipandText.text = "+" + ConfigValue.GetMembershipExtraDonationLimit() + "%";
        wcDesText.text = "+" + ConfigValue.GetMembershipExtraEntrustWorker();
        gabDesText.text = "+" + ConfigValue.GetGuildMonthCardRewardPiont();
        freeDesText.text = "+" + ConfigValue.GetEndlesswarFastRaid();

        _platinumText = com.texts[0] as UIText;
        _platinumText.text = APIGame.LOC_TEXT("SHOP_MONTHLYCARD_010");
        _ptMoneyText = com.texts[1] as UIText;
        _ptDescriableText = com.texts[2] as UIText;
        _subscribeText = com.texts[3] as UIText;
        _subscribeText.text = APIGame.LOC_TEXT("SHOP_MONTHLYCARD_023");
        _ptFirstText = com.texts[4] as UIText;
        _ptFirstAward = com.texts[5] as UIText;
        _ptFirstText.text = APIGame.LOC_TEXT("SHOP_MONTHLYCARD_029");
        _ptFirstAward.text = "+500";
        _memberShopCutNum = com.texts[6] as IconText;
        _memberShopCutNum.StyleType = UITextStyleType.NumText_5;
        _memberShopCutNum.text = APIGame.LOC_TEXT_N("SHOP_MONTHLYCARD_028");

        _ptImage = com.images[0];
        _ptSelected = com.images[1];
        _ptCutImage = com.images[2];

        _plLayout = com.objs[1];
        _ptFirstBuy = com.objs[2];

        _infoButton1 = com.buttons[0] as UIButton;

        // _memberShipImage and _ptCutImage both refer to images[2].
        _memberShipImage = com.images[2];

        _subscriptionInfoButton = com.buttons[2];
    }

    void InitCrystal()
    {
        _crystal = uiComponents.objs[1];
        UIComponents com = _crystal.GetComponent<UIComponents>();
        _crystalText = com.texts[0] as UIText;
        _crystalText.text = APIGame.LOC_TEXT("SHOP_MONTHLYCARD_011");
        _crlMoneyText = com.texts[3] as UIText;

        _crDescriableText = com.texts[2] as UIText;
        _crDescriableText.text = APIGame.LOC_TEXT("SHOP_MONTHLYCARD_013");

        _crCutNumText = com.texts[1] as IconText;
        _crCutNumText.StyleType = UITextStyleType.NumText_5;
        _crCutNumText.text = APIGame.LOC_TEXT_N("SHOP_MONTHLYCARD_024");

        _crImage = com.images[0];
        _crSelected = com.images[1];

        _crystalIconImage = com.images[2];
        _cutImage = com.images[3];
        _crystalNumText = com.texts[4] as UIText;
        _crFirstText = com.texts[5] as UIText;
        _crFirstText.text = APIGame.LOC_TEXT("SHOP_MONTHLYCARD_029");
        _crFirstAward = com.texts[6] as UIText;
        _crFirstAward.text = "+500";

        // The daily reward and duration come from the monthly card data. The reward's amount fills
        // the "+N" text, and its currency's tiny icon fills the image.
        _dayCrystal = DataHelper.GetIapMonthlyCard().rewardPerDay;
        _dayCount = DataHelper.GetIapMonthlyCard().duration;

        _crystalNumText.text = "+" + _dayCrystal.amount;
        UIUtils.SetSprite(_crystalIconImage, _dayCrystal.currency.resource.tinyIcon);

        _crFirstBuy = com.objs[2];

        _infoButton2 = com.buttons[0] as UIButton;
    }
    /// <summary>
    /// 打开订阅界面
    /// </summary>
    /// <param name="go"></param>
    void ClickBuyMembership(GameObject go)
    {
        APIGame.viewManager.ShowView<SubscriptionView>();
    }


    public void RefreshView()
    {
        // Unlike a plain UpdateUI, this first clears the tier override and the tap counter, so the
        // panel returns to the tier that matches the subscription level.
        ResetUseDefaultData();
        _subscriptionLevel = GameData.actor.GetCurSubscriptionLevel();
        UpdateUI();
    }
    public void UpdateUI()
    {
        _subscriptionLevel = GameData.actor.GetCurSubscriptionLevel();

        var btnState = true;
        // Level 0 shows the low tier, and any other level shows the higher tier. showItemTag can
        // still override this inside ShowMembershipUI.
        if (_subscriptionLevel == 0)
        {
            ShowMembershipUI(true);
        }
        else
        {
            ShowMembershipUI(false);
        }
        // At level 2 or above every card's buy button is disabled. For example, level 1 gives the
        // higher tier with buttons enabled, and level 2 gives the higher tier with buttons greyed.
        if (_subscriptionLevel >= 2)
        {
            btnState = false;
        }
        foreach (var subItem in _subscriptionItemScript)
        {
            // With the test flag on, only cards whose duration matches the actor's subscription
            // date level are updated. The other cards keep their previous state.
            if (APIGame.viewModelManager.shopViewModel.bOpenPeersBuy)
            {
                BuySubscriptionBtnState(subItem, btnState);
            }
            else
            {
                subItem.SetBtnState(btnState);
            }
        }
    }

    /// <summary>
    /// 用于内购测试，找某天订阅时间
    /// </summary>
    /// <param name="sub"></param>
    /// <param name="btnState"></param>
    void BuySubscriptionBtnState(SubscriptionItem sub, bool btnState)
    {
        // Date level 360 updates every card, and date level 7 updates only 7-day cards. Any other
        // level updates 30-day and 7-day cards. Cards that are not bound yet report duration 0, so
        // they are skipped unless the level is 360.
        if (GameData.actor.GetSubscriptionDateLevel() != 360)
        {
            if (GameData.actor.GetSubscriptionDateLevel() == 7)
            {
                if (sub.GetDuration() == 7)
                {
                    sub.SetBtnState(btnState);
                }
            }
            else
            {
                if (sub.GetDuration() == 30 || sub.GetDuration() == 7)
                {
                    sub.SetBtnState(btnState);
                }
            }
        }
        else
        {
            sub.SetBtnState(btnState);
        }
    }

    void MembershipPurchaseCancel(int _index, bool disable)
    {
        // disable true greys every card and the premium button, and false makes them all clickable
        // again.
        foreach (var subItem in _subscriptionItemScript)
        {
            subItem.SetBtnState(!disable);
        }
        SetBuyPremiumBtnState(!disable);
    }

    /// <summary>
    /// The parameter as named means enabled: true makes the button interactable with the default
    /// material, and false greys it.
    /// </summary>
    void SetBuyPremiumBtnState(bool disable)
    {
        _buyPremiumBtn.interactable = disable;
        if (disable)
        {
            _buyPremiumBtn.gameObject.GetComponent<Image>().material = APIGame.uiDefaultMaterial;
        }
        else
        {
            _buyPremiumBtn.gameObject.GetComponent<Image>().material = APIGame.uiDefaultGreyMaterial;
        }
    }

    void ShowMembershipUI(bool bLow)
    {
        // The default list is loaded first so the info button and cards have data even when no
        // override applies.
        CurShopMembershipVo = GameData.actor.GetCurMembershipList();

        _infoBtn.gameObject.SetActive(Payment.MembershipIsSubscription());

        // 如果点击了购买升级后需要显示的界面
        if (showItemTag != -1)
        {
            CurShopMembershipVo = GameData.actor.GetCurMembershipList(showItemTag);
            if (showItemTag == (int)Payment.MembershipID.Mambership)
            {
                bLow = true;
            }
            else if (showItemTag == (int)Payment.MembershipID.HigherMambership)
            {
                bLow = false;
            }
        }

        // membershipType picks which tier's benefits GetSubscriptWelfare returns for the scrolling
        // rows.
        var membershipType = 0;
        if (bLow)
        {
            membershipType = (int)Payment.MembershipID.Mambership;
            _headTitleText.text = APIGame.LOC_TEXT("SHOP_SUBSCRIPTION_19");
            _buyPremiumBtnText.text = APIGame.LOC_TEXT("BUTTON_047");
            UIUtils.SetSprite(_droppingGoldImage, "diamond_bg");
        }
        else
        {
            membershipType = (int)Payment.MembershipID.HigherMambership;
            _headTitleText.text = APIGame.LOC_TEXT("SHOP_SUBSCRIPTION_20");
            _buyPremiumBtnText.text = APIGame.LOC_TEXT("BUTTON_048");
            UIUtils.SetSprite(_droppingGoldImage, "gold_bg");
        }

        // When the list is not empty, its first entry decides the info button's visibility,
        // replacing the earlier MembershipIsSubscription setting. Only App Store subscriptions
        // show it.
        if (CurShopMembershipVo != null && CurShopMembershipVo.Count > 0)
        {
            var shopMembershipVo = CurShopMembershipVo[0];
            if (shopMembershipVo.subscribeType == (int)Payment.SubscribeType.Appstore)
            {
                _infoBtn.gameObject.SetActive(true);
            }
            else
            {
                _infoBtn.gameObject.SetActive(false);
            }
        }

        bool firstFlag;
        var items = APIGame.viewModelManager.shopViewModel.GetSubscriptWelfare(membershipType, out firstFlag);
        // Cards are filled from the end of the list. With a list of three entries, card 0 gets
        // entry 2 and card 2 gets entry 0. Extra entries beyond three are ignored, and unused
        // cards keep their earlier binding.
        for (int i = 0, count = CurShopMembershipVo.Count; (i < count) && (i < _subscriptionItemScript.Count); i++)
        {
            var shopMembershipVo = CurShopMembershipVo[CurShopMembershipVo.Count - 1 - i];
            _subscriptionItemScript[i].InitUI(shopMembershipVo, ClickBuySubscription, bLow);
        }

        // The pooled rows for this template are cleared before the list is rebuilt, so repeated
        // refreshes reparent fresh rows under the scroll content.
        GameObjectPool.ClearObject(_membershipItemTpl_one);
        for (var i = 0; i < items.Count; i++)
        {
            firstFlag = firstFlag && (i == 0);

            var rights = items[i];
            var item = GameObjectPool.GetObject(_membershipItemTpl_one);
            item.obj.transform.SetParent(_scrollRect.content.transform, false);
            UIComponents com = item.obj.GetComponent<UIComponents>();
            var image = com.images[0];
            // Each benefit is a pair: First is an optional sprite name, where an empty value hides
            // the icon, and Second is the row text.
            if (!string.IsNullOrEmpty(rights.First))
            {
                image.gameObject.SetActive(true);
                UIUtils.SetSprite(image, rights.First);
            }
            else
            {
                image.gameObject.SetActive(false);
            }
            var text = com.texts[0] as UIText;
            if (text != null)
            {
                text.text = rights.Second;
                // The size fitter is asked to redo its vertical layout right after the text
                // changes, so the row height follows the new text.
                text.gameObject.GetComponent<ContentSizeFitter>().SetLayoutVertical();
            }
            item.obj.SetActive(true);

            // Tapping any benefit row opens the subscription detail view.
            UIEventTriggerInScrollRect.Get(item.obj).onClick = OpenSubscriptionDetialClick;
        }

        // Resets the scroll view to the top after each rebuild.
        _scrollRect.verticalNormalizedPosition = 1;

        // The premium button appears only when membership is not a subscription and the actor
        // holds no membership.
        if (!Payment.MembershipIsSubscription() && !GameData.actor.CheckMembership())
        {
            _buyPremiumBtn.gameObject.SetActive(true);
        }
        else
        {
            _buyPremiumBtn.gameObject.SetActive(false);
        }

        // The monthly card countdown text is always hidden here. RefreshLastTime shows and updates
        // it separately.
        _monthlyCardTime.gameObject.SetActive(false);
    }

    /// <summary>
    /// 月卡的时间倒计时
    /// </summary>
    void RefreshLastTime()
    {
        // Remaining time is the subscription expiry minus server time, both in milliseconds. At
        // zero or below, the per-second tick stops and the label is hidden.
        long remainedTime = GameData.actor.membership.subscription.expireTime - TimeUtil.ServerMilliseconds;
        TimeSpan diff = TimeSpan.FromMilliseconds(remainedTime);
        if (remainedTime <= 0)
        {
            TickUtil.StopPerSecondTick(RefreshLastTime);
            _monthlyCardTime.gameObject.SetActive(false);
        }
        // Whole days are shown rounded up by one. For example, 36 hours remaining gives Days 1,
        // which is displayed as 2.
        _monthlyCardTime.text = APIGame.LOC_TEXT("SHOP_SUBSCRIPTION_30", diff.Days + 1);
    }

    /// <summary>
    /// 立即获取，开始下单
    /// </summary>
    /// <param name="shopVo"></param>
    public void ClickBuySubscription(ShopMembershipVO shopVo)
    {
        // A confirmation window appears first when buying a higher-tier membership that is not a
        // subscription while the actor holds the low tier. The purchase only goes ahead from the
        // window's confirm callback.
        if (shopVo.iapMembership.membershipId == (int)Payment.MembershipID.HigherMambership 
            && !shopVo.topupOption.IsSubscription() && GameData.actor.CheckLowMembership())
        {
            UIUtils.ShowToDoWindow(APIGame.LOC_TEXT("SHOP_SUBSCRIPTION_23"), () =>
            {
                BuyMembershipReal(shopVo);
            });
        }
        else
        {
            BuyMembershipReal(shopVo);
        }
    }

    void BuyMembershipReal(ShopMembershipVO shopVo)
    {
        // All purchases go through the shop view model. The "MEMBERSHIP_DURING_PAYMENT" event then
        // reports the payment state back to this view.
        APIGame.viewModelManager.shopViewModel.BuyMembership(shopVo);
    }

    /// <summary>
    /// 退出的时候清空GameObjectPool缓存
    /// </summary>
    public void OnExit()
    {
        // Releases this template's pooled rows when the view closes.
        GameObjectPool.ClearObject(_membershipItemTpl_one);
    }

    /// <summary>
    /// Only the number text is held. Both overloads set its style first and then its content.
    /// </summary>
    public class DescriableItem : CustormComponent
    {
        public IconText numText;
        protected override void InitComponent()
        {
            base.InitComponent();
            numText = uiComponents.texts[1] as IconText;
        }

        public void UpdatePrefab(string text1, string text2, UITextStyleType style)
        {
            numText.StyleType = style;
            numText.text = text2;
        }

        public void UpdatePrefab(string text1, long num, string image, UITextStyleType style)
        {
            numText.StyleType = style;
            // Builds inline image markup followed by the signed number. For example, num 20 with
            // an icon name gives that icon followed by "+20" at 0.8 scale.
            numText.text = StringUtils.fmt("<img src=$<1> scale=0.8/>$<2>", image, "+" + num);
        }
    }

    //--------------------------------------------可订阅会员组件
    public class SubscriptionItem : MonoBehaviour
    {
        /// <summary>
        /// 立即获取按钮
        /// </summary>
        private UIButton _getBtn;
        
        /// <summary>
        /// 点击查看会员福提示按钮
        /// </summary>
        private UIButton _infoBtn;
        private UIText _titleText;

        /// <summary>
        /// 订阅天数文字
        /// </summary>
        private UIText _dateText;
        private UIText _getBtnText;
        private UIText _priceText;
        //本地化替换
        private UIText _specialText;
        /// <summary>
        /// 订阅类型背景卡片
        /// </summary>
        private Image _cardImage;
        /// <summary>
        /// 订阅天数Image文字
        /// </summary>
        private Image _dayImage;

        /// <summary>
        /// 是否可点击状态
        /// </summary>
        private bool _interactable;

        private ShopMembershipVO _vo;



        /// <summary>
        /// Rebinds the card to a membership entry on every refresh, looking up its child components
        /// again each time.
        /// </summary>
        public void InitUI(ShopMembershipVO shopVo, Action<ShopMembershipVO> callBack, bool bLowMember)
        {
            _vo = shopVo;
            UIComponents com = GetComponent<UIComponents>();
            _titleText = com.texts[0] as UIText;
            _dateText = com.texts[1] as UIText;
            _dateText.text = APIGame.LOC_TEXT("SHOP_MONTHLYCARD_005");
            _getBtnText = com.texts[2] as UIText;
            _getBtnText.text = APIGame.LOC_TEXT("SHOP_SUBSCRIPTION_07");
            _priceText = com.texts[3] as UIText;
            _specialText = com.texts[4] as UIText;
            UIUtils.SetFixFontSize(_priceText);
            _cardImage = com.images[0];
            _dayImage = com.images[1];
            _getBtn = com.buttons[0] as UIButton;
            _infoBtn = com.buttons[1] as UIButton;

            // Each rebind resets the card to clickable, and UpdateUI then applies the level-based
            // state.
            _interactable = true;

            // The buy handler calls back only while _interactable is true, so a greyed card
            // ignores taps even though the handler stays assigned.
            UIEventTriggerInScrollRect.Get(_getBtn).onClick = (go) =>
            {
                if (callBack != null && _interactable)
                {
                    callBack(shopVo);
                }
            };

            UIEventTriggerInScrollRect.Get(_infoBtn).onClick = (go) =>
            {
                APIGame.viewManager.ShowView<SubscriptionDetialView>();
            };

            // The card background follows the tier being shown, not the entry's own membership id.
            if (bLowMember)
            {
                UIUtils.SetSprite(_cardImage, "member_low");
            }
            else
            {
                UIUtils.SetSprite(_cardImage, "member_advance");
            }

            // The extra caption is looked up by the membership entry's id.
            _specialText.text = APIGame.LOC_TEXT_N(GameData.GetIapMembershioMisc(_vo.iapMembership.id));

            // Only 7-day cards have special text for low-tier subscriptions, showing the
            // subscription period in days and a wrapped price. Any other 7-day card uses the plain
            // button label and price. 30-day and 360-day cards set only title, day image and
            // price, and other durations leave those fields as before.
            if (shopVo.iapMembership.duration == 7)
            {
                _titleText.text = APIGame.LOC_TEXT("SHOP_SUBSCRIPTION_16");
                UIUtils.SetSprite(_dayImage, "member_day7");
                if (bLowMember && shopVo.topupOption.IsSubscription())
                {
                    _getBtnText.text = APIGame.LOC_TEXT_N("SHOP_SUBSCRIPTION_33", GameData.GetSubscriptPeriodDay());
                    _priceText.text = APIGame.LOC_TEXT_N("SHOP_SUBSCRIPTION_21", shopVo.displayText);
                }else
                {
                    _getBtnText.text = APIGame.LOC_TEXT("SHOP_SUBSCRIPTION_07");
                    _priceText.text = shopVo.displayText;
                }
                
            }
            else if (shopVo.iapMembership.duration == 30)
            {
                _titleText.text = APIGame.LOC_TEXT("SHOP_SUBSCRIPTION_17");
                UIUtils.SetSprite(_dayImage, "member_day30");
                _priceText.text = shopVo.displayText;
            }
            else if (shopVo.iapMembership.duration == 360)
            {
                _titleText.text = APIGame.LOC_TEXT("SHOP_SUBSCRIPTION_18");
                UIUtils.SetSprite(_dayImage, "member_day360");
                _priceText.text = shopVo.displayText;
            }
        }

        /// <summary>
        /// 获取当前项订阅天数
        /// </summary>
        /// <returns></returns>
        public int GetDuration()
        {
            // Returns 0 for a card with no bound entry, so duration filters skip it.
            if (_vo == null || _vo.iapMembership == null)
            {
                return 0;
            }

            return _vo.iapMembership.duration;
        }

        public void SetBtnState(bool bInteractable)
        {
            // Does nothing until InitUI has found the button, so calls made before binding do not
            // record any state.
            if (_getBtn == null || _getBtn.gameObject == null)
            {
                return;
            }

            _interactable = bInteractable;
            if (_getBtn == null)
            {
                return;
            }
            _getBtn.interactable = bInteractable;
            if (_interactable)
            {
                _getBtn.gameObject.GetComponent<Image>().material = APIGame.uiDefaultMaterial;
            }
            else
            {
                _getBtn.gameObject.GetComponent<Image>().material = APIGame.uiDefaultGreyMaterial;
            }
        }
    }

}
