/*
 * Shows a full-screen lucky bag shop window. The window shows the bag's guaranteed prize hero, up
 * to ten drawn cards and a running total of prize copies collected, along with buy and reset
 * buttons and two countdowns. Refresh pulls the current bag state from the shop view model and
 * redraws every part, and it runs on RefreshData and on each LuckyBagChange event. Per-second
 * ticks keep the bag's end time and the next server refresh time counting down, and OnExit stops
 * them. Buying and resetting go through the view model, with the bag's end time and the player's
 * balance checked first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LuckyBagView : FullScreenWindowView
{
    public const string UI_RES_NAME = "LuckyBagPanel"; // 对应的属性面板名字

    // 购买按钮
    private UIButton _buyButton;
    // 重置按钮
    private UIButton _resetButton;
    // 文案按钮
    private UIButton _infoButton;

    private UIText _titleText;
    private UIText _buyText;
    private UIText _resetText;
    private UIText _resetTimeText;
    private UIText _alreadyGetText;
    
    // 截止时间
    private UIText _endTimeText;

    // 万能英雄
    private GameObject _ultimateHero;
    private UIText _certainText;
    private UIText _getUltText;

    //购买花费
    private IconText _costIconText;
    private IconText _resetCostIconText;

    private UIText _leftTitle;

    // 幸运袋奖励
    private List<GameObject> _drawAwards;

    /// <summary>
    /// Separate from _ultimateHero: it shows the same prize hero, but its count is the total of
    /// prize copies won so far rather than the bag's per-hit value.
    /// </summary>
    private GameObject _getUltmateHero;

    // Set窗口中的ui组件(主要是针对其ui组件的赋初值或者预处理工作)
    public override void Init()
    {
        base.Init();

        // Marks the window as a full-screen modal, and the view model is taken before
        // InitComponents and listeners need it.
        this.viewParams.viewType = ViewType.MODAL_WINDOW_FULL;

        _viewModel = APIGame.viewModelManager.shopViewModel;

        InitComponents();

        // When the view stack changes and this view is on top again, the header text is cleared by
        // dispatching an empty string. OnEnter sets the header to the bag's name.
        APIGame.eventManager.Register(EventNotifyType.VIEW_STACK_CHANGED, stackTopView => {
            if (stackTopView as BaseView == this) {//We return back to this view
                APIGame.eventManager.Dispatcher(EventNotifyType.HEADER_TEXT_CHANGED, string.Empty);
            }
        });
    }

    /// <summary>
    /// Every index below follows the fixed layout of the prefab's UIComponents: buttons 0–2, texts
    /// 0–10 and objs 0–11. Reordering the prefab silently binds the wrong widgets.
    /// </summary>
    private void InitComponents() {

        // 购买按钮
        _buyButton = this.uiComponents.buttons[0] as UIButton;
        // 重置按钮
        _resetButton = this.uiComponents.buttons[1] as UIButton;
        // 说明按钮
        _infoButton = this.uiComponents.buttons[2] as UIButton;

        _titleText = uiComponents.texts[0] as UIText;

        _buyText = uiComponents.texts[1] as UIText;

        _costIconText = uiComponents.texts[2] as IconText;
        _costIconText.StyleType = UITextStyleType.SHOP_BUY_BUTTON_TEXT;

        _resetText = uiComponents.texts[3] as UIText;

        _resetCostIconText = uiComponents.texts[4] as IconText;
        _resetCostIconText.StyleType = UITextStyleType.SHOP_BUY_BUTTON_TEXT;

        _resetTimeText = uiComponents.texts[5] as UIText;

        _alreadyGetText =  uiComponents.texts[6] as UIText;
        // 截止时间
        _endTimeText = uiComponents.texts[7] as UIText;

        _ultimateHero = uiComponents.objs[0];

        _certainText = uiComponents.texts[8] as UIText;
        _getUltText = uiComponents.texts[9] as UIText;

        _leftTitle = uiComponents.texts[10] as UIText;

        // Objs 1 to 10 are the award slots in draw order, so at most ten draws are ever shown.
        _drawAwards = new List<GameObject>(10) {
            uiComponents.objs[1],
            uiComponents.objs[2],
            uiComponents.objs[3],
            uiComponents.objs[4],
            uiComponents.objs[5],
            uiComponents.objs[6],
            uiComponents.objs[7],
            uiComponents.objs[8],
            uiComponents.objs[9],
            uiComponents.objs[10],
        };

        _getUltmateHero =  uiComponents.objs[11];

        this._alreadyGetText.text = APIGame.LOC_TEXT("SHOP_TEXT_55");
        this._certainText.text = APIGame.LOC_TEXT("SHOP_TEXT_53");
        this._buyText.text = APIGame.LOC_TEXT("SHOP_MONTH_CARD_05");
        this._resetText.text = APIGame.LOC_TEXT("SHOP_TEXT_56");
        this._getUltText.text = APIGame.LOC_TEXT("SHOP_TEXT_66");
        this._leftTitle.text = APIGame.LOC_TEXT("SHOP_TEXT_67");
    }
    
    // 为UI组建添加事件监听
    public override void AddListener()
    {
        base.AddListener();
        UIEventTrigger.Get(_buyButton).onClick = OnBuyButtonClick;
        UIEventTrigger.Get(_resetButton).onClick = OnResetButtonClick;
        UIEventTrigger.Get(_infoButton).onClick = OnInfoButtonClick;
        // The LuckyBagChange subscription is paired with the removal in RemoveListener, so Refresh
        // does not keep firing on a window that has stopped listening.
        _viewModel.LuckyBagChange += Refresh;
    }
    // 为UI组件删除事件监听
    public override void RemoveListener()
    {
        base.RemoveListener();
        UIEventTrigger.Get(_buyButton).onClick = null;
        UIEventTrigger.Get(_resetButton).onClick = null;
        UIEventTrigger.Get(_infoButton).onClick = null;
        _viewModel.LuckyBagChange -= Refresh;
    }

    public override void RefreshData(object data)
    {
        base.RefreshData(data);

        Refresh();
    }

    public override void OnEnter()
    {
        base.OnEnter();
        APIGame.eventManager.Dispatcher(EventNotifyType.HEADER_TEXT_CHANGED, _actorLuckyBag.luckyBag.name);
    }

    public override void OnExit()
    {
        base.OnExit();
        TickUtil.StopPerSecondTick(RefreshLastTime);
        TickUtil.StopPerSecondTick(RefreshResetTime);
    }

    #region ViewModel
    private ShopViewModel _viewModel = null;
    #endregion

    #region Data
    private ActorLuckyBagVO _actorLuckyBag;
    /// <summary>
    /// This is a copy of GameData.nextServerRefreshTime taken at each Refresh. The reset countdown
    /// reads only this copy until Refresh runs again.
    /// </summary>
    private long _nextServerRefreshTime;
    #endregion

    #region View - GUI / Process
    private void Refresh() {

        _actorLuckyBag = _viewModel.GetLuckyBag();

        // With no bag data the method returns before anything is drawn, and no countdown ticks are
        // started.
        if (_actorLuckyBag == null) {
            return;
        }

        _nextServerRefreshTime = GameData.nextServerRefreshTime;
        UpdateLeft();
        UpdateResetButton();
        UpdateAwardList();
        UpdateTime();
    }

    private void UpdateLeft() {
        // The left panel always shows the bag's prize hero, with its count set to the prize value
        // for one hit.
        StaticalCardVO statCard = StaticalCardVO.Initialize(DataHelper.GetMercenary(_actorLuckyBag.luckyBag.prize.id));

        UIUtils.SetSprite(_ultimateHero.GetComponent<UIComponents>().images[0], statCard.headerImage);
        UIUtils.SetSprite(_ultimateHero.GetComponent<UIComponents>().images[1], statCard.borderImage);
        _ultimateHero.GetComponent<UIComponents>().texts[0].text = 'x' + Convert.ToString(_actorLuckyBag.luckyBag.prize.value);

        int drawCount = _actorLuckyBag.draws != null ? _actorLuckyBag.draws.Count : 0;
        // Groups are keyed by draw number starting at 1. Once the count of draws reaches the count
        // of groups, the bag is exhausted: the buy button and its texts are greyed and the cost
        // text is replaced.
        if (drawCount >= _actorLuckyBag.luckyBag.groups.Count) {
            this._titleText.text = APIGame.LOC_TEXT("SHOP_TEXT_57");
            GreyButton(this._buyButton, true);
            this._buyText.StyleType = UITextStyleType.SHOP_BUY_TEXT_GREY;
            this._costIconText.StyleType = UITextStyleType.SHOP_BUY_BUTTON_TEXT_GREY;
            this._costIconText.text = APIGame.LOC_TEXT("SHOP_TEXT_70");
        } else {
            LuckyBagGroupVO group;
            // The next draw's group is found at key drawCount + 1. For example, two past draws
            // look up group 3, whose draw number and prizeChance fill the title and whose price
            // sets the cost icon text.
            _actorLuckyBag.luckyBag.groups.TryGetValue(drawCount + 1, out group);
            if (group != null) {
                this._titleText.text = APIGame.LOC_TEXT("SHOP_TEXT_58", (drawCount + 1), group.prizeChance);
                this._costIconText.text = StringUtils.fmt("$<1><img src=$<2> scale=0.8/>", group.price.amount, group.price.currency.resource.tinyIcon);
                _costIconText.StyleType = UITextStyleType.SHOP_BUY_BUTTON_TEXT;
                _buyText.StyleType = UITextStyleType.SHOP_BUY_TEXT;
                GreyButton(this._buyButton, false);
            }
            else {
                // If no group exists for that key, the title is blanked and the buy button keeps
                // whatever state it had before.
                _titleText.text = string.Empty;
            }
        }
    }

    private void UpdateAwardList() {
        int getUltCount = 0;

        int index;
        // Slots with no matching draw get empty text and the "cardBg_0" border sprite. Slots with
        // a draw get that mercenary's header, border and amount.
        for (index = 0; index < _drawAwards.Count; ++index) {
            if (_actorLuckyBag.draws == null || index >= _actorLuckyBag.draws.Count) {
                _drawAwards[index].GetComponent<UIComponents>().texts[0].text = string.Empty;
                UIUtils.SetSprite(_drawAwards[index].GetComponent<UIComponents>().images[1], "cardBg_0");
            } else {
                LuckyBagDrawVO droppingVO = _actorLuckyBag.draws[index];
                if (droppingVO.hitPrize) {
                    // Each draw that hit the prize adds one prize value to the total. For example,
                    // with prize.value 5 and two hits, the collected display shows x10.
                    getUltCount += _actorLuckyBag.luckyBag.prize.value;
                }

                StaticalCardVO statCard = StaticalCardVO.Initialize(DataHelper.GetMercenary(droppingVO.mercenaryId));
                UIUtils.SetSprite(_drawAwards[index].GetComponent<UIComponents>().images[0], statCard.headerImage);
                UIUtils.SetSprite(_drawAwards[index].GetComponent<UIComponents>().images[1], statCard.borderImage);
                _drawAwards[index].GetComponent<UIComponents>().texts[0].text = 'x' + Convert.ToString(droppingVO.amount);
            }
        }

        var ultmateVO = StaticalCardVO.Initialize(DataHelper.GetMercenary(_actorLuckyBag.luckyBag.prize.id));
        UIUtils.SetSprite(_getUltmateHero.GetComponent<UIComponents>().images[0], ultmateVO.headerImage);
        UIUtils.SetSprite(_getUltmateHero.GetComponent<UIComponents>().images[1], ultmateVO.borderImage);
        _getUltmateHero.GetComponent<UIComponents>().texts[0].text = 'x' + Convert.ToString(getUltCount);
    }

    private void UpdateResetButton() {
        MoneyVO cost;
        // The reset cost is chosen by how many resets were done today, and past the end of the
        // list the last entry is reused. For example, with three costs and dailyResetCount 5, the
        // cost at index 2 is used.
        if (_actorLuckyBag.dailyResetCount < _actorLuckyBag.luckyBag.resetCosts.Count) {
            cost = _actorLuckyBag.luckyBag.resetCosts[_actorLuckyBag.dailyResetCount];
        } else {
            cost = _actorLuckyBag.luckyBag.resetCosts[_actorLuckyBag.luckyBag.resetCosts.Count - 1];
        }

        // A zero-amount cost switches the button label to SHOP_TEXT_69 instead of SHOP_TEXT_56.
        if (cost.amount == 0) {
            this._resetText.text = APIGame.LOC_TEXT("SHOP_TEXT_69");
        } else {
            this._resetText.text = APIGame.LOC_TEXT("SHOP_TEXT_56");
        }

        // Reset is disabled until at least one draw has been made.
        if (_actorLuckyBag.draws == null || _actorLuckyBag.draws.Count == 0) {
            GreyButton(this._resetButton, true);
        } else {
            GreyButton(this._resetButton, false);
        }
    }

    private void UpdateTime() {
        // Both ticks are stopped before being started again, so a repeated Refresh restarts them
        // rather than adding another registration.
        TickUtil.StopPerSecondTick(RefreshLastTime);
        TickUtil.StopPerSecondTick(RefreshResetTime);

        long time = _actorLuckyBag.luckyBag.endTime - TimeUtil.ServerMilliseconds;
        // A time already in the past is clamped to zero, so the countdown never formats a negative
        // value.
        if (time < 0) {
            time = 0;
        }
        this._endTimeText.text = APIGame.LOC_TEXT("SHOP_TEXT_60", TimeUtil.FormatCountdown(time));
        TickUtil.TickPerSecond(RefreshLastTime);

        time = _nextServerRefreshTime - TimeUtil.ServerMilliseconds;
        if (time < 0) {
            time = 0;
        }
        this._resetTimeText.text = APIGame.LOC_TEXT("SHOP_TEXT_61", TimeUtil.FormatCountdown(time));
        TickUtil.TickPerSecond(RefreshResetTime);
    }

    private void RefreshLastTime() {
        long time = _actorLuckyBag.luckyBag.endTime - TimeUtil.ServerMilliseconds;
        // When the bag's end time has passed, this tick stops itself and greys both buy and reset,
        // so the bag cannot be used until the view refreshes.
        if (time < 0) {
            time = 0;
            TickUtil.StopPerSecondTick(RefreshLastTime);
            GreyButton(this._buyButton, true);
            GreyButton(this._resetButton, true);
        }
        this._endTimeText.text = APIGame.LOC_TEXT("SHOP_TEXT_60", TimeUtil.FormatCountdown(time));
    }

    private void RefreshResetTime() {
        long time = _nextServerRefreshTime - TimeUtil.ServerMilliseconds;
        // When the server refresh time is reached, this tick stops and asks the view model to
        // refresh the dashboard. The reset countdown starts again only when Refresh runs.
        if (time < 0) {
            time = 0;
            TickUtil.StopPerSecondTick(RefreshResetTime);
            _viewModel.RefreshDashboard();
        }
        this._resetTimeText.text = APIGame.LOC_TEXT("SHOP_TEXT_61", TimeUtil.FormatCountdown(time));
    }

    private void GreyButton(UnityEngine.UI.Button button, bool gray) {
        // Every MaskableGraphic under the button, so texts as well as images, is greyed or
        // restored together with interactable.
        var images = button.gameObject.GetComponentsInChildren<UnityEngine.UI.MaskableGraphic>();

        button.interactable = !gray;
        if (gray) {

            for (int i = 0; i < images.Length; ++i) {
                UIUtils.GreyImage(images[i]);
            }
        }
        else {

            for (int i = 0; i < images.Length; ++i) {
                UIUtils.UnGreyImage(images[i]);
            }
        }
    }

    private void OnBuyButtonClick(GameObject obj) {

        // The end time is checked again here because the greyed state from the tick can lag the
        // real time by up to a second.
        if (_actorLuckyBag.luckyBag.endTime - TimeUtil.ServerMilliseconds <= 0) {
            UIUtils.ShowAlertTipWindow(APIGame.LOC_TEXT("SHOP_TEXT_68"));
            return;
        }

        int drawCount = _actorLuckyBag.draws != null ? _actorLuckyBag.draws.Count : 0;
        LuckyBagGroupVO group;
        _actorLuckyBag.luckyBag.groups.TryGetValue(drawCount + 1, out group);
        // With no group for the next draw number, the click does nothing. Otherwise the group's
        // price amount is checked against crystals before the draw is requested.
        if (group != null) {
            bool enough = GameData.actor.CheckCrystal(group.price.amount);
            if (enough) {
                DrawLuckyBag();
            } else {
                UIUtils.ShowCrystalNotEnoughTipWindow(group.price.amount, null);
            }
        }
    }

    private void DrawLuckyBag() {
        int drawCount = _actorLuckyBag.draws != null ? _actorLuckyBag.draws.Count : 0;
        // The draw is requested with the same next draw number used for the group lookup. After
        // the view model checks the acquisitions for new heroes, the reward window is shown with
        // the returned changes.
        _viewModel.DrawLuckyBag(_actorLuckyBag.luckyBag.id, drawCount + 1, (result, changes) => {
            _viewModel.CheckNewHero(changes.acquisitions, 0, () => {
                APIGame.viewManager.ShowView<ClaimRewardView>(changes);
            });
        });
    }

    private void OnResetButtonClick(GameObject obj) {

        if (_actorLuckyBag.luckyBag.endTime - TimeUtil.ServerMilliseconds <= 0) {
            UIUtils.ShowAlertTipWindow(APIGame.LOC_TEXT("SHOP_TEXT_68"));
            return;
        }

        // The first reset of the day is sent as free without a confirmation dialog or a balance
        // check.
        bool isFree = _actorLuckyBag.dailyResetCount == 0;
        if (isFree) {
            ResetLuckyBag(isFree);
        } else {
            MoneyVO resetCost;
            // This uses the same cost selection as UpdateResetButton, so the dialog shows the cost
            // the button was labelled with.
            if (_actorLuckyBag.dailyResetCount < _actorLuckyBag.luckyBag.resetCosts.Count) {
                resetCost = _actorLuckyBag.luckyBag.resetCosts[_actorLuckyBag.dailyResetCount];
            } else {
                resetCost = _actorLuckyBag.luckyBag.resetCosts[_actorLuckyBag.luckyBag.resetCosts.Count - 1];
            }

            string okBtnName = APIGame.LOC_TEXT_N("BUTTON_007");
            string cancelBtnName = APIGame.LOC_TEXT_N("BUTTON_011");
            string strBuyTips = APIGame.LOC_TEXT("SHOP_TEXT_71", resetCost.amount, resetCost.currency.resource.tinyIcon);
            var tipContent = TipContent.CreateTodoTip(strBuyTips, cancelBtnName, okBtnName).SetTextStyle(UITextStyleType.MODAL_WINDOW_BODY_CENTER);
           
            SmallWindowView.Show(tipContent, (AlertDialog type) => {
                if (type == AlertDialog.OK) {
                    // Currency id 91 is checked with CheckGold and id 92 with CheckCrystal. For
                    // any other id, pressing OK does nothing.
                    if (resetCost.currency.id == 91) {
                        bool enough = GameData.actor.CheckGold(resetCost.amount);
                        if (enough) {
                            ResetLuckyBag(false);
                        } else {
                            UIUtils.ShowGoldNotEnoughTipWindow();
                        }
                    } else if (resetCost.currency.id == 92) {
                        bool enough = GameData.actor.CheckCrystal(resetCost.amount);
                        if (enough) {
                            ResetLuckyBag(false);
                        } else {
                            UIUtils.ShowCrystalNotEnoughTipWindow(resetCost.amount, null);
                        }
                    }
                }
            });
        }
    }

    private void ResetLuckyBag(bool free) {
        _viewModel.ResetLuckyBag(_actorLuckyBag.luckyBag.id, free, (result) =>
        {
            // Refresh then reads the bag from the view model again and redraws all panels and
            // timers.
            _actorLuckyBag = result;
            this.Refresh();
        });
    }


    /// <summary>
    /// 打开“阅读细则”菜单
    /// </summary>
    private void OnInfoButtonClick(GameObject obj)
    {
        // The rules text is shown by sending an event to the "CheckInModule" with the localized
        // RULES_LUCKY_BAG key text.
        APIGame.moduleManager.DispaterEventToModule("CheckInModule", "checkInRuleModule_show", APIGame.LOC_TEXT_N("RULES_LUCKY_BAG"));
    }
    #endregion
}
