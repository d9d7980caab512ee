/*
 * Pairs a shop promotion with whether the player may purchase it.
 */
using System;


public class ActorShopPromotionVO : Model
{		
	public ShopPromotion promotion { get; set; }
	public Boolean purchasable { get; set; }
}
