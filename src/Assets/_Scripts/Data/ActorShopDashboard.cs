/*
 * Holds the shop dashboard: promotions, coupon, goods record, lucky bag, daily top-up reward and
 * lottery state. The constant names the change event.
 */
using System.Collections.Generic;


public class ActorShopDashboard : Model
{
	public const string SHOP_DASHBOARD_CHANGED = "shop_dashboard_changed";
    
    public List<ObjectValueBean<ActorShopPromotionVO>> promotions { get; set; }
    
    public ActorCoupon coupon { get; set; }
    
    public ActorGoodsRecordVO goods { get; set; }
    
    public ActorLuckyBagVO luckyBag { get; set; }
    
    public ActorDailyTopupRewardRecordVO dailyTopupReward { get; set; }
    
    public ActorLotteryVO lottery { get; set; }
}
