/// <summary>
/// Wraps a free shop gift: its availability time, plus a card for its award only when the gift has
/// a reward code, otherwise null.
/// </summary>
public class ShopRewardCardVO {

    public ShopRewardCardVO() {
    }

    public long availableTime { get; set; }  
    public StaticalCardVO staticalCardVo { get; set; }

    public static ShopRewardCardVO Initialize(ActorShopFreeGift freeGift) {
        ShopRewardCardVO shopRewardCardVo = new ShopRewardCardVO() {
            availableTime = freeGift.availableTime,
            staticalCardVo = freeGift.rewardCode != null ? StaticalCardVO.Initialize(freeGift.award) : null
        };
        return shopRewardCardVo;
    }

   
}
