/*
 * Lists the daily check-in rewards for the month in a scroll view and shows how many days have
 * been signed this month. The data comes from the shared check-in view model. Init subscribes
 * ChangeAll to its change event, and both RefreshData and ChangeAll rebuild the list and the
 * title. Tapping a reward item first records that item, then either opens the claim view for that
 * day or shows a tip with the card name. The claim view reads the recorded item back to use as the
 * start point of a prop drop.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using superFunction;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PrizeCheckInMainPageView : BigDialog
{
        public const string UI_RES_NAME = "PrizeCheckInMainPagePanel";



        // control Btn
        Button _closeButton;
        Text _titleText;
        int times;
        GameObject _prizeCheckInCardItemObj;
        ScrollRect _scrollView;
        Button _infoButton;

        PrizeCheckInMainPageViewModel _viewModel;

        GameObject _chooseItem;
        /// <summary>
        /// Maps month numbers 1 to 12 to localization keys. Any other month number makes the lookup
        /// in ChangeAll throw.
        /// </summary>
        Dictionary<int, string> months = new Dictionary<int, string>()
        {
            {1,"CHECKIN_MONTH_1" },
            {2,"CHECKIN_MONTH_2" },
            {3,"CHECKIN_MONTH_3" },
            {4,"CHECKIN_MONTH_4" },
            {5,"CHECKIN_MONTH_5" },
            {6,"CHECKIN_MONTH_6" },
            {7,"CHECKIN_MONTH_7" },
            {8,"CHECKIN_MONTH_8" },
            {9,"CHECKIN_MONTH_9" },
            {10,"CHECKIN_MONTH_10" },
            {11,"CHECKIN_MONTH_11" },
            {12,"CHECKIN_MONTH_12" },
        };
        public override void Init()
        {
                base.Init();
                InitComponent();
                _viewModel = APIGame.viewModelManager.prizeCheckInMainPageViewModel;
                _viewModel.ChangeHandler += ChangeAll;
        }

        // 从后台接受的data
        public override void RefreshData(object data)
        {
                base.RefreshData(data);
                UpdteDailyCheckInList();
                RefreshTitleText();
        }

        void LateUpdate()
        {
                // This runs every frame, so vertical scrolling stays locked exactly while a guide
                // is running.
                _scrollView.vertical = !GuideWeakManager.inGuiding;
        }

        // 领取到奖励后，刷新缓存data
        public void ChangeAll()
        {
                Debug.Log("ChangeAll");
                CheckInMonthVo _titleData = _viewModel.GetTitleData();
                string month = months[_titleData.month];
                // With status 1, today counts as signed, so day 12 gives 12. Any other status
                // gives 11.
                if (_titleData.status == 1)
                {
                        times = _titleData.day;
                }
                else
                {
                        times = _titleData.day - 1;
                }
                RefreshTitleText();
                UpdteDailyCheckInList();
        }

        /// <summary>
        /// 更新每日奖励数据
        /// </summary>
        public void UpdteDailyCheckInList()
        {
                List<CheckInDailyVO> _vos = _viewModel.GetCheckInData();
                RectTransform _content = _scrollView.content;
                int _childCount = _content.transform.childCount;
                int _index = 0;
                // Existing children of the content are reused in order. New items are cloned from
                // the template only when the list is longer than the number of children already
                // present.
                foreach (CheckInDailyVO _vo in _vos)
                {
                        GameObject go;
                        if (_index < _childCount)
                        {
                                go = _content.transform.GetChild(_index).gameObject;
                        }
                        else
                        {
                                go = GameObject.Instantiate(_prizeCheckInCardItemObj.gameObject, _content.transform).gameObject;
                        }

                        // A reused child may already carry the component, so it is added only when
                        // missing.
                        if (go.GetComponent<PrizeCheckInCardItem>() == null)
                        {
                                go.AddComponent<PrizeCheckInCardItem>();
                        }
                        var _checkInCard = go.GetComponent<PrizeCheckInCardItem>();
                        _checkInCard.Initialize();
                        _checkInCard.UpdatePrafab(_vo);
                        _checkInCard.callback = OpenPrizeCheckInNormalView;
                        _index++;
                }

                // After a 0.01 second timeout, the list scrolls to its bottom if the 21st entry
                // can still be checked in. This read needs at least 21 entries in the list.
                Utils.SetTimeout(() =>
                {
                        if (_vos[20].checkInEnable == 1)
                        {
                                _scrollView.verticalNormalizedPosition = 0;
                        }
                }, 0.01f);


        }

        /// <summary>
        /// PrizeCheckInNormalView reads this when a claimed prop drops and uses the item's position
        /// as the drop's starting point.
        /// </summary>
        public GameObject GetChooseItem()
        {
                return _chooseItem;
        }

        void OpenPrizeCheckInNormalView(CheckInDailyVO vo, GameObject go)
        {
                // The item is stored before branching, so GetChooseItem returns the last tapped
                // item in both cases.
                _chooseItem = go;
                // A checkInEnable of 0 opens the claim dialog with this day's data. Any other
                // value only shows a vertical tip with the day's card name.
                if (vo.checkInEnable == 0)
                {
                        APIGame.moduleManager.DispaterEventToModule("CheckInModule", "PrizeCheckInNormalModule_show", vo);
                }
                else
                {
                        TipsManager.TipsData _tipsData = new TipsManager.TipsData();
                        _tipsData.trigger = go;
                        _tipsData.direction = TipsDirection.VERTICAL;
                        _tipsData.data = vo.staticalCardVo.name;
                        APIGame.tipsManager.ShowTips<TipsClickView>(_tipsData);
                }
        }

        /// <summary>
        /// 初始化组件
        /// </summary>
        void InitComponent()
        {
                _closeButton = uiComponents.buttons[0];
                _titleText = uiComponents.texts[0];
                _prizeCheckInCardItemObj = uiComponents.objs[0];
                _scrollView = uiComponents.scrollRects[0];
                _infoButton = uiComponents.buttons[1];

        }

        void RefreshView()
        {

        }

        public override void AddListener()
        {
                base.AddListener();
                UIEventTrigger.Get(_closeButton).onClick = Close;
                UIEventTrigger.Get(_infoButton).onClick = OpenInfoView;
        }

        void OpenNormalView(GameObject obj)
        {
                APIGame.moduleManager.DispaterEventToModule("PrizeModule", "PrizeCheckInNormalModule_show", null);
        }

        public const string EVENT_NAME = "PrizeCheckInMainPageView_over";

        public override void RemoveListener()
        {
                base.RemoveListener();
                UIEventTrigger.Get(_closeButton).onClick = null;
                // Signals through SuperFunction, on the game's root object, that this page has
                // been left.
                SuperFunction.Instance.DispatchEvent(APIGame.Instance().gameObject, EVENT_NAME);
        }

        // 用于弹出点击打开规则的二级窗口。
        void OpenInfoView(GameObject go)
        {
                // Sends the localized rules text to the check-in module's rule window.
                APIGame.moduleManager.DispaterEventToModule("CheckInModule", "checkInRuleModule_show", APIGame.LOC_TEXT_N("RULES_CHECKIN"));
        }

        void RefreshTitleText()
        {
                // 本月签到数=总签到数%30
                if (GameData.actor.checkInRecord != null)
                {
                        // A nonzero multiple of 30 shows as 30 instead of 0. A total of 45 shows
                        // 15, 60 shows 30, and 0 or a missing record shows 0.
                        if (GameData.actor.checkInRecord.value % 30 == 0 && GameData.actor.checkInRecord.value != 0) 
                        {
                                _titleText.text = APIGame.LOC_TEXT("CHECKIN_SIGNED_THIS_MONTH", 30);
                        }
                        else 
                        {
                                _titleText.text = APIGame.LOC_TEXT("CHECKIN_SIGNED_THIS_MONTH",GameData.actor.checkInRecord.value % 30);
                        }
                }
                else
                {
                        _titleText.text = APIGame.LOC_TEXT("CHECKIN_SIGNED_THIS_MONTH", 0);
                }
                
        }



}
