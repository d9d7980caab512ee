/*
 * Shows the daily top-up welfare dialog: points bought today, a progress slider with a marker line
 * per reward tier, a row of DailyWelfareCell entries, and a countdown to the next server reset.
 * Refresh reads the record from the shop view model and redraws the title, markers, slider, cells
 * and timer. It runs on every RefreshData, and again whenever the view model raises
 * DailyTopupRewardChange while listeners are attached. Claim clicks are routed to a detail dialog
 * chosen by reward type. The per-second countdown runs until the reset passes or the dialog
 * finishes exiting.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.game.views.vo;
using UnityEngine;
using UnityEngine.UI;
using Slider = UnityEngine.UI.Slider;

public class DailyWelfareView : MiddleDialog
{
    public const string UI_RES_NAME = "DailyWelfarePanel";

    private ShopViewModel _viewModel;

    //顶部按钮
    private UIButton _closeButton;
    private UIButton _infoButton;
    private UIButton _buyButton;
    
    private Slider _slider;
    private UIText _titleText;
    private UIText _buyCount;
    private UIText _buyText;
    private UIText _accumulateText;
    private UIText _welfareText;
    private UIText _resetTime;

    private GameObject _cutLineLayout;
    private GameObject _awardLayout;
    private GameObject _cutLine;

    /// <summary>
    /// Width fraction of each successive tier segment. Summed, they place markers at 0.1, 0.3, 0.6
    /// and 1.0 of the layout and fill the slider up to 1. There are only four segments, so the
    /// slider ignores tiers past the fourth.
    /// </summary>
    private float[] _cutLinePos = { 0.1f, 0.2f, 0.3f, 0.4f };

    private ActorDailyTopupRewardRecordVO _rewardRecordVO;
    private long _nextServerRefreshTime;

    public DailyWelfareView() { }

    /// <summary>
    /// Order matters: widgets are bound before the view model is fetched, and both happen before
    /// any RefreshData.
    /// </summary>
    public override void Init()
    {
        base.Init();
        InitComponent();
        _viewModel = APIGame.viewModelManager.shopViewModel;
    }

    private void InitComponent()
    {
        _closeButton = uiComponents.buttons[0] as UIButton;
        _infoButton = uiComponents.buttons[1] as UIButton;
        _buyButton = uiComponents.buttons[2] as UIButton;

        _titleText = uiComponents.texts[0] as UIText;
        _buyCount = uiComponents.texts[1] as UIText;
        _buyText = uiComponents.texts[2] as UIText;
        _accumulateText = uiComponents.texts[3] as UIText;
        _welfareText = uiComponents.texts[4] as UIText;
        _resetTime = uiComponents.texts[5] as UIText;

        _slider = uiComponents.sliders[0];

        _cutLineLayout = uiComponents.objs[0];
        _awardLayout = uiComponents.objs[1];
        _cutLine = uiComponents.objs[2];

        _titleText.text = APIGame.LOC_TEXT("SHOP_TEXT_62");
        _buyText.text = APIGame.LOC_TEXT("SHOP_MONTH_CARD_05");

        _accumulateText.text = APIGame.LOC_TEXT("SHOP_TEXT_64");
        _welfareText.text = APIGame.LOC_TEXT("SHOP_TEXT_54");
    }

    public override void RefreshData(object data)
    {
        base.RefreshData(data);
        Refresh();
    }

    /// <summary>
    /// Detail dialogs still open from an earlier claim are closed first, so none remains over the
    /// redrawn list.
    /// </summary>
    private void Refresh()
    {
        DailyWelfareCard dailyWelfareCard = APIGame.viewManager.GetView<DailyWelfareCard>();
        if (dailyWelfareCard != null && dailyWelfareCard.gameObject.activeSelf)
        {
            dailyWelfareCard.Close(null);
        }

        DailyWelfareChest dailyWelfareChest = APIGame.viewManager.GetView<DailyWelfareChest>();
        if (dailyWelfareChest != null && dailyWelfareChest.gameObject.activeSelf)
        {
            dailyWelfareChest.Close(null);
        }

        DailyWelfareCurrencry dailyWelfareCurrencry = APIGame.viewManager.GetView<DailyWelfareCurrencry>();
        if (dailyWelfareCurrencry != null && dailyWelfareCurrencry.gameObject.activeSelf)
        {
            dailyWelfareCurrencry.Close(null);
        }

        _rewardRecordVO = _viewModel.GetDailyTopupReward();
        // Without a record the method stops before touching any widget, so the previous display
        // stays as it was.
        if (_rewardRecordVO == null)
        {
            return;
        }
        _nextServerRefreshTime = GameData.nextServerRefreshTime;


        UpdateTitle();
        UpdateAward();
        UpdateResetTime();
    }

    private void UpdateTitle()
    {
        _buyCount.text = APIGame.LOC_TEXT("SHOP_TEXT_63",_rewardRecordVO.topupPoints);

        // Markers are rebuilt from scratch on each refresh, by destroying all children of the
        // layout and cloning the _cutLine template.
        TransFormUtil.DestroyChildren(_cutLineLayout.transform);
        Rect rect = _cutLineLayout.gameObject.GetComponent<RectTransform>().rect;
        Log.Debug(rect.width);
        if (_rewardRecordVO.rewardGroup != null)
        {
            // Tiers are looked up by keys 1 to Count, so those keys must exist in rewardGroup.
            // Marker i sits at the sum of the first i segment fractions times the layout width;
            // for example, i = 2 in a 500-wide layout gives 0.3 × 500 = 150.
            for (int i = 1; i <= _rewardRecordVO.rewardGroup.Count; i++)
            {
                var itemvo = _rewardRecordVO.rewardGroup[i];
                GameObject temp = Instantiate(_cutLine, _cutLineLayout.transform);
                temp.SetActive(true);

                float cutLinePosX = GetCutLinePosX(i) * rect.width;

                (temp.transform as RectTransform).anchoredPosition = new Vector2(cutLinePosX, 0);
                temp.GetComponent<UIComponents>().texts[0].text = itemvo.config.amount.ToString();

                // The second image marks a reached tier and the first marks an unreached one.
                if (itemvo.config.amount <= _rewardRecordVO.topupPoints)
                {
                    temp.GetComponent<UIComponents>().images[0].gameObject.SetActive(false);
                    temp.GetComponent<UIComponents>().images[1].gameObject.SetActive(true);
                }
                else
                {
                    temp.GetComponent<UIComponents>().images[0].gameObject.SetActive(true);
                    temp.GetComponent<UIComponents>().images[1].gameObject.SetActive(false);
                }
            }
        }

        UpdatSlideValue();
    }

    /// <summary>
    /// Sums the first index fractions: index 1 gives 0.1, and index 3 gives 0.1 + 0.2 + 0.3 = 0.6.
    /// </summary>
    private float GetCutLinePosX(int index)
    {
        float endX = 0;
        for (int i = 0; i < index; i++)
        {
            endX += _cutLinePos[i];
        }

        return endX;
    }

    /// <summary>
    /// Fills every reached segment fully, fills the first unreached one in proportion, then stops.
    /// With thresholds 10, 30, 60, 100 and 45 points: the first two segments add 0.1 + 0.2, then
    /// (45 − 30) / (60 − 30) × 0.3 = 0.15, so the slider reads 0.45.
    /// </summary>
    private void UpdatSlideValue()
    {
        _slider.value = 0;
        _slider.maxValue = 1;

        List<int> topupPointList = new List<int>();
        
        foreach (var current in _rewardRecordVO.rewardGroup)
        {
            ActorDailyTopupRewardDetailVO temp = current.Value;
            topupPointList.Add(temp.config.amount);
        }
        // Thresholds are sorted ascending so that segment i matches the i-th smallest amount,
        // whatever the dictionary order.
        topupPointList.Sort((x, y) => x.CompareTo(y));

        for (int i = 0; i < topupPointList.Count && i < _cutLinePos.Length; i++)
        {
            int needAmount = topupPointList[i];
            if (_rewardRecordVO.topupPoints >= needAmount)
            {
                _slider.value += _cutLinePos[i];
            }
            else
            {
                float allnum = 0;
                if (i == 0)
                {
                    allnum = topupPointList[i];
                }
                else
                {
                    allnum = topupPointList[i] - topupPointList[i - 1];
                }


                float cur = 0;
                if (i == 0)
                {
                    cur = _rewardRecordVO.topupPoints;
                }
                else
                {
                    cur = _rewardRecordVO.topupPoints - topupPointList[i - 1];
                }

                float ccc = cur / allnum * _cutLinePos[i];
                _slider.value += ccc;
                break;
            }
        }
    }

    private void UpdateAward()
    {
        // Tiers are assigned to the existing children of _awardLayout in ascending amount order.
        // The cell component is added and initialized only the first time a child is used, and the
        // claim callback is reassigned on every refresh.
        List<ActorDailyTopupRewardDetailVO> rewardlist = new List<ActorDailyTopupRewardDetailVO>(_rewardRecordVO.rewardGroup.Values);
        rewardlist.Sort((x, y) => x.config.amount.CompareTo(y.config.amount));
        for (int i = 0; i < rewardlist.Count; i++)
        {
            Transform trans = _awardLayout.transform.GetChild(i);

            if (trans != null)
            {
                DailyWelfareCell welfareCell = trans.gameObject.GetComponent<DailyWelfareCell>();
                if (welfareCell == null)
                {
                    welfareCell = trans.gameObject.AddComponent<DailyWelfareCell>();
                    welfareCell.Initialize();
                }
                welfareCell.UpdatePrafab(rewardlist[i]);
                welfareCell.OnClaimButtonClick = OnClaimButtonClick;
            }
        }
    }

    /// <summary>
    /// Opens the detail dialog for the tier's reward and passes the tier itself as view data. An
    /// award whose first entry has any other target type opens nothing.
    /// </summary>
    private void OnClaimButtonClick(ActorDailyTopupRewardDetailVO topupRewardDetailVO)
    {
        if (topupRewardDetailVO.config.reward.rewardType == "award")
        {
            List<Acquisition> awards = new List<Acquisition>(topupRewardDetailVO.config.reward.awards.awards.Values);
            if (awards[0].targetType == 1)   //佣兵
            {
                APIGame.viewManager.ShowView<DailyWelfareCard>(topupRewardDetailVO);
            }
            else if (awards[0].targetType == 4 || awards[0].targetType == 2)//钻石和金币
            {
                APIGame.viewManager.ShowView<DailyWelfareCurrencry>(topupRewardDetailVO);
            }else if (awards[0].targetType == 8)    //宝箱
            {
                APIGame.viewManager.ShowView<ActivityChestBonusView>(topupRewardDetailVO);
            }
            
        }else if (topupRewardDetailVO.config.reward.rewardType == "chest")  //宝箱
        {
            APIGame.viewManager.ShowView<ActivityChestBonusView>(topupRewardDetailVO);
        }else if (topupRewardDetailVO.config.reward.rewardType == "random_card")    //无尽宝库
        {
            APIGame.viewManager.ShowView<DailyWelfareCard>(topupRewardDetailVO);
        }
    }

    /// <summary>
    /// The remaining time is clamped at zero before formatting, then a per-second tick keeps the
    /// label current.
    /// </summary>
    private void UpdateResetTime()
    {
        long leftTime = _nextServerRefreshTime - TimeUtil.ServerMilliseconds;

        if (leftTime < 0)
        {
            leftTime = 0;
        }

        _resetTime.text = APIGame.LOC_TEXT("TASK_TEXT_006", TimeUtil.FormatDdHhmmss(leftTime));
        TickUtil.TickPerSecond(RefreshResetTime);
    }

    /// <summary>
    /// Once the reset time passes, the tick stops itself and the view model is asked to refresh the
    /// dashboard. The label then shows zero.
    /// </summary>
    private void RefreshResetTime()
    {
        long leftTime = _nextServerRefreshTime - TimeUtil.ServerMilliseconds;

        if (leftTime < 0)
        {
            leftTime = 0;
            TickUtil.StopPerSecondTick(RefreshResetTime);
            
            _viewModel.RefreshDashboard();
        }

        _resetTime.text = APIGame.LOC_TEXT("TASK_TEXT_006", TimeUtil.FormatDdHhmmss((long)leftTime));
    }

    /// <summary>
    /// Refresh is subscribed here, so view model changes redraw the dialog only while listeners are
    /// attached; RemoveListener undoes each assignment.
    /// </summary>
    public override void AddListener()
    {
        base.AddListener();
        UIEventTrigger.Get(_closeButton).onClick = Close;
        UIEventTrigger.Get(_infoButton).onClick = OnInfoButtonClick;
        UIEventTrigger.Get(_buyButton).onClick = OnBuyButtonClick;

        _viewModel.DailyTopupRewardChange += Refresh;
    }

    public override void RemoveListener()
    {
        base.RemoveListener();
        UIEventTrigger.Get(_closeButton).onClick = null;
        UIEventTrigger.Get(_infoButton).onClick = null;
        UIEventTrigger.Get(_buyButton).onClick = null;

        _viewModel.DailyTopupRewardChange -= Refresh;
    }

    private void OnInfoButtonClick(GameObject obj)
    {
        APIGame.moduleManager.DispaterEventToModule("CheckInModule", "checkInRuleModule_show", APIGame.LOC_TEXT_N("RULES_DAILY_TOPUP"));
    }

    /// <summary>
    /// Closes this dialog first, unwinds the view stack to an existing ShopTotalView if one is
    /// present, then opens the shop.
    /// </summary>
    private void OnBuyButtonClick(GameObject obj)
    {
        Close(null);

        if (APIGame.viewManager.GetView<ShopTotalView>() != null)
        {
            APIGame.viewManager.PopViewUntil<ShopTotalView>();
            
        }
        GameUtil.OpenShop(6,true);
    }

    /// <summary>
    /// Stops the countdown so the tick no longer updates a dialog that has exited.
    /// </summary>
    public override void OnExitComplete()
    {
        base.OnExitComplete();
        TickUtil.StopPerSecondTick(RefreshResetTime);
    }
}
