/*
 * Fills a reward card's sprites and amount text from a StaticalCardVO for several layouts.
 * InitComponent binds the amount text and images from fixed uiComponents slots and must run before
 * any update method. Each update method sets the hero and frame sprites and writes the amount,
 * with a '+' prefix for currencies and 'x' otherwise. It then picks a text style by card type, by
 * currency and, in UpdateAwardPrefab, by display scale; cases with no matching branch keep the
 * style the text already had.
 */
using UnityEngine;
using UnityEngine.UI;

public class AwardHeroCard: StaticalCard
{
    public UIText amountText;
    public Image attactType;

    /// <summary>
    /// Slot order is fixed: texts[0] is the amount, images[0] the hero, images[1] the frame and
    /// images[2], when present, the attack-type icon.
    /// </summary>
    protected override void InitComponent()
    {
        amountText = uiComponents.texts[0] as UIText;
        heroImage = uiComponents.images[0];
        frameImage = uiComponents.images[1];
        // The attack-type image is optional: with only two images it stays null and every update
        // method skips it.
        if (uiComponents.images.Length > 2) {
            attactType = uiComponents.images[2];
        } else {
            attactType = null;
        }
    }
    /// <summary>
    /// Small-card layout that never touches the attack-type image. Currency cards other than Gold
    /// and Diamond keep their previous style; this method tests cardVo.id, whereas
    /// UpdateAwardPrefab tests currencyId.
    /// </summary>
    public void UpdatePrafab(StaticalCardVO cardVo)
    {
        UIUtils.SetSprite(heroImage, cardVo.headerImage);
        UIUtils.SetSprite(frameImage,cardVo.borderImage);
        if (cardVo.cardType == (int)eCARD_TYPE.TYPE_HERO)
        {
            // Hero cards use one style for the 'x' count, and the final else gives other types a
            // different one.
            amountText.StyleType = UITextStyleType.Style_BT_9;
            amountText.text = "x" + cardVo.amount.ToString();
        }
        else if (cardVo.cardType == (int)eCARD_TYPE.TYPE_CURRENCY) 
        {
            amountText.text = "+" + cardVo.amount.ToString();
            if (cardVo.id == (int)eCURRENCY_TYPE.Gold)
            {
                amountText.StyleType = UITextStyleType.Style_BT_158;
            }
            else if (cardVo.id == (int)eCURRENCY_TYPE.Diamond)
            {
                amountText.StyleType = UITextStyleType.Style_BT_149;
            }
        }
        else
        {
            // Any type that is neither hero nor currency, such as an item, lands here.
            amountText.StyleType = UITextStyleType.Style_BT_10;
            amountText.text = "x" + cardVo.amount.ToString();
        }
    }
    /// <summary>
    /// Large-card layout: heroes show and refresh the attack-type icon, currencies hide it, and any
    /// other type leaves it as it was.
    /// </summary>
    public void UpdatePrefabBigCard(StaticalCardVO cardVo)
    {
        UIUtils.SetSprite(heroImage, cardVo.headerImage);
        UIUtils.SetSprite(frameImage, cardVo.borderImage);
        if (cardVo.cardType == (int)eCARD_TYPE.TYPE_HERO)
        {
            amountText.StyleType = UITextStyleType.Style_BT_ChapterCard_1;
            amountText.text = "x" + cardVo.amount.ToString();
            if(attactType != null)
            {
                attactType.gameObject.SetActive(true);
                UIUtils.SetSprite(attactType, cardVo.attackTypeImage);
            }
        }
        else if (cardVo.cardType == (int)eCARD_TYPE.TYPE_CURRENCY)
        {
            amountText.text = "+" + cardVo.amount.ToString();
            if (attactType != null) {
                attactType.gameObject.SetActive(false);
            }
            if (cardVo.id == (int)eCURRENCY_TYPE.Gold)
            {
                amountText.StyleType = UITextStyleType.Style_BT_62;
            }
            else if (cardVo.id == (int)eCURRENCY_TYPE.Diamond)
            {
                amountText.StyleType = UITextStyleType.Style_BT_60;
            }
        }
        else
        {
            amountText.StyleType = UITextStyleType.Style_BT_ChapterCard_1;
            amountText.text = "x" + cardVo.amount.ToString();
        }
    }
    /// <summary>
    /// Always prefixes '+' and leaves the text style and attack-type icon unchanged, whatever the
    /// card type.
    /// </summary>
    public void UpdatePrafabPlus(StaticalCardVO cardVo)
    {
        UIUtils.SetSprite(heroImage, cardVo.headerImage);
        UIUtils.SetSprite(frameImage, cardVo.borderImage);
        amountText.text = "+" + cardVo.amount.ToString();
    }
    /// <summary>
    /// 更新奖励UICard, scale为缩放倍数，两个文本样式随倍数匹配
    /// </summary>
    /// <param name="cardVo">Card vo.</param>
    /// <param name="scale">Scale.</param>
    public void UpdateAwardPrefab(StaticalCardVO cardVo, float scale)
    {
        UIUtils.SetSprite(heroImage, cardVo.headerImage);
        UIUtils.SetSprite(frameImage, cardVo.borderImage);
        if (cardVo.cardType == (int)eCARD_TYPE.TYPE_HERO)
        {
            amountText.text = "x" + cardVo.amount.ToString();
            // Scale is compared for exact float equality, so only 1.5, 1, 0.7, 0.6 and 0.4 select
            // a style. A hero at scale 0.6 with amount 3 shows 'x3' in Style_BT_28, while a value
            // like 0.75 keeps the old style.
            if (scale == 1.5f)
            {
                amountText.StyleType = UITextStyleType.Style_BT_12;
            }
            else if (scale == 1f)
            {
                amountText.StyleType = UITextStyleType.Style_BT_ChapterCard_1;
            }
            else if (scale == 0.7f)
            {
                amountText.StyleType = UITextStyleType.Style_BT_28;
            }
            else if (scale == 0.6f)
            {
                amountText.StyleType = UITextStyleType.Style_BT_28;
            }
            else if (scale == 0.4f)
            {
                amountText.StyleType = UITextStyleType.Style_BT_9;
            }
            // Shown and refreshed only for heroes; the currency and other branches hide it.
            if (attactType != null)
            {
                attactType.gameObject.SetActive(true);
                UIUtils.SetSprite(attactType, cardVo.attackTypeImage);
            }
        }
        else if (cardVo.cardType == (int)eCARD_TYPE.TYPE_CURRENCY)
        {
            amountText.text = "+" + cardVo.amount.ToString();
            if (attactType != null)
            {
                attactType.gameObject.SetActive(false);
            }
            // Only Gold gets its own style set; Diamond and every other currency take the branch
            // below.
            if (cardVo.currencyId == (int)eCURRENCY_TYPE.Gold)
            {
                if (scale == 1.5f)
                {
                    amountText.StyleType = UITextStyleType.Style_BT_37;
                }
                else if (scale == 1f)
                {
                    amountText.StyleType = UITextStyleType.Style_BT_62;
                }
                else if (scale == 0.7f)
                {
                    amountText.StyleType = UITextStyleType.Style_BT_24;
                }
                else if (scale == 0.6f)
                {
                    amountText.StyleType = UITextStyleType.Style_BT_24;
                }
                else if (scale == 0.4f)
                {
                    amountText.StyleType = UITextStyleType.Style_BT_158;
                }
            }
            else
            {
                if (scale == 1.5f)
                {
                    amountText.StyleType = UITextStyleType.Style_BT_35;
                }
                else if (scale == 1f)
                {
                    amountText.StyleType = UITextStyleType.Style_BT_60;
                }
                else if (scale == 0.7f)
                {
                    amountText.StyleType = UITextStyleType.Style_BT_21;
                }
                else if (scale == 0.6f)
                {
                    amountText.StyleType = UITextStyleType.Style_BT_21;
                }
                else if (scale == 0.4f)
                {
                    amountText.StyleType = UITextStyleType.Style_BT_149;
                }
            }
        }
        else
        {
            // Types other than hero and currency share the hero styles at each scale but hide the
            // attack-type icon.
            amountText.text = "x" + cardVo.amount.ToString();
            if (attactType != null)
            {
                attactType.gameObject.SetActive(false);
            }
            if (scale == 1.5f)
            {
                amountText.StyleType = UITextStyleType.Style_BT_12;
            }
            else if (scale == 1f)
            {
                amountText.StyleType = UITextStyleType.Style_BT_ChapterCard_1;
            }
            else if (scale == 0.7f || scale == 0.6f)
            {
                amountText.StyleType = UITextStyleType.Style_BT_28;
            }
            else if (scale == 0.4f)
            {
                amountText.StyleType = UITextStyleType.Style_BT_9;
            }
        }
    }
}
