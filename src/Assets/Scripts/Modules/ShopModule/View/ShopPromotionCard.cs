/*
 * Shop card for a special promotion. It shows the promotion's name, cost, misc text, two reward
 * heroes side by side, a background and a countdown to the promotion's end. UpdatePrafab fills the
 * widgets from a ShopPromotionSpecialVO and must run before FixedUpdate reads the stored
 * promotion. The countdown runs on every fixed step, whatever the shop view's raycast state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShopPromotionCard : CustormComponent
{
    private UIText _promotionName;
    private UIText _disCount;
    private UIText _timeLimit;
    private IconText _costText;
    private Image _bg;
    private Image _frame;
    private GameObject limitHero;
    private GameObject limitHero1;

    private UIText _leftNum;
    private UIText _rightNum;

    private Image _leftHeroImage;
    private Image _leftHeroFrame;

    private Image _rightHeroImage;
    private Image _rightHeroFrame;

    private ShopPromotionSpecialVO _promotion;

    public Action<ShopPromotionSpecialVO> OnPromotionChestCardClick;

    protected override void InitComponent()
    {
        _promotionName = uiComponents.texts[0] as UIText;
        _costText = uiComponents.texts[1] as IconText;
        _disCount = uiComponents.texts[2] as UIText;
        _timeLimit = uiComponents.texts[3] as UIText;
        _bg = uiComponents.images[0];
        _frame = uiComponents.images[1];
        limitHero = uiComponents.objs[0];

        _leftNum = limitHero.GetComponent<UIComponents>().texts[0] as UIText;
        _leftHeroImage = limitHero.GetComponent<UIComponents>().images[0];
        _leftHeroFrame = limitHero.GetComponent<UIComponents>().images[1];

        limitHero1 = uiComponents.objs[1];
        _rightNum = limitHero1.GetComponent<UIComponents>().texts[0] as UIText;
        _rightHeroImage = limitHero1.GetComponent<UIComponents>().images[0];
        _rightHeroFrame = limitHero1.GetComponent<UIComponents>().images[1];

        UIEventTriggerInScrollRect.Get(this).onClick = (GameObject go) =>
        {
            if (OnPromotionChestCardClick != null)
            {
                OnPromotionChestCardClick(_promotion);
            }
        };
    }


    public void UpdatePrafab(ShopPromotionSpecialVO promotionVo)
    {
        this._promotion = promotionVo;
        this._promotionName.text = promotionVo.name;
        // A non-iap price with a zero money amount shows the localized SHOP_TEXT_52 text instead
        // of the cost text.
        if(promotionVo.priceType!="iap"&&promotionVo.money.amount == 0)
        {
            this._costText.text = APIGame.LOC_TEXT("SHOP_TEXT_52");
        }
        else
        {
            this._costText.text = promotionVo.costText;
        }
        this._costText.SetStyle(UITextStyleType.E_ShopPromotionCard_CostText_IconFront);
        // Turns literal backslash-n sequences in the misc text into real line breaks.
        this._disCount.text = promotionVo.promotion.misc.Replace("\\n", "\n");

        Dictionary<string, Acquisition> awards = promotionVo.promotion.awards;
        // Exactly two awards keyed "1" (left) and "2" (right) are required. Otherwise the method
        // returns here, leaving the hero slots and background as the previous call set them.
        if (awards == null || awards.Count != 2)
        {
            return;
        }
        Acquisition leftAs = awards["1"];
        this._leftNum.text = "x" + leftAs.amount;
        UIUtils.SetSprite(this._leftHeroFrame, leftAs.border);
        UIUtils.SetSprite(this._leftHeroImage, leftAs.resource.icon);

        Acquisition rightAs = awards["2"];
        this._rightNum.text = "x" + rightAs.amount;
        UIUtils.SetSprite(this._rightHeroFrame, rightAs.border);
        UIUtils.SetSprite(this._rightHeroImage, rightAs.resource.icon);

        // Uses the default chest background when the promotion has no image.
        UIUtils.SetSprite(this._bg, string.IsNullOrEmpty(promotionVo.promotion.resource.image) ? "shop_promotion_chest_bg" : promotionVo.promotion.resource.image);
    }
    /// <summary>
    /// Once set, nothing here clears it, so this card's countdown and notification stop for the
    /// rest of its life.
    /// </summary>
    bool leftTimeOut = false;
    private void FixedUpdate()
    {
        if (leftTimeOut)
        {
            return;
        }
        // Milliseconds until one second past the end time; a negative value is clamped to 0 and
        // marks the promotion as ended.
        long offset = _promotion.promotion.endTime + 1000 - TimeUtil.ServerMilliseconds;
        if (offset < 0)
        {
            leftTimeOut = true;
            offset = 0;
        }
        // More than 31 days left hides the time label.
        if (System.TimeSpan.FromMilliseconds(offset).Days > 31)
        {
            _timeLimit.gameObject.SetActive(false);
        }
        else
        {
            _timeLimit.gameObject.SetActive(true);
            _timeLimit.text = APIGame.LOC_TEXT("MINE_ARENA_012", TimeUtil.FormatCountdownDay(offset));
        }
        // Sent on only the first pass after expiry; later passes return at the top.
        if (leftTimeOut)
        {
            Log.Debug("倒计时结束");
            GameData.actor.Notify("ACTOR_PROMOTION_TIME_OUT");
        }
    }
}
