/*
 * Manages a bar of shop tab buttons that are children of one layout object and tracks one selected
 * index. Clicks go through BtnClick, which uses the button's sibling position as its index, moves
 * the selected look from the old index to the new one and raises ItemClick. OnButtonClick then
 * sends analytics and, for some tabs, shop events to ShopTotalView. SelectBtn changes the look
 * without raising ItemClick, and the two monthly-button methods reorder the children and then
 * click the tab that was selected again.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.UI;

public class TabBtnBar : CustormComponent
{
    /// <summary>
    /// Holds the layout children in sibling order; it must be rebuilt after any reorder because
    /// BtnClick indexes it by sibling index.
    /// </summary>
    public List<GameObject> _btns;
    /// <summary>
    /// Images from the component list; UpdateTabBarState toggles slots 0 and 4 from the shop's
    /// promotion flags.
    /// </summary>
    private Image[] _clocks;
    public Action<int> ItemClick;

    private UIButton _compareButton;
    private UIButton _activityButton;
    private UIButton _welfButton;
    private UIButton _monthlyButton;
    private UIButton _cardButton;
    private UIButton _treaseBoxButton;
    private UIButton _diamondsButton;
    private UIButton _staminaButton;
    private GameObject _layoutList;

    /// <summary>
    /// -1 means no tab is selected.
    /// </summary>
    private int _index = -1;
    /// <summary>
    /// The scale restored on a tab when it loses selection; the selected tab gets scale 1.
    /// </summary>
    private float _elementScale = 1f;

    protected override void InitComponent()
    {
        _compareButton = uiComponents.buttons[0] as UIButton;
        _activityButton = uiComponents.buttons[1] as UIButton;
        _welfButton = uiComponents.buttons[2] as UIButton;
        _monthlyButton = uiComponents.buttons[3] as UIButton;
        _cardButton = uiComponents.buttons[4] as UIButton;
        _treaseBoxButton = uiComponents.buttons[5] as UIButton;
        _diamondsButton = uiComponents.buttons[6] as UIButton;
        _staminaButton = uiComponents.buttons[7] as UIButton;
        _layoutList = uiComponents.objs[0];

        _btns = _layoutList.transform.GetChildrenObjects();
        _clocks = uiComponents.images;
        foreach (var item in _btns)
        {
            UIEventTrigger.Get(item).onClick = OnButtonClick;
        }

        // The EVENT_STOP_TAPTOVIEW game event selects the treasure box tab as if it had been
        // clicked, analytics included.
        Game.AddEventListener("EVENT_STOP_TAPTOVIEW", () =>
        {
            OnButtonClick(_treaseBoxButton.gameObject);
        });
    }

    /// <summary>
    /// Removes the selected look and forgets the selection, so the next click on any tab, including
    /// the same one, goes through.
    /// </summary>
    public void ResetIndex()
    {
        if (_index >= 0)
        {
            ChangeSelectedEffect(_btns[_index], _elementScale);
            ChangeSelectedBackgroundEffect(_btns[_index], false);
        }
        _index = -1;
    }

    public void ChangeMonthlyBtnToLast()
    {
        Transform curObj = null;
        if (_index >= 0)
        {
            // The child at the selected index is captured before the move, so the delayed click
            // can select that same tab at its new position.
            curObj = _layoutList.transform.GetChild(_index);
        }
        // Moving the monthly button shifts the sibling indices of the buttons after it, so _btns
        // is rebuilt. For example, with the monthly button at 3 of 8 and tab 5 selected, that tab
        // becomes child 4 and the delayed click selects index 4.
        _monthlyButton.transform.SetAsLastSibling();
        _btns = _layoutList.transform.GetChildrenObjects();
        if (curObj != null)
        {
            Utils.SetTimeout(() =>
            {
                OnButtonClick(curObj.gameObject);
            }, 0.2f);
        }
    }

    public void ChangeMonthlyToIndex(int index)
    {
        Transform curObj = null;
        if (_index >= 0)
        {
            curObj = _layoutList.transform.GetChild(_index);
        }
        // Same as ChangeMonthlyBtnToLast, except the monthly button moves to the given sibling
        // index and the click comes after 0.1 seconds.
        _monthlyButton.transform.SetSiblingIndex(index);
        _btns = _layoutList.transform.GetChildrenObjects();
        if (curObj != null)
        {
            Utils.SetTimeout(() =>
            {
                OnButtonClick(curObj.gameObject);
            }, 0.1f);
        }
    }

    private void OnButtonClick(GameObject go)
    {
        // Selection runs first. The compare, activity and diamonds tabs also save a shop
        // preference and dispatch an event to ShopTotalView, and each of the eight buttons sends
        // its own shop click action.
        BtnClick(go);
        if (_compareButton.gameObject == go)
        {
            APIGame.viewModelManager.shopViewModel.SaveCompareChestPrefs();
            superFunction.SuperFunction.Instance.DispatchEvent(APIGame.viewManager.GetView<ShopTotalView>().gameObject, "COMPARECHEST_BUTTON_CLICK");
            APIGame.ddnaManager.SendUserAction("shop", "click", "CompareChest", string.Empty, string.Empty);
        }
        else if (_activityButton.gameObject == go)
        {
            APIGame.viewModelManager.shopViewModel.SavePromotionPrefs();
            superFunction.SuperFunction.Instance.DispatchEvent(APIGame.viewManager.GetView<ShopTotalView>().gameObject, "PROMOTION_BUTTON_CLICK");
            APIGame.ddnaManager.SendUserAction("shop", "click", "ActivityButton", string.Empty, string.Empty);
        }
        else if (_welfButton.gameObject == go)
        {
            APIGame.ddnaManager.SendUserAction("shop", "click", "WelfareButton", string.Empty, string.Empty);
        }
        else if (_monthlyButton.gameObject == go)
        {
            APIGame.ddnaManager.SendUserAction("shop", "click", "MonthCardButton", string.Empty, string.Empty);
        }
        else if (_cardButton.gameObject == go)
        {
            APIGame.ddnaManager.SendUserAction("shop", "click", "CardsButton", string.Empty, string.Empty);
        }
        else if (_treaseBoxButton.gameObject == go)
        {
            APIGame.ddnaManager.SendUserAction("shop", "click", "TreasureBox", string.Empty, string.Empty);
        }
        else if (_diamondsButton.gameObject == go)
        {
            APIGame.viewModelManager.shopViewModel.SaveNewCrystalPromotion();
            superFunction.SuperFunction.Instance.DispatchEvent(APIGame.viewManager.GetView<ShopTotalView>().gameObject, "DIAMOND_BUTTON_CLICK");
            APIGame.ddnaManager.SendUserAction("shop", "click", "DiamondsButton", string.Empty, string.Empty);
        }
        else if (_staminaButton.gameObject == go)
        {
            APIGame.ddnaManager.SendUserAction("shop", "click", "StaminaButton", string.Empty, string.Empty);
        }
    }

    public void UpdateTabBarState()
    {
        _clocks[0].gameObject.SetActive(APIGame.viewModelManager.shopViewModel.HasPromotion());
        _clocks[4].gameObject.SetActive(APIGame.viewModelManager.shopViewModel.HasCrystalePromotion());
    }

    private void BtnClick(GameObject go)
    {
        // The index follows the current child order, not a fixed button slot. Clicking the
        // selected tab again does nothing, and ItemClick fires before _index is updated.
        int index = go.transform.GetSiblingIndex();
        if (index == _index)
        {
            return;
        }
        if (_index >= 0)
        {
            ChangeSelectedEffect(_btns[_index], _elementScale);
            ChangeSelectedBackgroundEffect(_btns[_index], false);
        }
        ChangeSelectedEffect(_btns[index], 1);
        ChangeSelectedBackgroundEffect(_btns[index], true);
        if (ItemClick != null)
        {
            ItemClick(index);
        }
        _index = index;
    }

    /// <summary>
    /// Does nothing here; a subclass can override it to apply the scale passed by the selection
    /// methods.
    /// </summary>
    protected virtual void ChangeSelectedEffect(GameObject go, float scale)
    {
    }

    protected virtual void ChangeSelectedBackgroundEffect(GameObject go, bool active)
    {
        // The tab's first child must carry an Image; it is shown as the selected background and
        // hidden otherwise.
        Image imgBac = go.transform.GetChild(0).gameObject.GetComponent<Image>();
        imgBac.gameObject.SetActive(active);
    }

    public virtual void SetBtnActive(int index, bool active)
    {
        if (index >= 0 && index < _btns.Count)
        {
            _btns[index].gameObject.SetActive(active);
        }
    }

    public void ChangeIndex(int index)
    {
        // Maps a position to a fixed button, 0 for compare through 7 for stamina, and selects it
        // through BtnClick. This raises ItemClick but skips the analytics and shop events in
        // OnButtonClick.
        if (index >= 0 && index < _btns.Count && index != _index)
        {
            switch (index)
            {
                case 0:
                    BtnClick(_compareButton.gameObject);
                    break;
                case 1:
                    BtnClick(_activityButton.gameObject);
                    break;
                case 2:
                    BtnClick(_welfButton.gameObject);
                    break;
                case 3:
                    BtnClick(_monthlyButton.gameObject);
                    break;
                case 4:
                    BtnClick(_cardButton.gameObject);
                    break;
                case 5:
                    BtnClick(_treaseBoxButton.gameObject);
                    break;
                case 6:
                    BtnClick(_diamondsButton.gameObject);
                    break;
                case 7:
                    BtnClick(_staminaButton.gameObject);
                    break;
            }
        }
    }

    public void SelectBtn(int index)
    {
        // Changes the selected look and index without raising ItemClick or any shop event.
        if (index >= 0 && index < _btns.Count && index != _index)
        {
            if (_index >= 0)
            {
                ChangeSelectedEffect(_btns[_index], _elementScale);
                ChangeSelectedBackgroundEffect(_btns[_index], false);
            }

            ChangeSelectedEffect(_btns[index], 1);
            ChangeSelectedBackgroundEffect(_btns[index], true);

            _index = index;
        }
    }

    public int SelectFirstBtn()
    {
        // Selects the first active tab in child order and returns the resulting index. If no tab
        // is active, or the first active tab is already selected, the current index comes back
        // unchanged.
        foreach (var item in _btns)
        {
            if (item.activeSelf)
            {
                BtnClick(item);
                break;
            }
        }
        return _index;
    }
}
