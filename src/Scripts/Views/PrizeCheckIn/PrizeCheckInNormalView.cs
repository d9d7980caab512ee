/*
 * Shows one check-in day in detail, with up to two reward cards, and claims that day's reward.
 * RefreshData fills both cards from the day's data and keeps that data. A click on the first card
 * asks the view model to claim the day and closes the dialog. When the view model reports a
 * change, Refresh finds the same day by checkDay and redraws with the new data. A checkEvent
 * signal delivers the claimed card to CheckOver, which shows a new hero, a reward mail window, or
 * a prop drop starting from the item last tapped on the main page.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using superFunction;

public class PrizeCheckInNormalView : MiddleDialog
{
        public const string UI_RES_NAME = "PrizeCheckInNormalPanel";
        public const string CHECK_EVENT_NAME = "checkEvent";

        // 控制组件
        Button _closeButton;

        // 数据组件
        GameObject _prizeCheckInCardOne;
        GameObject _prizeCheckInCardTwo;


        // 其他组件
        GameObject _cardPanelObj;
        Image _cutLine;
        public PrizeCheckInMainPageViewModel _viewModel;

        CheckInDailyVO _vo;


        public override void Init()
        {
                base.Init();
                InitComponents();
                _viewModel = APIGame.viewModelManager.prizeCheckInMainPageViewModel;
                _viewModel.ChangeHandler += Refresh;
                // The listener is bound to this view's game object under CHECK_EVENT_NAME and
                // hands a StaticalCardVO to CheckOver.
                SuperFunction.Instance.AddEventListener<StaticalCardVO>(this.gameObject, CHECK_EVENT_NAME, CheckOver);

        }

        // 监听回调，用于领取每日签到后，刷新面板数据。
        void Refresh()
        {
                List<CheckInDailyVO> _vos = _viewModel.GetCheckInData();
                foreach (CheckInDailyVO _voItem in _vos)
                {
                        // This reads _vo.checkDay, so RefreshData must have stored a day before
                        // the view model raises a change. Every entry with a matching checkDay
                        // redraws the panel, so the last match wins.
                        if (_voItem.checkDay == _vo.checkDay)
                        {
                                _vo = _voItem;
                                UpdatePrafab(_vo);
                                UpdateContents(_vo);
                        }
                }
        }

        /// <summary>
        /// 初始化组件
        /// </summary>
        void InitComponents()
        {
                _closeButton = uiComponents.buttons[0];
                _cardPanelObj = uiComponents.objs[0];
                _cutLine = uiComponents.images[0];
                _prizeCheckInCardOne = uiComponents.objs[1];
                _prizeCheckInCardTwo = uiComponents.objs[2];

        }

        /// <summary>
        /// 初始化面板展示数据。
        /// </summary>
        /// <param name="data"></param>
        public override void RefreshData(object data)
        {
                base.RefreshData(data);
                CheckInDailyVO _checkInDailyVo = data as CheckInDailyVO;
                UpdatePrafab(_checkInDailyVo);
                UpdateContents(_checkInDailyVo);
                // _vo is stored after drawing, so the drawing calls work from the argument and not
                // from the field.
                _vo = _checkInDailyVo;

        }


        public override void AddListener()
        {
                base.AddListener();
                UIEventTrigger.Get(_closeButton).onClick = Close;
        }

        public override void RemoveListener()
        {
                base.RemoveListener();
                UIEventTrigger.Get(_closeButton).onClick = null;
        }

        public void UpdatePrafab(CheckInDailyVO vo)
        {
                // A vipLevel of 0 hides the second card and the divider line. Any other level
                // shows both.
                if (vo.vipLevel == 0)
                {
                        _cutLine.gameObject.SetActive(false);
                        _prizeCheckInCardTwo.gameObject.SetActive(false);
                }
                else
                {
                        _cutLine.gameObject.SetActive(true);
                        _prizeCheckInCardTwo.gameObject.SetActive(true);
                }
        }

        public void UpdateContents(CheckInDailyVO vo)
        {
                GameObject goFirst = _prizeCheckInCardOne.gameObject;
                goFirst.AddComponent<PrizeCheckInCard>();
                GameObject goSecond = _prizeCheckInCardTwo.gameObject;
                goSecond.AddComponent<PrizeCheckInCard>();

                PrizeCheckInCard _checkInCardFirst = goFirst.GetComponent<PrizeCheckInCard>();
                _checkInCardFirst.Initialize();
                _checkInCardFirst.UpdatePrafabFirst(vo);
                // Only the first card gets the click callback that claims the day. The second card
                // only displays its part of the data.
                _checkInCardFirst.callback = Click;
                PrizeCheckInCard _checkInCardSecond = goSecond.GetComponent<PrizeCheckInCard>();
                _checkInCardSecond.Initialize();
                _checkInCardSecond.UpdatePrafabSecond(vo);

        }

        //根据点击事件传回的数据领取奖励
        private void Click(CheckInDailyVO _checkInDailyVo)
        {          
                // The claim request passes the day number and its card. The result is not handled
                // here; it arrives later through the view model's change event and the check
                // event.
                _viewModel.GetStatus(_checkInDailyVo.checkDay,_checkInDailyVo.staticalCardVo);
                Close(null);
        }

        private void CheckOver(int _index, StaticalCardVO _vo)
        {    
                // cardType 1 is treated as a hero card. If the hero is new by id and amount, the
                // summon view opens. Otherwise the card goes to the mail module's item reward
                // window as a one-item list.
                if (_vo.cardType == 1)
                {
                        //丢卡包
                        if (GameUtil.CheckHeroIsNew(_vo.id, _vo.amount))
                        {
                                APIGame.viewManager.ShowView<SummonHeroView>(_vo);
                        }
                        else
                        {
                                PrizeCheckInReward _prizeCheckInReward = PrizeCheckInReward.Initialize(_vo);
                                APIGame.moduleManager.DispaterEventToModule("MailModule", "MailModule_ItemReward_show", new List<PrizeCheckInReward>() { _prizeCheckInReward });
                        }
                }
                else 
                {
                        /** 
                         * 道具掉落
                         */ 
                        PrizeCheckInReward _prizeCheckInReward = PrizeCheckInReward.Initialize(_vo);
                        // Any other card type drops as a product starting from the position of the
                        // item last tapped on the main page, so that page must be open and have a
                        // recorded item.
                        GamePruduct _gamePruduct = new GamePruduct { startGO = APIGame.viewManager.GetView<PrizeCheckInMainPageView>().GetChooseItem().transform.position,
                                                                     data=new List<PrizeCheckInReward>(){_prizeCheckInReward } };
                        GameData.actor.Notify("PRODUCT_DROP", _gamePruduct);
                }
                
        }

}
public class PrizeCheckInReward : Acquisition
{
        /// <summary>
        /// Copies the card's id, type and amount into a new reward object, which the mail window
        /// and the product drop both take.
        /// </summary>
        public static PrizeCheckInReward Initialize(StaticalCardVO vo)
        {
                PrizeCheckInReward _prizeCheckInReward = new PrizeCheckInReward();
                _prizeCheckInReward.targetId = vo.id;
                _prizeCheckInReward.targetType = vo.cardType;
                _prizeCheckInReward.amount = vo.amount;
                return _prizeCheckInReward;
        }
}
