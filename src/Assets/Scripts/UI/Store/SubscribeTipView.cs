/*
 * A mid-size dialog offering or describing a membership subscription. Init caches its texts and
 * buttons and sets the fixed labels. RefreshData treats null data as manage mode, chooses how the
 * subscribe button looks and what it does, and stores the shop's current membership id. OnEnter
 * sets the title and description from the actor's membership parameters when they are nonzero, and
 * otherwise from that stored id. Close, privacy and terms handlers are set in AddListener and
 * cleared in RemoveListener; the subscribe handler is set in RefreshData.
 */
using UnityEngine;
using UnityEngine.UI;

public class SubscribeTipView : MiddleDialog
{
    public const string UI_RES_NAME = "SubscribeTipPanel";
    UIText _titleText;
    UIText _privicyText;
    UIText _termsText;
    UIText _describeText;
    UIText _subscribeText;
    UIButton _closeButton;
    UIButton _privicyButton;    
    UIButton _termsButton;
    UIButton _subscribeButton;

    /// <summary>
    /// Stays 0 until RefreshData runs. A value of 0 matches neither branch in OnEnter, which then
    /// leaves the title and description unchanged.
    /// </summary>
    int _subscriptLevel = 0;

    public override void Init()
    {
        base.Init();
        InitComponent();
    }

    private void InitComponent()
    {
        _titleText = uiComponents.texts[0] as UIText;
        _privicyText = uiComponents.texts[1] as UIText;
        _termsText = uiComponents.texts[2] as UIText;
        _describeText = uiComponents.texts[3] as UIText;
        _describeText.fixChinese = true;
        _subscribeText = uiComponents.texts[4] as UIText;
        _privicyButton = uiComponents.buttons[0] as UIButton;
        _termsButton = uiComponents.buttons[1] as UIButton;
        _closeButton = uiComponents.buttons[2] as UIButton;
        _subscribeButton = uiComponents.buttons[3] as UIButton;

        _titleText.text = APIGame.LOC_TEXT("SHOP_SUBSCRIPTION_01");
        _privicyText.text = APIGame.LOC_TEXT("SHOP_SUBSCRIPTION_02");
        _termsText.text = APIGame.LOC_TEXT("SHOP_SUBSCRIPTION_03");
        _subscribeText.text = APIGame.LOC_TEXT("SHOP_SUBSCRIPTION_05");
    }

    public override void OnEnter()
    {
        base.OnEnter();

        // A nonzero parameter is turned into a level: 1 gets the first tier's texts, and any other
        // level gets the second tier's.
        if( GameData.membershipParams != 0)
        {                        
            int level = GameUtil.ConditionMembershipLevel(GameData.membershipParams);
            if(level == 1)
            {
                _titleText.text = APIGame.LOC_TEXT("SHOP_SUBSCRIPTION_19");
                _describeText.text = APIGame.LOC_TEXT_N("SHOP_SUBSCRIPTION_22");
            }
            else                
            {
                _titleText.text = APIGame.LOC_TEXT("SHOP_SUBSCRIPTION_20");
                _describeText.text = APIGame.LOC_TEXT_N("SHOP_SUBSCRIPTION_04");
            }            
        }else{
            // Without membership parameters, the id saved by RefreshData picks the same text
            // pairs: 2 for the second tier, 1 for the first.
            if ((_subscriptLevel == 2))
            {
                _titleText.text = APIGame.LOC_TEXT("SHOP_SUBSCRIPTION_20");
                _describeText.text = APIGame.LOC_TEXT_N("SHOP_SUBSCRIPTION_04");
            }
            else if ((_subscriptLevel == 1))
            {
                _titleText.text = APIGame.LOC_TEXT("SHOP_SUBSCRIPTION_19");
                _describeText.text = APIGame.LOC_TEXT_N("SHOP_SUBSCRIPTION_22");
            }            
        }
    }

    /// <summary>
    /// In manage mode the button is restyled and then hidden. In purchase mode it is shown, and the
    /// highest tier gets a different label.
    /// </summary>
    void RefreshSubscribeButton(bool isManager,bool isHighest)
    {
        if (isManager)
        {
            UIUtils.SetSprite(_subscribeButton.GetComponent<Image>(), "button_009");
            _subscribeText.text = APIGame.LOC_TEXT("COMMON_SUBSCRIPTION_MANAGE");
            _subscribeButton.gameObject.SetActive(false);
        }
        else
        {
            UIUtils.SetSprite(_subscribeButton.GetComponent<Image>(), "button_011");
            _subscribeText.text = isHighest ? APIGame.LOC_TEXT("SHOP_SUBSCRIPTION_06") : APIGame.LOC_TEXT("SHOP_SUBSCRIPTION_05");
            _subscribeButton.gameObject.SetActive(true);
        }

        // The button is disabled only for a purchase at the highest tier. For example, isManager
        // false and isHighest true give interactable false, and every MaskableGraphic under the
        // button turns grey.
        var subscribeSwitch = isManager ? false : isHighest;
        _subscribeButton.interactable = !subscribeSwitch;
        var maskableGraphics = _subscribeButton.GetComponentsInChildren<MaskableGraphic>();
        if (subscribeSwitch)
        {
            for (int i = 0; i < maskableGraphics.Length; i++)
            {
                UIUtils.GreyImage(maskableGraphics[i]);
            }
        }
        else
        {
            for (int i = 0; i < maskableGraphics.Length; i++)
            {
                UIUtils.UnGreyImage(maskableGraphics[i]);
            }
        }
    }

    public override void RefreshData(object data)
    {
        base.RefreshData(data);
        // Null data means manage mode; otherwise data is expected to be the membership offer to
        // buy.
        bool isManager = data == null;

        bool isHighest;
        // When bOpenPeersBuy is set, the highest tier also needs a subscription date level of 360;
        // otherwise a super advanced membership is enough.
        if (APIGame.viewModelManager.shopViewModel.bOpenPeersBuy)
        {
            isHighest = GameData.actor.CheckSuperAdvancedMembership() &&
                        GameData.actor.GetSubscriptionDateLevel() == 360;
        }
        else
        {
            isHighest = GameData.actor.CheckSuperAdvancedMembership();
        }

        RefreshSubscribeButton(isManager, isHighest);
        if (isManager)
        {
            UIEventTrigger.Get(_subscribeButton).onClick = this.ClickSubscriptionManage;
        }
        else
        {
            UIEventTrigger.Get(_subscribeButton).onClick = this.ClickSubscribe;
        }

        // Stored after the button refresh. OnEnter reads this value when no membership parameters
        // are set.
        _subscriptLevel = APIGame.viewModelManager.shopViewModel.GetCurShopMembershipMembershiId();
    }

    public override void AddListener()
    {
        base.AddListener();
        UIEventTrigger.Get(_closeButton).onClick = this.Close;
        UIEventTrigger.Get(_privicyButton).onClick = this.ClickPrivicy;
        UIEventTrigger.Get(_termsButton).onClick = this.ClickTerms;
    }

    public override void RemoveListener()
    {
        base.RemoveListener();
        UIEventTrigger.Get(_closeButton).onClick = null;
        UIEventTrigger.Get(_privicyButton).onClick = null;
        UIEventTrigger.Get(_termsButton).onClick = null;
    }    

    private void ClickPrivicy(GameObject go)
    {        
        // Application.OpenURL hands the channel's privacy URL to the device, which opens it
        // outside the game.
        Application.OpenURL(GameConfig.Channel.privacyUrl);
    }

    private void ClickTerms(GameObject go)
    {
        Application.OpenURL(GameConfig.Channel.userTermUrl);
    }

    private void ClickSubscribe(GameObject go)
    {
        // The dialog closes before the purchase starts. The "as" cast yields null when data is not
        // a ShopMembershipVO.
        Close();
        APIGame.viewModelManager.shopViewModel.BuyMembership(data as ShopMembershipVO);
    }

    private void ClickSubscriptionManage(GameObject go)
    {
    }
}
