/*
 * Shop list cell for a lucky bag. It shows the bag's name, a fixed localized text, the prize
 * mercenary's head and border, the bag's background image and a countdown to the bag's end.
 * UpdatePrafab must run before FixedUpdate reads the stored bag. A click passes the bag to
 * OnLuckyBagCellClick.
 */
using gameObjectFactory;
using UnityEngine;
using UnityEngine.UI;
using System;

public class LuckyBagCell : CustormComponent
{
    private UIText _luckyBagName;
    private UIText _leftTime;
    private UIText _precentGetText;
    private Image _luckyBg;
    private Image _frame;
    private GameObject ultmateHero;

    public Action<ActorLuckyBagVO> OnLuckyBagCellClick;
    private ActorLuckyBagVO _actorLuckyBag;

    private CanvasGroup m_cg;

    /// <summary>
    /// Fetched from ShopTotalView on first use and cached.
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
        _luckyBagName = uiComponents.texts[0] as UIText;
        _leftTime = uiComponents.texts[1] as UIText;
        _precentGetText = uiComponents.texts[2] as UIText;
        _luckyBg = uiComponents.images[0];
        _frame = uiComponents.images[1];
        ultmateHero = uiComponents.objs[0];

        UIEventTriggerInScrollRect.Get(this).onClick = (GameObject go) =>
        {
            if (OnLuckyBagCellClick != null)
            {
                OnLuckyBagCellClick(_actorLuckyBag);
            }
        };
    }

    public virtual void UpdatePrafab(ActorLuckyBagVO actorLuckyBag)
    {
        this._actorLuckyBag = actorLuckyBag;
        this._luckyBagName.text = actorLuckyBag.luckyBag.name;
        this._precentGetText.text = APIGame.LOC_TEXT("SHOP_TEXT_53");

        // The prize id is looked up as a mercenary and wrapped in a StaticalCardVO to get its head
        // and border sprites.
        StaticalCardVO cardVO = StaticalCardVO.Initialize(DataHelper.GetMercenary(actorLuckyBag.luckyBag.prize.id));
        UIUtils.SetSprite(ultmateHero.GetComponent<UIComponents>().images[0], cardVO.headerImage);
        UIUtils.SetSprite(ultmateHero.GetComponent<UIComponents>().images[1], cardVO.borderImage);
        UIUtils.SetSprite(_luckyBg, actorLuckyBag.luckyBag.resource.image);

    }

    /// <summary>
    /// Never cleared in this class, so once the bag ends this cell's countdown stays stopped.
    /// </summary>
    bool leftTimeOut = false;
    private void FixedUpdate()
    {
        if (leftTimeOut)
        {
            return;
        }
        // No countdown work while the shop view's canvas group is not blocking raycasts.
        if (!cg.blocksRaycasts)
        {
            return;
        }
        // Time left in milliseconds plus one second; a negative value means the bag has ended and
        // is clamped to 0, so the last text shows a zero countdown.
        long offset = _actorLuckyBag.luckyBag.endTime + 1000 - TimeUtil.ServerMilliseconds;
        if (offset < 0)
        {
            leftTimeOut = true;
            offset = 0;
        }
        // More than 31 days left hides the countdown label.
        if (System.TimeSpan.FromMilliseconds(offset).Days > 31)
        {
            _leftTime.gameObject.SetActive(false);
        }
        else
        {
            _leftTime.gameObject.SetActive(true);
            _leftTime.text = APIGame.LOC_TEXT("MINE_ARENA_012", TimeUtil.FormatCountdownDay(offset));
        }
        // Reached on only one pass, since the flag makes every later call return early.
        if (leftTimeOut)
        {
            Log.Debug("倒计时结束");
            GameData.actor.Notify("ACTOR_PROMOTION_TIME_OUT");
        }
    }
}
