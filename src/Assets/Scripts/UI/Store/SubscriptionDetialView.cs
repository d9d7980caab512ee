/*
 * A big modal dialog that compares the benefits of two subscription tiers in a horizontal scroll
 * view. Init caches its widgets and builds the content once: it fills the fixed labels and asks
 * the shop view model for tier 1 and tier 2 benefits, placed in the left and right roots. OnEnter
 * resets the scroll to the top, sets the spacing for the screen type, shows the info button only
 * for subscription-style memberships, and hides the right column when the actor has no membership.
 * Up and down buttons tween the content by a third of its height, and the scroll listener shows
 * each button only while there is room to move that way.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;

public class SubscriptionDetialView : BigDialog
{
    public const string UI_RES_NAME = "SubscriptionDetialPanel";
    UIButton _infoBtn;
    UIButton _closeBtn;
    UIButton _downBtn;
    UIButton _upBtn;

    UIText _infoText;
    UIText _nameLowText;
    UIText _tipLowText;
    UIText _nameAdvText;
    UIText _tipAdvText;
    ScrollRect _scrollRect;
    GameObject _slider;
    GameObject _rightTitleItem;
    GameObject _rightInfoItem;
    GameObject _leftRoot;
    GameObject _rightRoot;
    private Vector3 _oldCloseBtnPos;
    private Vector3 _oldSliderPos;
    //--------生命周期------------//
    public override void Init()
    {
        base.Init();
        // The dialog type is set before the components are read and the content is built.
        viewParams.viewType = ViewType.MODAL_DIALOG_BIG;
        InitComponent();
        InitUI();
    }

    private void InitComponent()
    {
        _infoBtn = uiComponents.buttons[0] as UIButton;
        _closeBtn = uiComponents.buttons[1] as UIButton;
        _downBtn = uiComponents.buttons[2] as UIButton;
        _upBtn = uiComponents.buttons[3] as UIButton;

        _infoText = uiComponents.texts[0] as UIText;
        _nameLowText = uiComponents.texts[1] as UIText;
        _tipLowText = uiComponents.texts[2] as UIText;
        _nameAdvText = uiComponents.texts[3] as UIText;
        _tipAdvText = uiComponents.texts[4] as UIText;

        _scrollRect = uiComponents.scrollRects[0];
        _slider = uiComponents.objs[0];
        _rightTitleItem = uiComponents.objs[1];
        _rightInfoItem = uiComponents.objs[2];
        _leftRoot = uiComponents.objs[3];
        _rightRoot = uiComponents.objs[4];
    }

    public override void OnEnter()
    {
        base.OnEnter();
        // 1 is the top of the vertical range.
        _scrollRect.verticalNormalizedPosition = 1;

        if (APIGame.viewManager.isIphoneX)
        {
            // iPhone X layouts get wider spacing between the columns, 266 instead of 94.
            _scrollRect.content.GetComponent<HorizontalLayoutGroup>().spacing = 266;
        }
        else
        {
            _scrollRect.content.GetComponent<HorizontalLayoutGroup>().spacing = 94;
        }
        

        // Toggles the info button's parent, so any container around the button is hidden with it.
        _infoBtn.transform.parent.gameObject.SetActive(Payment.MembershipIsSubscription());

        if (!GameData.actor.CheckMembership())
        {
            _rightRoot.SetActive(false);
        }
        else
        {
            _rightRoot.SetActive(true);
        }
    }

    //--------监听------------//
    public override void AddListener()
    {
        base.AddListener();
        UIEventTrigger.Get(_infoBtn).onClick = this.OnInfoClick;
        UIEventTrigger.Get(_closeBtn).onClick = this.OnCloseClick;
        UIEventTrigger.Get(_downBtn).onClick = this.OnDownClick;
        UIEventTrigger.Get(_upBtn).onClick = this.OnUpClick;
        _scrollRect.onValueChanged.AddListener(this.DragScrollRect);
    }

    public override void RemoveListener()
    {
        base.RemoveListener();
        UIEventTrigger.Get(_infoBtn).onClick = null;
        UIEventTrigger.Get(_closeBtn).onClick = null;
        UIEventTrigger.Get(_downBtn).onClick = null;
        UIEventTrigger.Get(_upBtn).onClick = null;
        _scrollRect.onValueChanged.RemoveListener(this.DragScrollRect);
    }


    //--------定义函数------------//

    private void InitUI()
    {
        _infoText.text = APIGame.LOC_TEXT("SHOP_MONTHLYCARD_023");
        _nameLowText.text = APIGame.LOC_TEXT("SHOP_MONTHLYCARD_011");
        _tipLowText.text = APIGame.LOC_TEXT("SHOP_MONTHLYCARD_012");
        _nameAdvText.text = APIGame.LOC_TEXT("SHOP_MONTHLYCARD_010");
        _tipAdvText.text = APIGame.LOC_TEXT("SHOP_MONTHLYCARD_012");

        // Clears the pool for the info-item template before both columns take items from it.
        GameObjectPool.ClearObject(_rightInfoItem);
        bool showFreeCoins;
        // showFreeCoins is not used here; the second call simply overwrites it.
        var leftRights = APIGame.viewModelManager.shopViewModel.GetSubscriptWelfare(1, out showFreeCoins);
        CreateRightInfoItem(leftRights, _leftRoot);

        var rightRights = APIGame.viewModelManager.shopViewModel.GetSubscriptWelfare(2, out showFreeCoins);
        CreateRightInfoItem(rightRights, _rightRoot);
    }

    /// <summary>
    /// Title rows are cloned directly from the template rather than taken from the pool. The label
    /// is the UIText on the clone's second child.
    /// </summary>
    private void CreateRightTitleItem(string text, GameObject parent) 
    {
        var obj = GameObject.Instantiate(_rightTitleItem, parent.transform);
        obj.transform.GetChild(1).GetComponent<UIText>().text = text;
        obj.SetActive(true);
    }

    /// <summary>
    /// Sorts the benefits into three groups by RightsType, and any other type is dropped. Each
    /// group then gets a title row followed by its entries: resources, then daily tasks, then VIP.
    /// A title is added even when its group is empty.
    /// </summary>
    private void CreateRightInfoItem(List<Tuple<string, string, ShopViewModel.RightsType>> rights, GameObject parent)
    {
        var resList = new List<Tuple<string, string, ShopViewModel.RightsType>>();
        var taskList = new List<Tuple<string, string, ShopViewModel.RightsType>>();
        var vipList = new List<Tuple<string, string, ShopViewModel.RightsType>>();
        rights.ForEach(x=> {           
            if (x.Third == ShopViewModel.RightsType.RAPID_GET_RES)
            {
                resList.Add(x);
            }else if (x.Third == ShopViewModel.RightsType.RAPID_FINISH_DAY_TASH)
            {
                taskList.Add(x);
            }else if (x.Third == ShopViewModel.RightsType.ENJOY_VIP)
            {
                vipList.Add(x);
            }
        });

        System.Action<Tuple<string, string, ShopViewModel.RightsType>> InstantiateInfoEntry = entry =>
        {
            // Info rows come from the pool that InitUI cleared.
            var poolItem = GameObjectPool.GetObject(_rightInfoItem);
            var obj = poolItem.obj;

            // Passing false keeps the pooled row's local layout under its new parent.
            obj.transform.SetParent(parent.transform, false);
            var components = obj.GetComponent<UIComponents>();
            var image = components.images[0];
            // An empty icon name hides the image instead of setting a sprite.
            if (!string.IsNullOrEmpty(entry.First))
            {
                image.gameObject.SetActive(true);
                UIUtils.SetSprite(image, entry.First);
            }
            else
            {
                image.gameObject.SetActive(false);
            }

            var text = components.texts[0] as UIText;
            // The "as" cast yields null when the text is not a UIText, and such rows keep their
            // old text.
            if (text)
            {
                text.text = entry.Second;
                // Forces the ContentSizeFitter to resize the text now so the row height matches
                // its new content.
                text.gameObject.GetComponent<ContentSizeFitter>().SetLayoutVertical();
            }
            
            obj.SetActive(true);
        };

        CreateRightTitleItem(APIGame.LOC_TEXT("SHOP_SUBSCRIPTION_34"), parent);
        for (int i = 0; i < resList.Count; i++)
        {
            InstantiateInfoEntry(resList[i]);
        }

        CreateRightTitleItem(APIGame.LOC_TEXT("SHOP_SUBSCRIPTION_35"), parent);
        for (int i = 0; i < taskList.Count; i++)
        {
            InstantiateInfoEntry(taskList[i]);
        }

        CreateRightTitleItem(APIGame.LOC_TEXT("SHOP_SUBSCRIPTION_36"), parent);
        for (int i = 0; i < vipList.Count; i++)
        {
            InstantiateInfoEntry(vipList[i]);
        }
    }

    void OnInfoClick(GameObject go)
    {
        // The rules text appears as a vertical tooltip anchored to the clicked button.
        TipsManager.TipsData tipsData = new TipsManager.TipsData();
        tipsData.trigger = go;
        tipsData.direction = TipsDirection.VERTICAL;
        tipsData.data = APIGame.LOC_TEXT("RULES_SUBSCRIPTION");

        APIGame.tipsManager.ShowTips<TipsClickView>(tipsData);
    }

    void OnCloseClick(GameObject go)
    {
        this.Close();
    }

    void OnDownClick(GameObject go)
    {
        // Moves the content up by a third of its height over 0.3 s. For example, content 1200 high
        // at y 0 tweens to y 400.
        float toY = _scrollRect.content.localPosition.y + _scrollRect.content.GetHeight()/3;
        _scrollRect.content.DOAnchorPosY(toY,0.3f);
    }

    void OnUpClick(GameObject go)
    {
        // Same step in the other direction, moving back toward the top.
        float toY = _scrollRect.content.localPosition.y - _scrollRect.content.GetHeight() / 3;
        _scrollRect.content.DOAnchorPosY(toY, 0.3f);
    }

    void DragScrollRect(Vector2 val)
    {
        // val.y is the normalized vertical position, where 1 is the top. Up is shown at 0.9 or
        // below and down at 0.1 or above, so both show in between. At 0.95 only down is visible.
        _upBtn.gameObject.SetActive(val.y <= 0.9f);
        _downBtn.gameObject.SetActive(val.y >= 0.1f);
    }
}
