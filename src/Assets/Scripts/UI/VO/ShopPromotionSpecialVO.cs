/// <summary>
/// Display and purchase data for a shop promotion. One overload fills the store fields from a
/// TopupOption. The other builds a Money from the promotion's own price and leaves the store
/// fields, iapPromotion included, at their defaults.
/// </summary>
public class ShopPromotionSpecialVO {

    public ShopPromotionSpecialVO() {
    }

    public ShopPromotion promotion;
    public IapPromotion iapPromotion;

    public int optionId;
    public string paymentMethod;
    public string productId;

    public string name;
    public string amnout;
    public float cost;
    public string costType;
    public string costText;
    public string priceType;
    public Money money;
    public int sn;
    public int buyCount;

    public int repeatable;

    public string description;

    public bool purchasable;

    /// <summary>
    /// costText prefers the caller's price string and falls back to the option's displayText when
    /// price is null. money stays null in this overload.
    /// </summary>
    public static ShopPromotionSpecialVO Initialize(ActorShopPromotionVO promotion, int buyCount, IapPromotion iapPromotion, TopupOption topupOption, string price = null) {
        ShopPromotionSpecialVO vo = new ShopPromotionSpecialVO();
        vo.purchasable = promotion.purchasable;
        vo.promotion = promotion.promotion;
        vo.iapPromotion = iapPromotion;
        vo.name = promotion.promotion.name;

        vo.productId = topupOption.productId;
        vo.optionId = topupOption.id;
        vo.cost = topupOption.amount;
        vo.costType = topupOption.currency;
        vo.paymentMethod = topupOption.paymentMethod;
        vo.priceType = promotion.promotion.priceType;
        vo.sn = promotion.promotion.sn;
        vo.repeatable = promotion.promotion.repeatable;
        vo.buyCount = buyCount;
        vo.description = promotion.promotion.description;
        if (price != null) {
            vo.costText = price;
        } else {
            vo.costText = topupOption.displayText;
        }
       
        return vo;
    }

    public static ShopPromotionSpecialVO Initialize(ActorShopPromotionVO promotion, int buyCount) {
        ShopPromotionSpecialVO vo = new ShopPromotionSpecialVO();
        vo.purchasable = promotion.purchasable;
        vo.promotion = promotion.promotion;
        vo.name = promotion.promotion.name;
        vo.priceType = promotion.promotion.priceType;
        vo.sn = promotion.promotion.sn;
        vo.repeatable = promotion.promotion.repeatable;
        vo.buyCount = buyCount;
        vo.description = promotion.promotion.description;
        // The cost text fills the template with the amount followed by the currency's tiny icon as
        // an inline image tag, so an amount of 300 shows 300 and then that icon.
        Money money = new Money(promotion.promotion.price);
        vo.money = money;
        vo.costText = StringUtils.fmt("$<1><img src=$<2> scale=1/>", money.amount, money.currency.resource.tinyIcon);
        return vo;
    }

}
