/*
 * Shop list cell for a lottery. It shows the lottery's name, the actor's lottery ticket count, the
 * first prize reward's icon, border and amount, and a countdown to the lottery's end. UpdatePrafab
 * must run before the first FixedUpdate, because the countdown reads the stored lottery. A click
 * passes that lottery to OnLotteryCellClick.
 */
using gameObjectFactory;
using UnityEngine;
using UnityEngine.UI;
using System;

public class LotteryShopCell : CustormComponent
{
    private ActorLotteryVO _actorLotteryVO;
    private UIText _lotteryName;
    private UIText _leftTime;
    private UIText _contaionText;
    private UIText _numText;

    private IconText _ticketText;
    private Image _bg;
    private Image _fram;
    private Image _heroHead;
    private Image _heroBoard;
    private GameObject _ultHero;
    public Action<ActorLotteryVO> OnLotteryCellClick;

    private CanvasGroup m_cg;

    /// <summary>
    /// Looked up from ShopTotalView the first time it is needed, then cached.
    /// </summary>
    private CanvasGroup cg
    {
        get
        {
            if (m_cg == null)
            {
                m_cg = APIGame.viewManager.GetView<ShopTotalView>().GetComponent<CanvasGroup>();
            }
            return m_cg;
        }
    }

    protected override void InitComponent()
    {
        _lotteryName = uiComponents.texts[0] as UIText;
        _leftTime = uiComponents.texts[1] as UIText;
        _ticketText = uiComponents.texts[2] as IconText;
        _ticketText.StyleType = UITextStyleType.IconFront;
        _contaionText = uiComponents.texts[3] as UIText;
        _contaionText.text = APIGame.LOC_TEXT("SHOP_TEXT_77");
        _numText = uiComponents.texts[4] as UIText;
        _bg = uiComponents.images[0];
        _fram = uiComponents.images[1];
        _heroHead = uiComponents.images[2];
        _heroBoard = uiComponents.images[3];

        UIEventTriggerInScrollRect.Get(this).onClick = (GameObject go) =>
        {
            if (OnLotteryCellClick != null)
            {
                OnLotteryCellClick(_actorLotteryVO);
            }
        };
    }

    public virtual void UpdatePrafab(ActorLotteryVO actorLotteryVO)
    {
        this._actorLotteryVO = actorLotteryVO;
        this._lotteryName.text = actorLotteryVO.lottery.name;
        this._ticketText.text = APIGame.LOC_TEXT("SHOP_TEXT_76", "tiny_icon_lottery_ticket", GameData.actor.actorValue.lotteryToken);
        var reward = _actorLotteryVO.prize.rewards[0];
        this._numText.text = "x" + reward.amount;
        UIUtils.SetSprite(_heroHead, reward.resource.icon);
        UIUtils.SetSprite(_heroBoard, reward.border);
    }

    /// <summary>
    /// Once set, nothing in this class clears it, so the countdown and the notification stop for
    /// the life of this component.
    /// </summary>
    bool leftTimeOut = false;
    private void FixedUpdate()
    {
        if (leftTimeOut)
        {
            return;
        }
        // Skip the countdown while the shop view's canvas group does not block raycasts.
        if (!cg.blocksRaycasts)
        {
            return;
        }
        // Milliseconds until one second past the end time; an end time 5000 ms away gives 6000.
        long offset = _actorLotteryVO.lottery.endTime + 1000 - TimeUtil.ServerMilliseconds;
        if (offset < 0)
        {
            leftTimeOut = true;
            offset = 0;
        }
        // More than 31 days left hides the label.
        if (System.TimeSpan.FromMilliseconds(offset).Days > 31)
        {
            _leftTime.gameObject.SetActive(false);
        }
        else
        {
            _leftTime.gameObject.SetActive(true);
            _leftTime.text = APIGame.LOC_TEXT("MINE_ARENA_012", TimeUtil.FormatCountdownDay(offset));
        }
        // The expiry notification goes out once: the first pass after time runs out shows a zero
        // countdown and sends it, and every later pass returns at the top.
        if (leftTimeOut)
        {
            Log.Debug("倒计时结束");
            GameData.actor.Notify("ACTOR_PROMOTION_TIME_OUT");
        }
    }
}
