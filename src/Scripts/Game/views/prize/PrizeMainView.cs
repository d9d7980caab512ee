/*
 * A full-screen prize hub that shows eight prize entries cloned from a template into a layout
 * group. Init clones the items and gives each slot a fixed sprite and name. RefreshData pulls
 * prize data from the view model and starts a per-second check-in countdown. OnEnter pushes that
 * data into the items, hooks slot 0's click to a check-in request and toggles its clock. While
 * listeners are attached, view model events update slot 2's status and slot 0's time. OnExit stops
 * both per-second ticks.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class PrizeMainView : BaseView
{
    public const string UI_RES_NAME = "PrizeMainPanel";

    private GameObject _prizeItemObj;
    private GameObject _layOutGroup;
    private PrizeItem _prizeItem;
    private PrizeViewModel _viewModel;
    private List<PrizeItem> _prizeItemList;
    private PrizeInfoVO[] _prizeData;
    private long _fitnessCountDown;
    private long _checkInCountDown;

    public override void Init()
    {
        base.Init();
        viewParams.viewType = ViewType.MODAL_WINDOW_FULL;
        _viewModel = APIGame.viewModelManager.prizeViewModel;
        // The length 8 fixes how many items CreatePrizeItem clones, before any data exists.
        // RefreshData later replaces this array with the view model's.
        _prizeData = new PrizeInfoVO[8];
        InitComponent();
        CreatePrizeItem();
        APIGame.eventManager.Register(EventNotifyType.VIEW_STACK_CHANGED, (stackTopView) =>
        {
            if ((stackTopView as BaseView) == this)
            {
                APIGame.eventManager.Dispatcher(EventNotifyType.HEADER_TEXT_CHANGED, APIGame.LOC_TEXT("HEADER_TEXT_008"));
            }
        });
    }

    private void InitComponent()
    {
        _prizeItemObj = uiComponents.objs[0];
        _layOutGroup = uiComponents.objs[1];
        // The PrizeItem is added to the template so that every clone has one.
        _prizeItem = _prizeItemObj.AddComponent<PrizeItem>();
    }

    public override void RefreshData(object data)
    {
        _prizeData = _viewModel.GetPrizeData();
        Timer(); 
        CheckInTimer(); 
    }

    public override void OnEnter()
    {
        base.OnEnter();
        RefreshPrizeItems(_prizeData);
        normalCheckIn();
    }

    public override void AddListener()
    {
        _viewModel.FreeFitnessStatusChanged += FreeFitnessStatusChanged;
        _viewModel.CheckInCountDown += CheckInClockDisplay;
    }
    
    public override void RemoveListener()
    {
        base.RemoveListener();
        _viewModel.FreeFitnessStatusChanged -= FreeFitnessStatusChanged;
        _viewModel.CheckInCountDown -= CheckInClockDisplay;
    }

    private void FreeFitnessStatusChanged(int status)
    {
        // Slot 2 is the arena entry, as assigned in CreatePrizeItem.
        var item = _prizeItemList[2];
        item.UpdateStatus(status);

    }

    private void Timer()
    {
        
    }

    private void RefreshCoolDownTime()
    {
        // The remaining time is the stored target in milliseconds minus the current server time.
        // At zero or below, the tick stops and Timer runs, but the text is still drawn once with
        // that value.
        var exactDateL = _fitnessCountDown - TimeUtil.DateToMilliseconds(TimeUtil.ServerDate);
        if (exactDateL <= 0)
        {
            TickUtil.StopPerSecondTick(RefreshCoolDownTime);
            Timer();
        }
        RefreshCoolDownTimeText(exactDateL);
    }

    private void normalCheckIn()
    {
        var status = _viewModel.SetCountDown().status;
        Log.Debug("djsahfjksahfklsjdfkjaskdjfaksljfklas" + status);
        var item = _prizeItemList[0];
        // Status 0 shows slot 0's clock; any other status hides it.
        if (status == 0)
        {
            item.clock.SetActive(true);
        }
        else
        {
            item.clock.SetActive(false);
        }
    }

    private void CheckInClockDisplay()
    {
        var item = _prizeItemList[0];
        item.UpdateTime(); 
    }

    public void CheckInTimer()
    {
        _checkInCountDown = _viewModel.GetCheckInCountDownTime();
        TickUtil.TickPerSecond(RefreshCheckInCountDownTime);
    }

    public void RefreshCheckInCountDownTime()
    {
        // For example, a target 10,000 ms ahead yields 10000 and shows via the seconds-only key as
        // 10. At zero or below the tick stops, yet this last value is still written.
        var countDown = _checkInCountDown - TimeUtil.DateToMilliseconds(TimeUtil.ServerDate);
        if (countDown <= 0)
        {
            TickUtil.StopPerSecondTick(RefreshCheckInCountDownTime);
        }
        RefreshCheckInCountDownText(countDown);
    }

    public void RefreshCheckInCountDownText(long countdown)
    {
        // TimeSpan.Hours is only the hour component (0 to 23), so days are dropped: 25 hours shows
        // as 1. For instance, 3,725,000 ms gives 1 h 2 min 5 s and uses key 001.
        TimeSpan timeSpan = TimeSpan.FromMilliseconds(countdown);
        int hour = timeSpan.Hours;
        int min = timeSpan.Minutes;
        int sec = timeSpan.Seconds;
        if (hour > 0)
        {
            _prizeItemList[0].countDownTime.text = APIGame.LOC_TEXT("PRIZE_COUNTDOWN_001", hour, min, sec);
        }
        if (hour == 0 && min > 0)
        {
            _prizeItemList[0].countDownTime.text = APIGame.LOC_TEXT("PRIZE_COUNTDOWN_002", min, sec);
        }
        if (hour == 0 && min == 0)
        {
            _prizeItemList[0].countDownTime.text = APIGame.LOC_TEXT("PRIZE_COUNTDOWN_003", sec);
        }
    }

    public override void OnExit()
    {
        base.OnExit();
        TickUtil.StopPerSecondTick(RefreshCoolDownTime);
        TickUtil.StopPerSecondTick(RefreshCheckInCountDownTime);
    }
    
    /// <summary>
    /// This uses the same formatting as the check-in countdown but writes to slot 2's text.
    /// </summary>
    private void RefreshCoolDownTimeText(long countdown)
    {
        TimeSpan timeSpan = TimeSpan.FromMilliseconds(countdown);
        int hour = timeSpan.Hours;
        int min = timeSpan.Minutes;
        int sec = timeSpan.Seconds;
        if (hour > 0)
        {
            _prizeItemList[2].countDownTime.text = APIGame.LOC_TEXT("PRIZE_COUNTDOWN_001", hour, min, sec);
        }
        if (hour == 0 && min > 0)
        {
            _prizeItemList[2].countDownTime.text = APIGame.LOC_TEXT("PRIZE_COUNTDOWN_002", min, sec);
        }
        if (hour == 0 && min == 0)
        {
            _prizeItemList[2].countDownTime.text = APIGame.LOC_TEXT("PRIZE_COUNTDOWN_003", sec);
        }
    }

    private void CreatePrizeItem()
    {
        _prizeItemList = new List<PrizeItem>();
       
        // One item is cloned per data slot. The template is then moved under this view and hidden,
        // so it is not laid out among the entries.
        for (int i = 0; i < _prizeData.Length; i++)
        {
            var item = Instantiate(_prizeItem, _layOutGroup.transform, false);
            item.Initialize();
            _prizeItemList.Add(item);
        }

        _prizeItem.transform.SetParent(transform,false);
        _prizeItem.gameObject.SetActive(false);

        // The slot mapping is fixed here; other methods rely on slot 0 being check-in and slot 2
        // the arena entry.
        UIUtils.SetSprite(_prizeItemList[0].prizeImage, "prize_check_in");
        _prizeItemList[0].prizeName.text = APIGame.LOC_TEXT("PRIZE_001");
        UIUtils.SetSprite(_prizeItemList[1].prizeImage, "prize_monthly_card");
        _prizeItemList[1].prizeName.text = APIGame.LOC_TEXT("PRIZE_002");
        UIUtils.SetSprite(_prizeItemList[2].prizeImage, "prize_arean");
        _prizeItemList[2].prizeName.text = APIGame.LOC_TEXT("PRIZE_004");
        UIUtils.SetSprite(_prizeItemList[3].prizeImage, "prize_ladder");
        _prizeItemList[3].prizeName.text = APIGame.LOC_TEXT("PRIZE_005");
        UIUtils.SetSprite(_prizeItemList[4].prizeImage, "prize_guild_war");
        _prizeItemList[4].prizeName.text = APIGame.LOC_TEXT("PRIZE_006");
        UIUtils.SetSprite(_prizeItemList[5].prizeImage, "prize_ladder_season");
        _prizeItemList[5].prizeName.text = APIGame.LOC_TEXT("PRIZE_007");
        UIUtils.SetSprite(_prizeItemList[6].prizeImage, "prize_ladder");
        _prizeItemList[6].prizeName.text = APIGame.LOC_TEXT("HERO_DETAIL_VIEW_003");
        UIUtils.SetSprite(_prizeItemList[7].prizeImage, "prize_ladder");
        _prizeItemList[7].prizeName.text = APIGame.LOC_TEXT("HERO_DETAIL_VIEW_003");


    }


    private void RefreshPrizeItems(PrizeInfoVO[] prizeData)
    {
        // This indexes _prizeItemList by data position, so the data must not hold more entries
        // than the eight items created in Init.
        for (int i = 0; i < prizeData.Length; i++)
        {
            _prizeItemList[i].RefreshPrizeItem(prizeData[i]);
        }

        // Removing before adding keeps a single OpenCheckInView subscription even though OnEnter
        // runs on every entry.
        _prizeItemList[0].openView -= OpenCheckInView;
        _prizeItemList[0].openView += OpenCheckInView;
    }

    private void OpenMonthCardView(PrizeInfoVO prizeInfoVO)
    {
        APIGame.moduleManager.DispaterEventToModule("PrizeModule", "PrizeMonthCardAwardModule_show", prizeInfoVO.status);
    }

    private void OpenArenaChestView(PrizeInfoVO prizeInfoVO)
    {
  

    }

    private void OpenFreeStaminaView(PrizeInfoVO prizeInfoVo)
    {
    }




    private void OpenCheckInView(PrizeInfoVO prizeInfoVO)
    {
        // Clicking slot 0 sends the check-in request through the view model instead of opening a
        // view.
        _viewModel.SendCheckInRequest();

    }

    private void OpenCheckInNormalView(PrizeInfoVO prizeInfoVO)
    {
        APIGame.moduleManager.DispaterEventToModule("PrizeModule", "PrizeCheckInNormalModule_show", null);
    }

}
