/*
 * A reward card with a portrait, frame and amount label. UpdatePrafab with a StaticalCardVO shows
 * the amount in a style chosen by card type. The parameterless overload switches to the free-award
 * sprite and hides the amount.
 */
using UnityEngine.UI;

public class DroppingCard : StaticalCard
{
    public UIText amountText;

    protected override void InitComponent()
    {
        amountText = uiComponents.texts[0] as UIText;
        heroImage = uiComponents.images[0];
        frameImage = uiComponents.images[1];
    }

    public void UpdatePrafab(StaticalCardVO carVo)
    {
        UIUtils.SetSprite(heroImage, carVo.headerImage);
        UIUtils.SetSprite(frameImage, carVo.borderImage);
        // Type 1 shows "x" and the amount, for example "x3", and type 4 shows "+" and the amount.
        if (carVo.cardType == 1)
        {
            amountText.text = "x" + carVo.amount;
            amountText.StyleType = UITextStyleType.StyleBold37whiteStroke;
        }
        else if (carVo.cardType == 4)
        {
            if (carVo.id == 91)
            {
                amountText.StyleType = UITextStyleType.StyleBold45;
            }
            else if (carVo.id == 91)
            {
                amountText.StyleType = UITextStyleType.StyleBold43;
            }
            amountText.text = "+" + carVo.amount;
        }
        // The label is shown for every type; types other than 1 and 4 keep whatever text it held
        // before.
        amountText.gameObject.SetActive(true);
    }

    public void UpdatePrafab()
    {
        UIUtils.SetSprite(heroImage, "shop_free_award");
        UIUtils.SetSprite(frameImage, "shop_free_award");
        amountText.gameObject.SetActive(false);
    }
}
