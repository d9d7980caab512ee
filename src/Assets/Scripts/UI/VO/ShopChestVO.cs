/// <summary>
/// Display data for a chest offered in the shop. It is built either from a priced shop slot or from
/// a special promotion that already carries its cost text.
/// </summary>
public class ShopChestVO {

    public ShopChestVO() {
    }

    public int slot { get; set; }
    public string name { get; set; }
    public float cost { get; set; }
    public string currencyIcon { get; set; }
    public string goodsIcon { get; set; }
    public AwardVO awardVO { get; set; }

    public string costText;
    public Chest chest;

    public static ShopChestVO Initialize(ShopChest shopChest, int slot) {
        // A missing shop chest yields null rather than an empty object, so callers must check the
        // result.
        if (shopChest == null) {
            return null;
        }

        Chest chest = shopChest.chest;
        ShopChestVO shopChestVO = new ShopChestVO() {
            slot = slot,
            name = chest.name,
            goodsIcon = chest.resource.icon,
            cost = shopChest.price.amount,
            currencyIcon = shopChest.price.currency.resource.tinyIcon,
            awardVO = AwardVO.Initialize(shopChest.chest),
            chest = chest
        };
        return shopChestVO;
    }

    /// <summary>
    /// This variant leaves slot, cost and currencyIcon at their defaults. It shows the chest's
    /// animation resource instead of its icon and takes costText ready-made from the promotion.
    /// </summary>
    public static ShopChestVO Initialize(ShopPromotionSpecialVO promotion) {
        Chest chest = promotion.promotion.chest;
        ShopChestVO shopChestVO = new ShopChestVO() {
            name = chest.name,
            goodsIcon = chest.resource.animation,
            costText = promotion.costText,
            awardVO = AwardVO.Initialize(promotion.promotion.chest),
            chest = chest
        };
        return shopChestVO;
    }
}
