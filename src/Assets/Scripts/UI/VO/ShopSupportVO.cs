/// <summary>
/// Display data for a support pack in the shop, with its price and price currency icon, always
/// tagged as ShopType.support.
/// </summary>
public class ShopSupportVO {

    public ShopSupportVO() {
    }

    public int solt { get; set; }
    public string name { get; set; }
    public long amount { get; set; }
    public string goodsIcon { get; set; }
    public string goodsTinyIcon { get; set; }
    public float cost { get; set; }
    public string currencyIcon { get; set; }
    public int type { get; set; }

    /// <summary>
    /// goodsTinyIcon always comes from currency 91 through DataHelper, not from the reward's own
    /// currency.
    /// </summary>
    public static ShopSupportVO Initialize(ShopMoney shopMoney, int solt) {
        Money reward = shopMoney.reward;
        ShopSupportVO supportVO = new ShopSupportVO() {
            name = shopMoney.name,
            solt = solt,
            amount = reward.amount,
            goodsIcon = shopMoney.resource.icon,
            goodsTinyIcon = DataHelper.GetCurrency(91).resource.tinyIcon,
            cost = shopMoney.price.amount,
            currencyIcon = shopMoney.price.currency.resource.tinyIcon,
            type = (int)ShopType.support
        };
        return supportVO;
    }
}
