/*
 * Runs the lucky box screen: a board of reward slots, a draw button paid by ticket or crystals, a
 * reset button priced from a list by reset count, and countdowns to the next reset and to the
 * event end. Refresh loads the lottery record from the shop view model and rebuilds the right
 * panel and the slots. It runs when the view opens and whenever the model raises LotteryChange. A
 * draw locks the buttons behind a mask and sends the request. On reply, a coroutine cycles a
 * highlight over undrawn slots, lands on the won slot, opens the claim window, unlocks and
 * refreshes. A seven-second timeout unlocks the buttons even if the coroutine has not finished.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using System;

public class LuckyMagicBoxView : FullScreenWindowView
{
    public const string UI_RES_NAME = "LuckyMagicBoxPanel";


    private ShopViewModel _viewModel;


    private UIButton _buyButton;
    private UIButton _resetButton;
    private UIButton _infoButton;

    private IconText _lastTicketText;
    private IconText _resetCostText;
    private IconText _buyCost;
    private UIText _buyText;
    private UIText _descriptionText;
    private UIText _resetTime;
    private UIText _resetText;
    private UIText _resetCount;
    private UIText _lastTime;
    private UIText _buyText2;
    
    private GameObject _layout;
    private GameObject _hero;

    private ActorLotteryVO _actorLotteryVO;

    private List<GameObject> _randomHeroList;

    /// <summary>
    /// Seconds between highlight steps in ShowGoldProduct. It is reset to 0.05 at each draw and
    /// lengthened as the animation runs.
    /// </summary>
    private float interval = 0.05f;

    /// <summary>
    /// Undrawn reward count as of the last Refresh. ShowGoldProduct skips the cycling when it is 1.
    /// </summary>
    private int _aliveRewardCount;

    /// <summary>
    /// True from the moment a draw is sent until OpenButton runs. While set, it blocks both click
    /// handlers and the back key.
    /// </summary>
    private bool _forbiddenButton;

    /// <summary>
    /// Draw animation state: the slot currently highlighted, the next index into _randomHeroList,
    /// and the local millisecond time the animation began.
    /// </summary>
    private GameObject currentGameObject;
    private int randomIndex;
    private long startTime;

    public override void Init()
    {
        base.Init();

        viewParams.viewType = ViewType.MODAL_WINDOW_FULL;

        _viewModel = APIGame.viewModelManager.shopViewModel;

        InitComponents();

        APIGame.eventManager.Register(EventNotifyType.VIEW_STACK_CHANGED, (object stackTopView) =>
        {
            if (stackTopView as BaseView == this)
                APIGame.eventManager.Dispatcher(EventNotifyType.HEADER_TEXT_CHANGED, string.Empty);
        });
    }

    private void InitComponents()
    {
        // Indices into uiComponents follow the prefab's order, so moving a text, button or object
        // in the prefab shifts these assignments.
        _lastTicketText = uiComponents.texts[0] as IconText;
        _lastTicketText.StyleType = UITextStyleType.UITEXT_COLOR_WHITE;
        _buyText = uiComponents.texts[1] as UIText;
        _descriptionText = uiComponents.texts[2] as UIText;
        _resetTime = uiComponents.texts[3] as UIText;
        _resetText = uiComponents.texts[4] as UIText;
        _resetCostText = uiComponents.texts[5] as IconText;
        _resetCostText.StyleType = UITextStyleType.UITEXT_COLOR_CRYSTAL_VALUR;
        _resetCount = uiComponents.texts[6] as UIText;
        _lastTime = uiComponents.texts[7] as UIText;
        _buyText2 = uiComponents.texts[8] as UIText;
        _buyCost = uiComponents.texts[9] as IconText;
        _buyCost.StyleType = UITextStyleType.UITEXT_COLOR_CRYSTAL_VALUR;

        _buyButton = uiComponents.buttons[0] as UIButton;
        _resetButton = uiComponents.buttons[1] as UIButton;
        _infoButton = uiComponents.buttons[2] as UIButton;

        _layout = uiComponents.objs[0];
        _hero = uiComponents.objs[1];

        // The buy button has two labels. _buyText is shown alone when a ticket is held, and
        // _buyText2 sits next to a crystal price otherwise; UpdateRight switches between them.
        _buyText.text = APIGame.LOC_TEXT("SHOP_MONTH_CARD_05");
        _buyText2.text = APIGame.LOC_TEXT("SHOP_MONTH_CARD_05");
        _resetText.text = APIGame.LOC_TEXT("SHOP_TEXT_72");
        _descriptionText.text = APIGame.LOC_TEXT("SHOP_TEXT_73");

        _randomHeroList = new List<GameObject>();
    }

    public override void AddListener()
    {
        base.AddListener();

        UIEventTrigger.Get(_buyButton).onClick = OnBuyButtonClick;
        UIEventTrigger.Get(_resetButton).onClick = OnResetButtonClick;
        UIEventTrigger.Get(_infoButton).onClick = OnInfoButtonClick;

        // LotteryChange rebuilds the whole screen, while LotteryTicketChange updates only the
        // ticket label.
        _viewModel.LotteryTicketChange += LotteryTicketChange;
        _viewModel.LotteryChange += Refresh;
    }

    public override void RemoveListener()
    {
        base.RemoveListener();

        UIEventTrigger.Get(_buyButton).onClick = null;
        UIEventTrigger.Get(_resetButton).onClick = null;
        UIEventTrigger.Get(_infoButton).onClick = null;

        _viewModel.LotteryTicketChange -= LotteryTicketChange;
        _viewModel.LotteryChange -= Refresh;
    }

    private void LotteryTicketChange()
    {
        _lastTicketText.text = APIGame.LOC_TEXT("SHOP_TEXT_76", "tiny_icon_lottery_ticket", GameData.actor.actorValue.lotteryToken);
    }

    public override void RefreshData(object data)
    {
        base.RefreshData(data);
        // OpenButton runs after Refresh because it reads the lottery record that Refresh loads.
        Refresh();
        OpenButton();
    }

    private void Refresh()
    {
        _actorLotteryVO = _viewModel.GetLottery();
        // With no record, the previous screen state is left as it was.
        if (_actorLotteryVO == null)
            return;

        _aliveRewardCount = AliveRewardCount();

        UpdateRight();
        UpdateHeros();
    }

    private void UpdateRight()
    {
        _lastTicketText.text = APIGame.LOC_TEXT("SHOP_TEXT_76", "tiny_icon_lottery_ticket", GameData.actor.actorValue.lotteryToken);
        if (GameData.actor.actorValue.lotteryToken > 0)
        {
            _buyCost.gameObject.SetActive(false);
            _buyText2.gameObject.SetActive(false);

            _buyText.gameObject.SetActive(true);
        }
        else
        {
            // Without tickets, the draw shows its crystal price from drawCost, formatted as the
            // amount followed by the tiny currency icon.
            _buyCost.text = StringUtils.fmt("$<1><img src=$<2> scale=0.8/>", _actorLotteryVO.lottery.drawCost.amount, _actorLotteryVO.lottery.drawCost.currency.resource.tinyIcon);
            _buyCost.gameObject.SetActive(true);
            _buyText2.gameObject.SetActive(true);

            _buyText.gameObject.SetActive(false);
        }

        _resetCount.text = APIGame.LOC_TEXT("SHOP_TEXT_75", _actorLotteryVO.resetCount);
        MoneyVO resetCost;
        // The reset cost is read from resetCosts by the number of resets made, clamped to the last
        // entry. With three costs and resetCount 5, index 2 is used. OnResetButtonClick repeats
        // the same lookup.
        if (_actorLotteryVO.resetCount >= _actorLotteryVO.lottery.resetCosts.Count)
        {
            resetCost = _actorLotteryVO.lottery.resetCosts[_actorLotteryVO.lottery.resetCosts.Count - 1];
        }
        else
        {
            resetCost = _actorLotteryVO.lottery.resetCosts[_actorLotteryVO.resetCount];
        }
        _resetCostText.text = StringUtils.fmt("$<1><img src=$<2> scale=0.8/>", resetCost.amount, resetCost.currency.resource.tinyIcon);

        // Countdowns are clamped at zero so an elapsed time formats as zero rather than as a
        // negative value.
        long countdown = _actorLotteryVO.nextResetTime - TimeUtil.ServerMilliseconds;
        if (countdown < 0)
        {
            countdown = 0;
        }

        // The reset countdown is hidden when the next reset would fall after the event ends, and
        // its tick is not started in that case.
        if (_actorLotteryVO.nextResetTime > _actorLotteryVO.lottery.endTime)
        {
            _resetTime.gameObject.SetActive(false);
        }
        else
        {
            _resetTime.gameObject.SetActive(true);
            _resetTime.text = APIGame.LOC_TEXT("SHOP_TEXT_74", TimeUtil.FormatCountdown(countdown));

            // The tick is stopped before being started, so repeated Refresh calls restart it from
            // a known state.
            TickUtil.StopPerSecondTick(RefreshResetTime);
            TickUtil.TickPerSecond(RefreshResetTime);
        }

        MaskableGraphic[] m = _buyButton.GetComponentsInChildren<MaskableGraphic>();
        // Unlike GreyButton, this also sets interactable, so the buy button stops taking clicks
        // once every reward is drawn.
        if (AliveRewardCount() <= 0)
        {
            for (int i = 0; i < m.Length; i++)
            {
                UIUtils.GreyImage(m[i]);
            }
            _buyButton.interactable = false;
        }
        else
        {
            for (int i = 0; i < m.Length; i++)
            {
                UIUtils.UnGreyImage(m[i]);
            }
            _buyButton.interactable = true;
        }

        // The event end countdown runs on its own per-second tick, RefreshEndTime.
        countdown = _actorLotteryVO.lottery.endTime - TimeUtil.ServerMilliseconds;
        if (countdown < 0)
        {
            countdown = 0;
        }
        _lastTime.text = APIGame.LOC_TEXT("SHOP_TEXT_60", TimeUtil.FormatCountdown(countdown));
        TickUtil.StopPerSecondTick(RefreshEndTime);
        TickUtil.TickPerSecond(RefreshEndTime);
    }

    private void RefreshResetTime()
    {
        long countdown = _actorLotteryVO.nextResetTime - TimeUtil.ServerMilliseconds;
        if (countdown < 0)
        {
            countdown = 0;
            // When the reset time passes, the tick stops and fresh dashboard data is requested
            // from the view model.
            TickUtil.StopPerSecondTick(RefreshResetTime);
            _viewModel.RefreshDashboard();
        }

        _resetTime.text = APIGame.LOC_TEXT("SHOP_TEXT_74", TimeUtil.FormatCountdown(countdown));
    }

    private void RefreshEndTime()
    {
        long countdown = _actorLotteryVO.lottery.endTime - TimeUtil.ServerMilliseconds;
        if (countdown < 0)
        {
            countdown = 0;
            // At event end both buttons are greyed. The click handlers separately refuse the
            // action with a tip.
            GreyButton(_buyButton, true);
            GreyButton(_resetButton, true);
            TickUtil.StopPerSecondTick(RefreshEndTime);
        }

        _lastTime.text = APIGame.LOC_TEXT("SHOP_TEXT_60", TimeUtil.FormatCountdown(countdown));
    }

    private void UpdateHeros()
    {
        _randomHeroList.Clear();

        var rewards = _actorLotteryVO.rewards.Values.ToList();
        // Sorting by sn gives each reward a stable slot position on the board.
        rewards.Sort((ActorLotteryRewardVO x, ActorLotteryRewardVO y) => x.sn.CompareTo(y.sn));

        for (var i = 0; i < rewards.Count; i++)
        {
            var r = rewards[i];
            Transform item = null;
            // Existing children of the layout are reused by index, and the _hero template is
            // cloned only for extra rewards. Children beyond the reward count are left as they
            // were.
            if (i < _layout.transform.childCount)
            {
                item = _layout.transform.GetChild(i);
            }

            if (item == null)
            {
                item = GameObject.Instantiate(_hero, _layout.transform).transform;
            }

            if (item != null)
            {
                _randomHeroList.Add(item.gameObject);

                var lottery = item.gameObject.GetComponent<LotteryItem>();
                if (lottery == null)
                {
                    lottery = item.gameObject.AddComponent<LotteryItem>();
                }
                lottery.Initialize();
                // Only the reward whose sn equals prizeSn shows the prize effect.
                var isUlt = r.sn == _actorLotteryVO.prizeSn;
                lottery.UpdatePrafab(r, isUlt);
            }
        }

        // The comparison returns -1 or 0 at random. This scrambles the order in which the draw
        // animation visits slots, while the on-screen layout keeps sn order.
        _randomHeroList.Sort((GameObject x, GameObject y) => UnityEngine.Random.Range(0, 2) - 1);
    }

    /// <summary>
    /// Counts rewards whose drawTime is 0, meaning not yet drawn. A board with 9 rewards and 2
    /// drawn gives 7.
    /// </summary>
    private int AliveRewardCount()
    {
        var aliveRewardCount = 0;

        foreach (KeyValuePair<int, ActorLotteryRewardVO> kv in _actorLotteryVO.rewards)
        {
            var actorLotteryRewardVO = kv.Value;

            if (actorLotteryRewardVO.drawTime == 0)
            {
                aliveRewardCount++;
            }
        }

        return aliveRewardCount;
    }

    private int RewardCount()
    {
        return _actorLotteryVO.rewards.Count;
    }

    private void OnResetButtonClick(GameObject obj)
    {
        if (_forbiddenButton)
            return;

        // A reset is refused while no reward has been drawn, because every reward is still on the
        // board.
        if (AliveRewardCount() == _actorLotteryVO.rewards.Count)
        {
            UIUtils.ShowAlertTipWindow(APIGame.LOC_TEXT("SHOP_TEXT_88"));
            return;
        }

        if (_actorLotteryVO.lottery.endTime - TimeUtil.ServerMilliseconds <= 0)
        {
            UIUtils.ShowAlertTipWindow(APIGame.LOC_TEXT("SHOP_TEXT_68"));
            return;
        }

        MoneyVO resetCost;
        if (_actorLotteryVO.resetCount >= _actorLotteryVO.lottery.resetCosts.Count)
        {
            resetCost = _actorLotteryVO.lottery.resetCosts[_actorLotteryVO.lottery.resetCosts.Count - 1];
        }
        else
        {
            resetCost = _actorLotteryVO.lottery.resetCosts[_actorLotteryVO.resetCount];
        }

        // Affordability is checked locally, and the reset request is sent only if it passes.
        bool canAfford = GameData.actor.CheckCrystal(resetCost.amount);
        if (canAfford)
        {
            _viewModel.ResetLottery(_actorLotteryVO.lottery.id);
        }
        else
        {
            UIUtils.ShowCrystalNotEnoughTipWindow(resetCost.amount);
        }
    }

    private void OnBuyButtonClick(GameObject obj)
    {
        if (_forbiddenButton)
            return;

        if (AliveRewardCount() <= 0)
        {
            UIUtils.ShowAlertTipWindow(APIGame.LOC_TEXT("SHOP_TEXT_87"));
            return;
        }

        if (_actorLotteryVO.lottery.endTime - TimeUtil.ServerMilliseconds <= 0)
        {
            UIUtils.ShowAlertTipWindow(APIGame.LOC_TEXT("SHOP_TEXT_68"));
            return;
        }

        // A held ticket is used before crystals, and crystals are checked only when no ticket
        // remains.
        var useTicket = GameData.actor.actorValue.lotteryToken > 0;

        if (useTicket)
        {
            DrawLottery();
        }
        else
        {
            bool canAfford = GameData.actor.CheckCrystal(_actorLotteryVO.lottery.drawCost.amount);
            if (canAfford)
            {
                DrawLottery();
            }
            else
            {
                UIUtils.ShowCrystalNotEnoughTipWindow(_actorLotteryVO.lottery.drawCost.amount);
            }
        }
    }

    public override void OnBackKeyHandler()
    {
        // Back is ignored while a draw is locked, so the view cannot close mid-animation.
        if (!_forbiddenButton)
            base.OnBackKeyHandler();
    }

    /// <summary>
    /// Locks the screen for a draw: shows the global mask, greys both buttons and sets the flag
    /// that the handlers check.
    /// </summary>
    private void ForbiddenButton()
    {
        MainMaskView.Show();
        GreyButton(_buyButton, true);
        GreyButton(_resetButton, true);
        _forbiddenButton = true;
    }

    /// <summary>
    /// Changes only the look of the button; interactable is left unchanged.
    /// </summary>
    private void GreyButton(Button button, bool grey)
    {
        MaskableGraphic[] m = button.GetComponentsInChildren<MaskableGraphic>();
        if (grey)
        {
            for (int i = 0; i < m.Length; i++)
            {
                UIUtils.GreyImage(m[i]);
            }
        }
        else
        {
            for (int i = 0; i < m.Length; i++)
            {
                UIUtils.UnGreyImage(m[i]);
            }
        }
    }

    /// <summary>
    /// Undoes ForbiddenButton: removes the mask and sets each button's grey look from the reward
    /// counts. Buy is greyed when nothing is left, and reset is greyed when nothing has been drawn.
    /// It can run twice per draw, once from the timeout and once from the end of ShowGoldProduct.
    /// </summary>
    private void OpenButton()
    {
        MainMaskView.Remove();
        if (AliveRewardCount() <= 0)
        {
            GreyButton(_buyButton, true);
        }
        else
        {
            GreyButton(_buyButton, false);
        }
        if (AliveRewardCount() == _actorLotteryVO.rewards.Count)
        {
            GreyButton(_resetButton, true);
        }
        else
        {
            GreyButton(_resetButton, false);
        }
        _forbiddenButton = false;
    }

    /// <summary>
    /// Draw reply data kept for the coroutine: the reward won, the account changes passed on to the
    /// claim window, and the timeout id used to cancel the unlock fallback.
    /// </summary>
    ActorChanges drwaActorChanges;
    ActorLotteryRewardVO actorLotteryRewardVO;
    long resetButtonTimeOut;
    private void DrawLottery()
    {
        // The ticket choice is made again here with the same test used in OnBuyButtonClick.
        bool isTicket = GameData.actor.actorValue.lotteryToken > 0;
        _viewModel.DrawLottery(_actorLotteryVO.lottery.id, isTicket, (ActorLotteryRewardVO result, ActorChanges changes) =>
        {
            actorLotteryRewardVO = result;
            drwaActorChanges = changes;
            currentGameObject = null;
            randomIndex = 0;
            interval = 0.05f;
            startTime = TimeUtil.Milliseconds;
            StartCoroutine(ShowGoldProduct());
        });
        // The lock is applied right after the request is sent, before the reply arrives.
        ForbiddenButton();
        // If 7 seconds pass before ShowGoldProduct clears this timeout, the buttons are unlocked
        // anyway.
        resetButtonTimeOut = Utils.SetTimeout(() =>
        {
            OpenButton();
        }, 7f, true);
    }

    private System.Collections.IEnumerator ShowGoldProduct()
    {
        while (true)
        {
            // With a single undrawn reward there is nothing to cycle through, so the highlight
            // goes straight to the result.
            if (_aliveRewardCount == 1)
                break;

            yield return new WaitForSecondsRealtime(interval);

            if (currentGameObject != null)
            {
                var lotteryItem = currentGameObject.GetComponent<LotteryItem>();
                lotteryItem.CloseEffect();
            }

            // Steps through the scrambled list, wrapping at the end, until it finds an undrawn
            // slot to highlight. Drawn slots are passed over without a wait.
            while (true)
            {
                currentGameObject = _randomHeroList[randomIndex];

                randomIndex++;
                if (randomIndex >= _randomHeroList.Count)
                {
                    randomIndex = 0;
                }

                var lotteryItem = currentGameObject.GetComponent<LotteryItem>();

                if (lotteryItem.IsDraw() == false)
                {
                    APIGame.audioManager.PlaySoundFx("lottery_random_loop", "lottery_random_loop", false, 0f);
                    lotteryItem.OpenEffect();
                    break;
                }
            }

            // Step length grows with elapsed time: 0.05 s for the first 1.5 s, 0.1 s until 2 s,
            // then 0.2 s. At 2500 ms elapsed, for example, each step waits 0.2 s. Cycling stops
            // once 3 s have passed.
            if (TimeUtil.Milliseconds - startTime > 1500)
            {
                interval = 0.1f;
            }

            if (TimeUtil.Milliseconds - startTime > 2000)
            {
                interval = 0.2f;
            }

            if (TimeUtil.Milliseconds - startTime >= 3000)
                break;
        }

        yield return new WaitForSecondsRealtime(interval);

        // The slot whose sn matches the drawn reward gets the highlight and the get effect. If
        // none matches, the last cycled slot stays lit until it is closed below.
        foreach (var it in _randomHeroList)
        {
            var sn = it.GetComponent<LotteryItem>().Sn();
            if (sn == actorLotteryRewardVO.sn)
            {
                if (currentGameObject != null)
                {
                    var lotteryItem = currentGameObject.GetComponent<LotteryItem>();
                    lotteryItem.CloseEffect();
                }

                APIGame.audioManager.PlaySoundFx("lottery_random_get", "lottery_random_get", false, 0f);

                currentGameObject = it;
                var tempLotteryItem = currentGameObject.GetComponent<LotteryItem>();
                tempLotteryItem.OpenEffect();
                tempLotteryItem.OpenGetEffect();
                break;
            }
        }

        // The won slot stays highlighted for two real-time seconds before the claim flow begins.
        yield return new WaitForSecondsRealtime(2);

        if (currentGameObject != null)
        {
            var lotteryItem = currentGameObject.GetComponent<LotteryItem>();
            lotteryItem.CloseEffect();
        }

        // CheckNewHero receives the won rewards, and its callback opens the claim window with the
        // account changes.
        _viewModel.CheckNewHero(actorLotteryRewardVO.rewards, 0, () =>
        {
            APIGame.viewManager.ShowView<ClaimRewardView>(drwaActorChanges);
        });

        // Cancelling the fallback timeout keeps it from firing after this draw has already
        // unlocked. The buttons then reopen, and the board is rebuilt so the won slot shows as
        // drawn.
        if (resetButtonTimeOut != 0)
        {
            Utils.ClearTimeout(resetButtonTimeOut);
            resetButtonTimeOut = 0;
        }
        OpenButton();
        Refresh();
    }

    private void OnInfoButtonClick(GameObject obj)
    {
        // The rules text is shown through an event sent to the check-in module's rule window.
        APIGame.moduleManager.DispaterEventToModule("CheckInModule", "checkInRuleModule_show", APIGame.LOC_TEXT_N("RULES_LOTTERY"));
    }
}
