/*
 * Shows a dialog listing the benefits of one of two monthly card types and offers a buy button for
 * it. Init binds the widgets by index, and RefreshData turns the card type into a list of (sprite
 * name, localized text) rows and fills the scroll view with pooled copies of a row template. The
 * buy button hands the stored type to the shop view, and a buy-start notice closes the dialog.
 * OnExit passes the row template back to the pool.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 月卡说明详情
/// </summary>
public class MonthlyCardInfoView : MiddleDialog
{
    public const string UI_RES_NAME = "MonthlyCardInfoPanel";

    //----------------------------------------------------------------------------

    // 月卡名称
    private Text _titleText;

    // 按钮文本
    private Text _buyButtonText;

    // 购买按钮
    private Button _buyButton;

    // 关闭按钮
    private Button _closeButton;

    // 月卡权益模板
    private GameObject _itemTpl;

    // 滚动区
    private ScrollRect _scrollRect;

    // 月卡类型
    private int _monthlyCardType;

    // 月卡权益列表1
    private List<Tuple<string, string>> _monthlyCardRights1;

    // 月卡权益列表2
    private List<Tuple<string, string>> _monthlyCardRights2;
    //----------------------------------------------------------------------------

    public MonthlyCardInfoView()
    {
    }

    //----------------------------------------------------------------------------

    public override void Init()
    {
        base.Init();

        InitComponent();
    }

    private void InitComponent()
    {
        // The indices must match the order in the prefab's UIComponents: buttons[0] closes,
        // buttons[1] buys, texts[0] is the title and texts[1] is the buy label.
        _closeButton = uiComponents.buttons[0];

        _titleText = uiComponents.texts[0];
        _buyButtonText = uiComponents.texts[1];
        _buyButton = uiComponents.buttons[1];
        _scrollRect = uiComponents.scrollRects[0];
        _itemTpl = uiComponents.objs[0];

        _buyButtonText.text = APIGame.LOC_TEXT("SHOP_MONTH_CARD_05");

        UIEventTrigger.Get(_closeButton).onClick = Close;
        UIEventTrigger.Get(_buyButton).onClick = OnBuyButton;
    }

    public override void RefreshData(object data)
    {
        base.RefreshData(data);

        // Only types 1 and 2 are handled. Any other value leaves the list empty and the title and
        // buy button unchanged.
        _monthlyCardType = Utils.CheckInt(data);

        bool showFirstBuyMonthlyCardIcon = false;
        List<Tuple<string, string>> monthlyCardRights = new List<Tuple<string, string>>();

        // Type 1 hides the buy button when CheckMembership is true. Type 2 hides it when
        // CheckMonthlyCard is true.
        if (_monthlyCardType == 1)
        {
            if (GameData.actor.FirstBuyMonthlyCard())
            {//检查首次购买的红利
                showFirstBuyMonthlyCardIcon = true;
                monthlyCardRights.Add(Tuple.Create("monthly_card_rights_icon_8", APIGame.LOC_TEXT("SHOP_MONTHLYCARD_050")));
            }
            monthlyCardRights.Add(Tuple.Create("monthly_card_rights_icon_2", APIGame.LOC_TEXT("SHOP_MONTHLYCARD_044")));
            monthlyCardRights.Add(Tuple.Create("monthly_card_rights_icon_1", APIGame.LOC_TEXT("SHOP_MONTHLYCARD_045")));
            monthlyCardRights.Add(Tuple.Create("monthly_card_rights_icon_5", APIGame.LOC_TEXT("SHOP_MONTHLYCARD_046")));
            monthlyCardRights.Add(Tuple.Create("monthly_card_rights_icon_3", APIGame.LOC_TEXT("SHOP_MONTHLYCARD_047")));
            monthlyCardRights.Add(Tuple.Create("monthly_card_rights_icon_6", APIGame.LOC_TEXT("SHOP_MONTHLYCARD_048")));
            monthlyCardRights.Add(Tuple.Create("monthly_card_rights_icon_4", APIGame.LOC_TEXT("SHOP_MONTHLYCARD_049")));
            monthlyCardRights.Add(Tuple.Create("monthly_card_rights_icon_9", APIGame.LOC_TEXT("SHOP_MONTHLYCARD_052")));
            _titleText.text = APIGame.LOC_TEXT("SHOP_MONTHLYCARD_010");

            //如果没办月卡 则显示按钮
            _buyButton.gameObject.SetActive(!GameData.actor.CheckMembership());
        }
        else if (_monthlyCardType == 2)
        {
            if (GameData.actor.FirstBuyMonthlyCard())
            {//检查首次购买的红利
                showFirstBuyMonthlyCardIcon = true;
                monthlyCardRights.Add(Tuple.Create("monthly_card_rights_icon_8", APIGame.LOC_TEXT("SHOP_MONTHLYCARD_050")));
            }
            monthlyCardRights.Add(Tuple.Create("monthly_card_rights_icon_7", APIGame.LOC_TEXT("SHOP_MONTHLYCARD_051")));
            monthlyCardRights.Add(Tuple.Create("monthly_card_rights_icon_4", APIGame.LOC_TEXT("SHOP_MONTHLYCARD_049")));
            _titleText.text = APIGame.LOC_TEXT("SHOP_MONTHLYCARD_011");

            //如果没办月卡 则显示按钮
            _buyButton.gameObject.SetActive(!GameData.actor.CheckMonthlyCard());
        }

        for (int i = 0; i < monthlyCardRights.Count; ++i)
        {
            // Once i passes 0 the flag turns false and stays false, so only the first row can be
            // highlighted. It is highlighted only when the first-buy row was inserted. For type 2
            // with the first-buy bonus, icon_8 is yellow and icon_7 and icon_4 are gray. Without
            // the bonus, all rows are gray.
            showFirstBuyMonthlyCardIcon = showFirstBuyMonthlyCardIcon && (i == 0);

            Tuple<string, string> data2 = monthlyCardRights[i];
            // Rows are taken from the pool keyed by the template. OnExit hands that same template
            // to ClearObject.
            PoolItem poolItem = GameObjectPool.GetObject(_itemTpl);
            // Passing false keeps the template's local layout values under the scroll content.
            poolItem.obj.transform.SetParent(_scrollRect.content.transform, false);
            UIComponents item_Comps = poolItem.obj.GetComponent<UIComponents>();

            UIUtils.SetSprite(item_Comps.images[0], data2.First);
            UIText uiText = item_Comps.texts[0] as UIText;
            // If texts[0] is not a UIText, the cast yields null and the row shows only its icon.
            if (uiText)
            {
                uiText.text = data2.Second;
                uiText.StyleType = showFirstBuyMonthlyCardIcon ? UITextStyleType.YELLOW_SHADOW : UITextStyleType.GRAY_SHADOW;
            }
            // The row is activated only after its sprite and text are set.
            poolItem.obj.SetActive(true);
        }
    }

    public override void AddListener()
    {
        base.AddListener();

        // This must be removed with the same event name and handler in RemoveListener.
        NotificationCenter.GetInstance().AddObserver("NOTICE_START_BUY_MONTHLY_CARD", OnStartBuyNotice);
    }

    public override void RemoveListener()
    {
        base.RemoveListener();

        NotificationCenter.GetInstance().RemoveObserver("NOTICE_START_BUY_MONTHLY_CARD", OnStartBuyNotice);
    }

    public override void OnExit()
    {
        base.OnExit();

        GameObjectPool.ClearObject(_itemTpl);
    }

    //----------------------------------------------------------------------------

    private void OnStartBuyNotice(Notice nt)
    {
        // The handler expects a GameObject argument that the notice has no use for, so null is
        // passed.
        Close(null);
    }

    private void OnBuyButton(GameObject go)
    {
        // The shop view receives the card type stored by the last RefreshData.
        APIGame.viewManager.GetView<ShopTotalView>().BuyMonthlyCard(_monthlyCardType);
    }
}
