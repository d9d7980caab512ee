/*
 * Dialog that shows three membership offers as selectable cards, lists the perks of one membership
 * tier, and starts a purchase of the selected offer. InitComponent binds widgets by fixed indexes
 * into uiComponents. RefreshData and the premium-plus button both go through UpdateUI. UpdateUI
 * chooses the low or high tier, and ShowMembershipUI then reloads the offer list and rebuilds the
 * perk rows from a pool. Card selection, the offer list and the tier override are shared fields,
 * so Init must run before RefreshData. AddListener and RemoveListener are paired, and OnExit
 * resets the jump parameters and returns pooled rows.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class SubscriptionView : MiddleDialog
{
    public const string UI_RES_NAME = "SubscriptionPanel";

    private UIText _chaoduojiacheng;

    private UIText _getText;
    private UIText _moreText;
    private UIText _subscribeText;
    private UIButton _closeButton;
    private UIButton _buyButton;
    private UIButton _infoButton;
    private UIButton _downButton;
    private UnityEngine.UI.Image _tagImage;

    private UnityEngine.UI.ScrollRect _scrollRect;
    private GameObject _membershipItemTpl;

    /// <summary>
    /// Offer bought by OnBuyButton; ImgSelect sets it to the entry of CurShopMembershipVo at the
    /// highlighted card's index.
    /// </summary>
    private ShopMembershipVO _shopMembershipVO;

    private UIText _descText;
    private UIText _hotText;
    private UIText _item1TitleText;
    private UIText _item1DescText;
    private UIText _item2TitleText;
    private UIText _item2PriceText;
    private UIText _item3TitleText;
    private UIText _item3PriceText;

    List<UnityEngine.UI.Image> _itemList;
    /// <summary>
    /// Card currently drawn as highlighted; ImgSelect compares against it to skip redundant
    /// restyling.
    /// </summary>
    GameObject _curSelectObj;

    private int _subscriptionLevel;

    private List<ShopMembershipVO> _curShopMembershipVO;
    /// <summary>
    /// The setter also writes the same list into the shop view model, so every reassignment here
    /// keeps the two in step.
    /// </summary>
    public List<ShopMembershipVO> CurShopMembershipVo { get { return _curShopMembershipVO; } private set { _curShopMembershipVO = value; APIGame.viewModelManager.shopViewModel.CurShopMembershipList = _curShopMembershipVO; } }

    private int _index;
    private MembershipParams _membershipParams;

    //member premium plus
    private UnityEngine.UI.Image _memberTagImg;
    private UIText _memberTagDescText;
    private UIText _buyPremiumBtnText;
    private UIText _superValueText1;
    private UIText _superValueText2;
    private UIText _superValueText3;
    private UIButton _buyPremiumBtn;

    /// <summary>
    /// -1 means no override; 1 or 2 forces the low or high tier in ShowMembershipUI.
    /// ClickBuyPremiumPlus sets it, and InitComponent and RefreshData reset it.
    /// </summary>
    private int showItemTag;

    public override void Init()
    {
        base.Init();

        InitComponent();
    }

    private void InitComponent()
    {
        ResetUseDefaultData();
        // The card texts below read indexes 0, 1 and 2, so this list needs at least three offers.
        CurShopMembershipVo = GameData.actor.GetCurMembershipList();
        //表头中部
        _chaoduojiacheng = uiComponents.texts[0] as UIText;
        _chaoduojiacheng.text = APIGame.LOC_TEXT("SHOP_SUBSCRIPTION_08");
        _descText = uiComponents.texts[1] as UIText;
        _descText.text = APIGame.LOC_TEXT("SHOP_SUBSCRIPTION_09");
        //热销
        _hotText = uiComponents.texts[2] as UIText;
        _hotText.text = APIGame.LOC_TEXT("SHOP_SUBSCRIPTION_12");
        _getText = uiComponents.texts[3] as UIText;
        _getText.text = APIGame.LOC_TEXT("SHOP_SUBSCRIPTION_07");
        _moreText = uiComponents.texts[4] as UIText;
        _moreText.text = APIGame.LOC_TEXT("MONTHLYCARD_006");
        _subscribeText = uiComponents.texts[5] as UIText;
        _subscribeText.text = APIGame.LOC_TEXT("SHOP_MONTHLYCARD_023");

        //item1
        _item1TitleText = uiComponents.texts[6] as UIText;
        _item1TitleText.text = APIGame.LOC_TEXT("SHOP_SUBSCRIPTION_08");
        _item1DescText = uiComponents.texts[7] as UIText;
        _item1DescText.text = APIGame.LOC_TEXT("SHOP_SUBSCRIPTION_10", GameData.GetSubscriptPeriodDay(), CurShopMembershipVo[0].displayText);
        //item2
        _item2TitleText = uiComponents.texts[8] as UIText;
        _item2TitleText.text = APIGame.LOC_TEXT("SHOP_MONTH_CARD_02");
        _item2PriceText = uiComponents.texts[9] as UIText;
        _item2PriceText.text = CurShopMembershipVo[1].displayText;
        //item3
        _item3TitleText = uiComponents.texts[10] as UIText;
        _item3TitleText.text = APIGame.LOC_TEXT("SHOP_SUBSCRIPTION_11");
        _item3PriceText = uiComponents.texts[11] as UIText;
        _item3PriceText.text = CurShopMembershipVo[2].displayText;

        //底部
        _closeButton = uiComponents.buttons[0] as UIButton;
        _buyButton = uiComponents.buttons[1] as UIButton;
        _infoButton = uiComponents.buttons[2] as UIButton;
        _downButton = uiComponents.buttons[3] as UIButton;
        //右上角提示
        _memberTagImg = uiComponents.images[4];
        _memberTagDescText = uiComponents.texts[12] as UIText;
        _buyPremiumBtnText = uiComponents.texts[13] as UIText;
        _superValueText1 = uiComponents.texts[14] as UIText;
        _superValueText2 = uiComponents.texts[15] as UIText;
        _superValueText3 = uiComponents.texts[16] as UIText;
        _buyPremiumBtn = uiComponents.buttons[4] as UIButton;
        UIEventTrigger.Get(_buyPremiumBtn).onClick = ClickBuyPremiumPlus;

        _scrollRect = uiComponents.scrollRects[0];

        _membershipItemTpl = uiComponents.objs[0];

        if (_itemList == null)
        {
            _itemList = new List<UnityEngine.UI.Image>();
        }

        // Card images in this order correspond to offers 0, 1 and 2 of CurShopMembershipVo.
        _itemList.Add(uiComponents.images[0]);
        _itemList.Add(uiComponents.images[1]);
        _itemList.Add(uiComponents.images[2]);

        _curSelectObj = _itemList[0].gameObject;

        // Click handlers are bound only for cards that have a matching offer, bounded by both
        // counts.
        for (int i = 0; i < CurShopMembershipVo.Count && i < _itemList.Count; i++)
        {
            UIEventTrigger.Get(_itemList[i]).onClick = (go) => { ImgSelect(go); };
        }

        // _curSelectObj is already card 0, so this call only sets _shopMembershipVO to offer 0 and
        // returns before any restyling.
        ImgSelect(_curSelectObj);

        _tagImage = uiComponents.images[3];
    }

    /// <summary>
    /// Finds the clicked card's index and takes the offer at that index. If the card differs from
    /// the current one, it resets every scale to 1, gives the old card the normal sprite, and
    /// scales the new card to 1.1 with the highlight sprite. Example: clicking card 2 while card 0
    /// is selected picks offer 2, unhighlights card 0 and enlarges card 2.
    /// </summary>
    private void ImgSelect(GameObject go)
    {
        for (int i = 0; i < _itemList.Count; i++)
        {
            if (go == _itemList[i].gameObject)
            {
                _shopMembershipVO = CurShopMembershipVo[i];
                break;
            }
        }

        // The offer lookup above still runs for the already selected card, which rebinds it after
        // CurShopMembershipVo has been replaced.
        if (_curSelectObj == go)
            return;

        for (int i = 0; i < _itemList.Count; i++)
        {
            _itemList[i].transform.localScale = Vector3.one;
        }

        UIUtils.SetSprite(_curSelectObj.GetComponent<UnityEngine.UI.Image>(), "subscription_normal");

        go.transform.localScale = new Vector3(1.1f, 1.1f, 1.1f);
        _curSelectObj = go;
        UIUtils.SetSprite(go.GetComponent<UnityEngine.UI.Image>(), "subscription_hight");
    }

    public override void RefreshData(object data)
    {
        base.RefreshData(data);

        // Any refresh drops a tier override left by the premium-plus button.
        ResetUseDefaultData();
        // An int payload is a card index, which is selected before UpdateUI so the layout is built
        // with that choice.
        if (data is System.Int32)
        {
            ImgSelect(_itemList[(int)data].gameObject);
            UpdateUI();
        }
        //超会跳转
        else if (data is MembershipParams)
        {
            // Stored both here and on GameData; OnExit resets both to NONE.
            _membershipParams = (MembershipParams)data;
            GameData.membershipParams = _membershipParams;
            UpdateUI();
        }
        else
        {
            UpdateUI();
        }

        // UpdateUI may have swapped the offer list, so the selection is re-read from the new list.
        // Non-int payloads fall back to card 0.
        ImgSelect(_itemList[data is System.Int32 ? (int)data : 0].gameObject);
    }

    private void ResetUseDefaultData()
    {
        showItemTag = -1;
    }

    /// <summary>
    /// Switches the perk view to the other tier. If the first offer has membershipId 1 the override
    /// becomes 2, and if it has 2 the override becomes 1; any other id leaves the override
    /// unchanged. The resulting showItemTag is honored inside ShowMembershipUI.
    /// </summary>
    private void ClickBuyPremiumPlus(GameObject go)
    {
        if (CurShopMembershipVo == null)
            return;

        //普通会员->超级会员
        //馈赠会员->土豪会员
        if (CurShopMembershipVo[0].iapMembership.membershipId == 1)
        {
            //普通会员
            showItemTag = 2;
        }
        else if (CurShopMembershipVo[0].iapMembership.membershipId == 2)
        {
            //超级会员
            showItemTag = 1;
        }
        UpdateUI();
    }

    /// <summary>
    /// Re-enables the buy button, then picks a tier. With jump parameters, a condition level of 1
    /// shows the low tier and anything else shows the high tier. Without them, subscription level 0
    /// shows the low tier and any other level shows the high tier. Example: level 1 with no
    /// parameters shows the high tier with an active buy button.
    /// </summary>
    private void UpdateUI()
    {
        _subscriptionLevel = GameData.actor.GetCurSubscriptionLevel();
        _subscribeText.gameObject.SetActive(Payment.MembershipIsSubscription());
        //默认
        _buyButton.gameObject.GetComponent<UnityEngine.UI.Image>().material = APIGame.uiDefaultMaterial;
        _buyButton.interactable = true;
        _getText.text = APIGame.LOC_TEXT("SHOP_MONTH_CARD_05");
        if (_membershipParams != MembershipParams.NONE)
        {
            int toShowTag = GameUtil.ConditionMembershipLevel(_membershipParams);
            //普通
            if (toShowTag == 1)
            {
                ShowMembershipUI(true);
            }
            else
            {
                //超级
                ShowMembershipUI(false);
            }
        }
        else
        {
            if (_subscriptionLevel == 0)
            {
                //非会员界面
                ShowMembershipUI(true);
            }
            else if (_subscriptionLevel == 1)
            {
                //普通
                ShowMembershipUI(false);
            }
            else
            {
                ShowMembershipUI(false);
            }
        }

        // Runs after the defaults above so that, at level 2 or higher, it greys out and disables
        // the buy button and swaps its label.
        if (_subscriptionLevel >= 2)
        {
            _buyButton.gameObject.GetComponent<UnityEngine.UI.Image>().material = APIGame.uiDefaultGreyMaterial;
            _buyButton.interactable = false;
            _getText.text = APIGame.LOC_TEXT("SHOP_MONTHLYCARD_014");
        }
    }

    /// <summary>
    /// bLow selects tier 1 and otherwise tier 2, and a set showItemTag overrides the argument. The
    /// method sets the header tag and premium button label, rebuilds perk rows, reloads the offer
    /// list for the tier, and refreshes the three cards.
    /// </summary>
    private void ShowMembershipUI(bool bLow)
    {
        if (showItemTag != -1)
        {
            CurShopMembershipVo = GameData.actor.GetCurMembershipList(showItemTag);
            if (showItemTag == 1)
            {
                bLow = true;
            }
            else if (showItemTag == 2)
            {
                bLow = false;
            }
        }

        int toShowTag;
        if (bLow)
        {
            toShowTag = 1;
            _buyPremiumBtnText.text = APIGame.LOC_TEXT("BUTTON_047"); //超级会员
            UIUtils.SetSprite(_memberTagImg, "member_low_icon");
            _memberTagDescText.text = APIGame.LOC_TEXT("WELFARE_12"); //优惠
        }
        else
        {
            toShowTag = 2;
            _buyPremiumBtnText.text = APIGame.LOC_TEXT("BUTTON_048"); //土豪会员
            UIUtils.SetSprite(_memberTagImg, "member_advance_icon");
            _memberTagDescText.text = APIGame.LOC_TEXT("WELFARE_13");  //多礼
        }

        //默认展开
        bool defaultContentRangeLoitte;
        // Each row is an icon sprite name, a description, and a rights type.
        List<Tuple<string, string, ShopViewModel.RightsType>> welfareList = APIGame.viewModelManager.shopViewModel.GetSubscriptWelfare(toShowTag, out defaultContentRangeLoitte);
        // Returns the previous rows to the pool first, so repeated refreshes don't stack duplicate
        // rows.
        GameObjectPool.ClearObject(_membershipItemTpl);

        for (int i = 0; i < welfareList.Count; i++)
        {
            defaultContentRangeLoitte = defaultContentRangeLoitte && i == 0;
            Tuple<string, string, ShopViewModel.RightsType> welfare = welfareList[i];
            PoolItem item = GameObjectPool.GetObject(_membershipItemTpl);
            // worldPositionStays false keeps the template's local layout values under the scroll
            // content.
            item.obj.transform.SetParent(_scrollRect.content.transform, false);
            UIComponents components = item.obj.GetComponent<UIComponents>() as UIComponents;

            UnityEngine.UI.Image icon = components.images[0];
            // An empty sprite name hides the icon instead of showing a blank image.
            if (!string.IsNullOrEmpty(welfare.First))
            {
                icon.gameObject.SetActive(true);
                UIUtils.SetSprite(icon, welfare.First);
            }
            else
            {
                icon.gameObject.SetActive(false);
            }

            UIText desc = components.texts[0] as UIText;
            if (desc)
            {
                desc.text = welfare.Second;
                // Forces the fitter to recompute the text height right away for the new
                // description.
                desc.gameObject.GetComponent<UnityEngine.UI.ContentSizeFitter>().SetLayoutVertical();
            }

            item.obj.SetActive(true);
        }

        // A normalized position of 1 puts the list at its top after rebuilding.
        _scrollRect.verticalNormalizedPosition = 1;
        // The list is reassigned through the property, so the shop view model receives the tier's
        // offers too.
        CurShopMembershipVo = !bLow ? GameData.actor.GetCurMembershipList(2) : GameData.actor.GetCurMembershipList(1);

        // A subscription-type first offer on the low tier gets the promotional header, tag and
        // period text. Every other case shows a plain title with the price and hides both.
        if (bLow && CurShopMembershipVo[0].topupOption.IsSubscription())
        {
            _tagImage.gameObject.SetActive(true);
            _item1TitleText.text = APIGame.LOC_TEXT("SHOP_SUBSCRIPTION_08");
            _item1DescText.text = APIGame.LOC_TEXT("SHOP_SUBSCRIPTION_10", GameData.GetSubscriptPeriodDay(), CurShopMembershipVo[0].displayText);
            _chaoduojiacheng.gameObject.SetActive(true);
            _tagImage.gameObject.SetActive(true);
        }
        else
        {
            _item1TitleText.text = APIGame.LOC_TEXT("SHOP_SUBSCRIPTION_13");
            _item1DescText.text = CurShopMembershipVo[0].displayText;
            _chaoduojiacheng.gameObject.SetActive(false);
            _tagImage.gameObject.SetActive(false);
        }
        _item2PriceText.text = CurShopMembershipVo[1].displayText;
        _item3PriceText.text = CurShopMembershipVo[2].displayText;

        // Each card's extra-value text comes from misc data keyed by that offer's iapMembership
        // id.
        _superValueText1.text = APIGame.LOC_TEXT_N(GameData.GetIapMembershioMisc(CurShopMembershipVo[0].iapMembership.id));
        _superValueText2.text = APIGame.LOC_TEXT_N(GameData.GetIapMembershioMisc(CurShopMembershipVo[1].iapMembership.id));
        _superValueText3.text = APIGame.LOC_TEXT_N(GameData.GetIapMembershioMisc(CurShopMembershipVo[2].iapMembership.id));

        //显示按钮
        if (!CurShopMembershipVo[0].topupOption.IsSubscription() && !GameData.actor.CheckMembership())
        {
            _buyPremiumBtn.gameObject.SetActive(true);
        }
        else
        {
            _buyPremiumBtn.gameObject.SetActive(false);
        }
    }

    public override void AddListener()
    {
        base.AddListener();
        // The premium-plus button is bound in InitComponent instead, so it is not cleared in
        // RemoveListener.
        UIEventTrigger.Get(_closeButton).onClick = Close;
        UIEventTrigger.Get(_buyButton).onClick = OnBuyButton;
        UIEventTrigger.Get(_infoButton).onClick = OnSubscriptionInfoButton;
        UIEventTrigger.Get(_downButton).onClick = OnDownButtonClick;

        //当启动购买流程时关闭界面
        NotificationCenter.GetInstance().AddObserver("NOTICE_START_BUY_MONTHLY_CARD", OnStartBuyNotice);
    }

    public override void RemoveListener()
    {
        base.RemoveListener();
        UIEventTrigger.Get(_closeButton).onClick = null;
        UIEventTrigger.Get(_buyButton).onClick = null;
        UIEventTrigger.Get(_infoButton).onClick = null;
        UIEventTrigger.Get(_downButton).onClick = null;

        // The same handler must be removed here so a closed dialog no longer receives
        // purchase-start notices.
        NotificationCenter.GetInstance().RemoveObserver("NOTICE_START_BUY_MONTHLY_CARD", OnStartBuyNotice);
    }

    private void OnSubscriptionInfoButton(GameObject go)
    {
        TipsManager.TipsData data = new TipsManager.TipsData();
        data.trigger = go;
        data.direction = TipsDirection.VERTICAL;
        data.data = APIGame.LOC_TEXT("RULES_SUBSCRIPTION");
        APIGame.tipsManager.ShowTips<TipsClickView>(data);
    }

    public override void OnExit()
    {
        base.OnExit();
        // Clearing the parameters makes the next open choose its tier from the subscription level
        // alone.
        _membershipParams = MembershipParams.NONE;
        GameData.membershipParams = _membershipParams;
        // Returns the pooled perk rows when the dialog exits.
        GameObjectPool.ClearObject(_membershipItemTpl);
    }

    void OnStartBuyNotice(Notice nt)
    {
        Close(null);
    }

    void OnBuyButton(GameObject obj)
    {
        // Does nothing when the selected offer's membershipId equals the player's current
        // subscription level.
        if (_shopMembershipVO.iapMembership.membershipId == GameData.actor.GetCurSubscriptionLevel())
            return;

        // Re-reads the offer for the highlighted card from the current list, so the purchase uses
        // the latest offer data.
        ImgSelect(_curSelectObj);

        // A non-subscription tier-2 purchase while CheckLowMembership returns true goes through a
        // confirmation window, with the purchase passed as its callback.
        if (_shopMembershipVO.iapMembership.membershipId == 2 && !_shopMembershipVO.topupOption.IsSubscription()
            && GameData.actor.CheckLowMembership())
        {
            UIUtils.ShowToDoWindow(APIGame.LOC_TEXT("SHOP_SUBSCRIPTION_23"), () =>
             {
                 BuyMembershipReal();
             });
        }
        else
        {
            BuyMembershipReal();
        }
    }

    private void BuyMembershipReal()
    {
        APIGame.viewModelManager.shopViewModel.BuyMembership(_shopMembershipVO);
    }

    private void OnDownButtonClick(GameObject obj)
    {
        RectTransform rectTrans = _scrollRect.content.GetComponent<RectTransform>();
        // Tweens the content's anchored Y to 200 units above its current local Y over 0.2 seconds.
        // This moves the content up and reveals lower rows.
        _scrollRect.content.DOAnchorPosY(rectTrans.localPosition.y + 200, 0.2f);
    }

    public override void OnEnterComplete()
    {
        base.OnEnterComplete();
    }
}
