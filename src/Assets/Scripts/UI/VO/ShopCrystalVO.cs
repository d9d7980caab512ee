/*
 * Display and purchase data for an in-app currency pack. Amounts and art come from IapMoney, the
 * store product and price from TopupOption, and the coupon flag from the actor's coupon. The two
 * Initialize overloads set the same fields, except that the second takes the price text from the
 * caller instead of the option's displayText.
 */
using System;

public class ShopCrystalVO {

    public ShopCrystalVO() {
    }

    public string name { get; set; }
    /// <summary>
    /// Total amount, as returned by IapMoney.GetTotalAmount.
    /// </summary>
    public long amnout { get; set; }

    /// <summary>
    /// Half of amnout, rounded; it is computed after the initializer in each overload.
    /// </summary>
    public long freeAmount { get; set; }
    public string freeGoodsIcon { get; set; }
    public string goodsIcon { get; set; }
    public float cost { get; set; }
    public string displayText { get; set; }
    public string source { get; set; }
    public bool couponEnabled { get; set; }

    public string productId { get; set; }
    public int optionId { get; set; }
    public string paymentMethod { get; set; }
    public string costType { get; set; }
    public int sn { get; set; }
    public int iapId { get; set; }

    public Money reward { get; set; }
    public Money bonus { get; set; }

    public static ShopCrystalVO Initialize(IapMoney iapMoney, TopupOption topupOption, ActorCoupon coupon) {
        Money bonus = iapMoney.bonus;
        // A missing resource gives empty strings for goodsIcon and source, while freeGoodsIcon
        // reads the reward currency's resource without such a check. couponEnabled needs a pack
        // that accepts coupons and a coupon whose expireTime is still ahead of server time. The
        // null test comes first, so an absent coupon short-circuits to false.
        ShopCrystalVO crystalVO = new ShopCrystalVO() {
            name = iapMoney.name,
            amnout = iapMoney.GetTotalAmount(),
            reward = iapMoney.reward,
            bonus = iapMoney.bonus,
            optionId = topupOption.id,
            productId = topupOption.productId,
            paymentMethod = topupOption.paymentMethod,
            goodsIcon = iapMoney.resource == null ? string.Empty : iapMoney.resource.icon,
            freeGoodsIcon = iapMoney.reward.currency.resource.tinyIcon,
            couponEnabled = iapMoney.acceptCoupon && (coupon != null && coupon.expireTime - TimeUtil.ServerMilliseconds > 0),
            cost = topupOption.amount,
            costType = topupOption.currency,
            displayText = topupOption.displayText,
            source = iapMoney.resource == null ? string.Empty : iapMoney.resource.image,
            sn = iapMoney.sn,
            iapId = iapMoney.id
        };
        // amnout times 0.5f is a float, and Math.Round rounds halves to even: 101 gives 50.5 and
        // then 50, while 103 gives 51.5 and then 52.
        crystalVO.freeAmount = (long)Math.Round(crystalVO.amnout * 0.5f);
        return crystalVO;
    }

    /// <summary>
    /// Same as the first overload, except that displayText is the supplied price string.
    /// </summary>
    public static ShopCrystalVO Initialize(IapMoney iapMoney, TopupOption topupOption, string price, ActorCoupon coupon) {
        Money bonus = iapMoney.bonus;
        ShopCrystalVO crystalVO = new ShopCrystalVO() {
            name = iapMoney.name,
            amnout = iapMoney.GetTotalAmount(),
            reward = iapMoney.reward,
            bonus = iapMoney.bonus,
            optionId = topupOption.id,
            productId = topupOption.productId,
            paymentMethod = topupOption.paymentMethod,
            goodsIcon = iapMoney.resource == null ? string.Empty : iapMoney.resource.icon,
            freeGoodsIcon = iapMoney.reward.currency.resource.tinyIcon,
            couponEnabled = iapMoney.acceptCoupon && (coupon != null && coupon.expireTime - TimeUtil.ServerMilliseconds > 0),
            cost = topupOption.amount,
            costType = topupOption.currency,
            displayText = price,
            source = iapMoney.resource == null ? string.Empty : iapMoney.resource.image,
            sn = iapMoney.sn,
            iapId = iapMoney.id
        };
        crystalVO.freeAmount = (long)Math.Round(crystalVO.amnout * 0.5f);
        return crystalVO;
    }
}
