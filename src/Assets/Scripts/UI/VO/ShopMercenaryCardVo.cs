/*
 * Shop entry for buying cards of one mercenary, priced along a list that DataHelper picks by the
 * mercenary's rarity. Initialize builds the entry from a mercenary id and a count.
 * UpdateMercenaryCardVo then recomputes the upgrade view and the prices in place for a new count,
 * using the id that Initialize stored.
 */
using System;
using System.Collections.Generic;

public class ShopMercenaryCardVo {

    public ShopMercenaryCardVo() {
    }

    public int slot { get; set; }
    public int id { get; set; }

    public string name { get; set; }
    public long cost { get; set; }
    public int totalAmount { get; set; }
    public long totalCost { get; set; }
    public string currencyIcon { get; set; }
    public UpgradeVO upgradeVo { get; set; }
    public bool buyEnable { get; set; }
    public StaticalCardVO staticalCardVo { get; set; }

    /// <summary>
    /// value.id is the mercenary id and value.value indexes the price list; an unknown mercenary
    /// returns null.
    /// </summary>
    public static ShopMercenaryCardVo Initialize(IdValue<int, int> value, int slot) {
        Mercenary mercenary = DataHelper.GetMercenary(value.id);
        if (mercenary == null) {
            return null;
        }

        ShopMercenaryCardVo vo = new ShopMercenaryCardVo();
        vo.slot = slot;
        vo.name = mercenary.name;
        vo.id = mercenary.id;
        ActorMercenary actorMercenary = GameData.actor.GetActorMercenary(mercenary.id);
        vo.upgradeVo = actorMercenary != null ? UpgradeVO.Initialize(actorMercenary) : UpgradeVO.Initialize(mercenary);
        vo.staticalCardVo = StaticalCardVO.Initialize(mercenary);

        List<ShopMercenaryPrice> shopMercenaryPrices = DataHelper.GetMercenaryPrice(mercenary.rarity);
        // With three prices, value 1 gives buyEnable true, cost from price 1, totalAmount 2 and
        // totalCost of prices 1 and 2. Value 5 is clamped to index 2 and gives buyEnable false,
        // totalAmount 1 and totalCost of price 2 alone. An empty list makes the index -1, and the
        // indexer throws.
        vo.buyEnable = value.value < shopMercenaryPrices.Count;
        int startSolt = Math.Min(value.value, shopMercenaryPrices.Count - 1);
        ShopMercenaryPrice renewPrice = shopMercenaryPrices[startSolt];
       
        vo.cost = renewPrice.price.amount;
        vo.currencyIcon = renewPrice.price.currency.resource.tinyIcon;
        for (; startSolt < shopMercenaryPrices.Count; startSolt++) {
            ShopMercenaryPrice mercenaryPrice = shopMercenaryPrices[startSolt];
            vo.totalAmount += 1;
            vo.totalCost += mercenaryPrice.price.amount;
        }

        return vo;
    }


    public void UpdateMercenaryCardVo(int buyAmount) {
        Mercenary mercenary = DataHelper.GetMercenary(id);
        ActorMercenary actorMercenary = GameData.actor.GetActorMercenary(mercenary.id);
        upgradeVo = actorMercenary != null ? UpgradeVO.Initialize(actorMercenary) : UpgradeVO.Initialize(mercenary);
        // The totals are zeroed first because the loop below adds to them.
        cost = 0;
        totalAmount = 0;
        totalCost = 0;
        List<ShopMercenaryPrice> shopMercenaryPrices = DataHelper.GetMercenaryPrice(mercenary.rarity);
        buyEnable = buyAmount < shopMercenaryPrices.Count;
        int startSolt = Math.Min(buyAmount, shopMercenaryPrices.Count - 1);
        ShopMercenaryPrice renewPrice = shopMercenaryPrices[startSolt];

        cost = renewPrice.price.amount;
        currencyIcon = renewPrice.price.currency.resource.tinyIcon;
        for (; startSolt < shopMercenaryPrices.Count; startSolt++) {
            ShopMercenaryPrice mercenaryPrice = shopMercenaryPrices[startSolt];
            totalAmount += 1;
            totalCost += mercenaryPrice.price.amount;
        }

    }

}
