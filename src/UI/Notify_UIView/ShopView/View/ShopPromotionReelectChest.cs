/*
 * A reelect chest promotion tile: the base tile plus a purchase-count line and a description taken
 * from the promotion, with the countdown label hidden at init.
 */
using UnityEngine.UI;

public class ShopPromotionReelectChest : ShopPromotionChest
{
    public Text _buyCountText;

    public Text _descriptionText;

    protected override void InitComponent()
    {
        base.InitComponent();
        // texts[4] is also bound by the base as the membership label; the purchase count later
        // overwrites its text.
        _buyCountText = uiComponents.texts[4];
        _descriptionText = uiComponents.texts[5];

        _timeLimit.gameObject.SetActive(false);
    }

    public override void UpdatePrafab(ShopPromotionSpecialVO promotion)
    {
        base.UpdatePrafab(promotion);

        _buyCountText.text = APIGame.LOC_TEXT("PROMOTION_PURCHASE_TIMES", promotion.buyCount, promotion.repeatable);
        _descriptionText.text = promotion.description;
    }
}
