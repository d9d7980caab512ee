/*
 * A shop promotion tile that shows a promotion's name, price, discount text, background and chest
 * art, an optional membership badge and a live countdown to its end time. InitComponent binds the
 * UIComponents slots, treats the fifth text and fourth image as optional, and sends a click to
 * OnPromotionChestCardClick with the current promotion. UpdatePrafab fills the tile. The countdown
 * in FixedUpdate reads _promotion, so it needs UpdatePrafab to have run first. Subclasses extend
 * both methods and bind extra slots from index 4 up.
 */
using System;
using superTween;
using UnityEngine;
using UnityEngine.UI;

public class ShopPromotionChest : CustormComponent
{
    public UIText _promotionName;
    public UIText _disCount;
    public UIText _timeLimit;
    public UIText _membershipText;
    public IconText _costText;
    public Image _bg;
    public Image _frame;
    public Image _chestImage;

    public Image _membershipImg;

    public ShopPromotionSpecialVO _promotion;
    private CanvasGroup m_cg;
    public Action<ShopPromotionSpecialVO> OnPromotionChestCardClick;

    /// <summary>
    /// Looked up once on the ShopTotalView. The countdown only advances while that view's
    /// CanvasGroup blocks raycasts.
    /// </summary>
    public CanvasGroup cg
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
        _promotionName = uiComponents.texts[0] as UIText;
        UIUtils.SetFixFontSize(_promotionName);
        _costText = uiComponents.texts[1] as IconText;
        _disCount = uiComponents.texts[2] as UIText;
        _timeLimit = uiComponents.texts[3] as UIText;
        // A prefab with fewer than five texts or four images gets null for these, and the
        // membership code checks for null.
        _membershipText = uiComponents.texts.Length < 5 ? null : uiComponents.texts[4] as UIText;
        _bg = uiComponents.images[0];
        _frame = uiComponents.images[1];
        _chestImage = uiComponents.images[2];
        _membershipImg = uiComponents.images.Length < 4 ? null : uiComponents.images[3];
        UIEventTriggerInScrollRect.Get(this).onClick = delegate
        {
            if (OnPromotionChestCardClick != null)
            {
                OnPromotionChestCardClick(_promotion);
            }
        };

        if(_membershipText != null)
        {
            _membershipText.text = APIGame.LOC_TEXT("SHOP_TEXT_94");
        }
    }

    public virtual void UpdatePrafab(ShopPromotionSpecialVO promotion)
    {
        _promotion = promotion;
        _promotionName.text = promotion.name;

        // A non-IAP promotion with a zero money amount shows the localized free label; IAP
        // promotions always show costText.
        if (promotion.priceType != "iap" && promotion.money.amount == 0)
        {
            _costText.text = APIGame.LOC_TEXT("SHOP_TEXT_52");
        }
        else
        {
            _costText.text = promotion.costText;
        }
        _costText.SetStyle(UITextStyleType.StyleBold29white);
        // Turns literal backslash-n pairs in misc into real line breaks.
        _disCount.text = promotion.promotion.misc.Replace("\\n", "\n");

        // Both art sprites fall back to default names when the resource image is null or empty.
        UIUtils.SetSprite(_bg, !string.IsNullOrEmpty(promotion.promotion.resource.image) ? promotion.promotion.resource.image : "shop_promotion_chest_bg");
        UIUtils.SetSprite(_chestImage, !string.IsNullOrEmpty(promotion.promotion.chest.resource.image) ? promotion.promotion.chest.resource.image : "promotion_chest_1");
        if (_membershipImg != null)
        {
            _membershipImg.gameObject.SetActive(promotion.promotion.membershipExclusive);
        }
    }

    /// <summary>
    /// Set once the end time has passed; after that, FixedUpdate does nothing.
    /// </summary>
    private bool leftTimeOut;
    private void FixedUpdate()
    {
        if (!leftTimeOut)
        {

            if (cg.blocksRaycasts)
            {
                // Remaining milliseconds, with one extra second added: an end of 10,000 at a
                // server time of 9,500 leaves 1,500. A negative value is clamped to 0 and marks
                // the timeout.
                long num = _promotion.promotion.endTime + 1000 - TimeUtil.ServerMilliseconds;
                if (num < 0)
                {
                    leftTimeOut = true;
                    num = 0;
                }
                // With more than 31 whole days left, the label is hidden and the text is not
                // updated.
                if (TimeSpan.FromMilliseconds(num).Days  > 31)
                {
                    _timeLimit.gameObject.SetActive(false);
                    return;
                }
                _timeLimit.gameObject.SetActive(true);
                _timeLimit.text = APIGame.LOC_TEXT("MINE_ARENA_012", TimeUtil.FormatCountdownDay(num));
            }

            // Reached in the same tick that detects the timeout, so the notification is sent once
            // per tile.
            if (leftTimeOut)
            {
                Log.Debug("倒计时结束");
                GameData.actor.Notify("ACTOR_PROMOTION_TIME_OUT", null);
            }
        }
    }
}
