/*
 * A repeatable chest promotion tile. It adds a purchase-count line and a description to the base
 * tile, and generates the description when the promotion has none. Its countdown label stays
 * active, and the membership label and badge are rebound to texts[6] and images[3] after the base
 * binding.
 */
using UnityEngine.UI;

public class ShopPromotionRepeatableChest : ShopPromotionChest
{
    public Text _buyCountText;
    public Text _descriptionText;

    protected override void InitComponent()
    {
        base.InitComponent();
        _buyCountText = uiComponents.texts[4];
        _descriptionText = uiComponents.texts[5];
        // The base had taken texts[4] as the membership label; the rebinding moves that role to
        // texts[6], and texts[4] holds the purchase count.
        _membershipText = uiComponents.texts[6] as UIText;
        _membershipImg = uiComponents.images[3];
    }

    public override void UpdatePrafab(ShopPromotionSpecialVO promotion)
    {
        base.UpdatePrafab(promotion);

        _buyCountText.text = APIGame.LOC_TEXT("PROMOTION_PURCHASE_TIMES", promotion.buyCount, promotion.repeatable);
        // With no description, the text is built from the special mercenary's maximum amount and
        // its name.
        if (string.IsNullOrEmpty(promotion.description))
        {
            _descriptionText.text = APIGame.LOC_TEXT("SHOP_CUSTOM_BAG_01", promotion.promotion.chest.specialMercenaryAmount.max, DataHelper.GetMercenary(promotion.promotion.chest.specialMercenary).name);
        }
        else
        {
            _descriptionText.text = promotion.description;
        }

        // Written again here because texts[6] was not yet the membership label when the base
        // InitComponent set the text.
        if (_membershipText != null)
        {
            _membershipText.text = APIGame.LOC_TEXT("SHOP_TEXT_94");
        }
        if (_membershipImg != null)
        {
            _membershipImg.gameObject.SetActive(promotion.promotion.membershipExclusive);
        }
    }
}
