/*
 * Works as the shop's view model. It reads the shop dashboard kept in GameData and turns its
 * promotions, payment options, chests, goods, lucky bag, daily top-up record and lottery into view
 * objects, and it sends purchase and refresh requests through GameService. Most request callbacks
 * remove the HUD, check the response, write the returned state back into the dashboard, and then
 * raise one of the C# events or dispatch a module or view event. HandleNotification routes
 * incoming notices and refreshes the two payment option maps that the crystal, promotion,
 * membership and monthly card getters read. Per-actor PlayerPrefs keys remember which promotions
 * and crystal coupons the player has already seen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


public class ShopViewModel : ViewModel {
	/// <summary>
	/// Event name sent on the APIGame object whenever the dashboard is replaced, so the main city
	/// can redraw its promotion entry.
	/// </summary>
	public const string REFRESH_MAINCITY_PROMOTION = "REFRESH_MAINCITY_PROMOTION";
	
	/// <summary>
	/// Notice name that BuyGoods raises on the actor after a successful purchase;
	/// HandleNotification receives it back and turns it into BuyGoodsChange.
	/// </summary>
	public const string GOODS_BUY_END = "GOODS_BUY_END";
	
	/// <summary>
	/// C# events that the view subscribes to. They are raised only when a handler is attached,
	/// because each raise site checks for null first.
	/// </summary>
	public event Action<int> OnBuyShopMercenaryCardChanged;
	public event Action ShopRewardChanged;
	/// <summary>
	/// Receives the promotion or IAP id that finished. RefreshDashboard raises it with 0 to mean
	/// the whole dashboard was reloaded.
	/// </summary>
	public event Action<int> ButIapPromotionEnd;
	public event Action BuyCrystalChanged;
	public event Action BuyGoodsChange;
	public event Action BuyDailyDealEnd;
	public event Action LuckyBagChange;
	public event Action DailyTopupRewardChange;
	public event Action LotteryChange;
	public event Action LotteryTicketChange;
	public event Action ActorChestOpened;
	
	/// <summary>
	/// Public flag that the code shown here never reads or writes; outside callers own its value.
	/// </summary>
	public bool bOpenPeersBuy;
	
	#region
	//subscription
	private List<ShopMembershipVO> _curShopMembershipList;
	/// <summary>
	/// Membership list cached for the view; the setter replaces it without copying.
	/// </summary>
	public List<ShopMembershipVO> CurShopMembershipList {
		get {
			return this._curShopMembershipList;
		} 
		set {
			this._curShopMembershipList = value;
		}
	}
	
	/// <summary>
	/// Returns the membershipId of the first cached entry, or 0 when the list is null or empty, so
	/// callers can treat 0 as no membership.
	/// </summary>
	public int GetCurShopMembershipMembershiId() {
		if(_curShopMembershipList != null && _curShopMembershipList.Count > 0) {
			return _curShopMembershipList[0].iapMembership.membershipId; 
		}
		return 0;
	}
	#endregion	
	
    /// <summary>
    /// Read from GameData on every access instead of cached, so a dashboard swapped in by any
    /// request callback is seen at once.
    /// </summary>
    public ActorShopDashboard dashboard {
		get {
			return GameData.initialBean.shopDashboard;
		}
	}
	
	/// <summary>
	/// Roster snapshot taken in BuyPromotion(ShopPromotionSpecialVO) before an IAP purchase starts;
	/// BuyIapPromotionChestSuccess fills it later with the chest result. It stays null until that
	/// method has run.
	/// </summary>
	private ChestVO beforePromotionChestVO;

	/// <summary>
	/// Subscription perk lists that GetRights fills lazily. Each tuple holds an icon name,
	/// localized text and a RightsType.
	/// </summary>
	private List<Tuple<string, string, RightsType>> _lowRights;
	private List<Tuple<string, string, RightsType>> _advancedRights;
	private List<Tuple<string, string, RightsType>> _superRights;

    /// <summary>
    /// Names of the notices this model wants delivered; HandleNotification only sees names listed
    /// here.
    /// </summary>
    public override string[] InterestedNotifications() {
        return new string[]{ "shop_dashboard_changed", "ACTOR_BUY_CRYSTAL_SUCCESS", "MEMBERSHIP_CHANGED", "MONTHLY_CARD_CHANGED" , "ACTOR_BUY_IAP_PROMOTION_SUCCESS", "ACTOR_BUY_PROMOTION_IAP", "ACTOR_IAP_BUY_END", "TOPUP_PONITS_CHANGED", "LOTTERY_TICKET_CHANGE", GOODS_BUY_END, "actor_chest_opened"};
    }

    /// <summary>
    /// Dispatches on the notice name. Bodies are cast to the type each notice carries; the two IAP
    /// promotion notices carry a boxed int id.
    /// </summary>
    public override void HandleNotification(Notice notice) {
        switch (notice.Name) {
            case "shop_dashboard_changed":
                // The third tuple item carries the payment option maps: index 0 becomes
                // _supportOptions and index 1 becomes _thirdPartyProductes. The dashboard itself
                // is still read from GameData, not from the second item.
                var body = notice.Body as Tuple<int, ActorShopDashboard, object[]>;
                if (body != null) {

                    _supportOptions = body.Third[0] as Dictionary<int, List<PaymentIap>>;
                    _thirdPartyProductes = body.Third[1] as Dictionary<int, List<PaymentIap>>;
                    
					if(ShopRewardChanged != null) {
						ShopRewardChanged();
					}
                    // Fires the base change dispatch after ShopRewardChanged, then tells the main
                    // city and the dashboard head that the data changed, the same order
                    // SendActorShopDashboardRequest uses.
                    DispatchChange();
					superFunction.SuperFunction.Instance.DispatchEvent(APIGame.Instance().gameObject, REFRESH_MAINCITY_PROMOTION);
					dashboard.Notify("SHOP_DASHBOARD_CHANGED_HEAD");
                }
                break;
            case "ACTOR_BUY_CRYSTAL_SUCCESS":
                BuyCrystalEnd();
                break;
            case "ACTOR_BUY_IAP_PROMOTION_SUCCESS":
				BuyIapPromotionChestSuccess(notice.Body as ActorChest);
				break;
			case "ACTOR_BUY_PROMOTION_IAP":
				// Removes the bought promotion from the local dashboard before listeners hear
				// ButIapPromotionEnd, so any list they rebuild no longer contains it.
				UpdateDashboardAfterBuyPromotion((int)notice.Body);
				if(ButIapPromotionEnd != null) {
						ButIapPromotionEnd((int)notice.Body);
				}
				break;
			case "ACTOR_IAP_BUY_END":
				IapBuyEnd(notice.Body as List<Acquisition>);
				break;
            case "MONTHLY_CARD_CHANGED":
                // Monthly card and membership changes share one handler, which refreshes the shop
                // view and checks for completed first-purchase tasks.
                BuyMonthlyCardEnd();
                break;
            case "MEMBERSHIP_CHANGED":
				BuyMonthlyCardEnd();
				break;
			case "ACTOR_PROMOTION_TIME_OUT":
				PromotionTimeOut();
				break;
			case "TOPUP_PONITS_CHANGED":
				UpdateTopupOptions();
				break;
			case GOODS_BUY_END:
				if(BuyGoodsChange != null) {
					BuyGoodsChange();
				}
				break;
			case "LOTTERY_TICKET_CHANGE":
				if(LotteryTicketChange != null) {
					LotteryTicketChange();
				}
				break;
			case "actor_chest_opened":
				if(this.ActorChestOpened != null) {
					this.ActorChestOpened();
				}
				break;
			default:
				Log.Debug("nothing to do !");
				break;
		}
	}

	#region promotion
	/// <summary>
	/// True only when a dashboard exists and holds at least one promotion.
	/// </summary>
	public bool HasPromotion()
	{
		return dashboard != null && dashboard.promotions != null && dashboard.promotions.Count > 0;
	}

	/// <summary>
	/// Returns the smallest promotion endTime, or 0 when there are none. Sorting a copy of the list
	/// keeps the order of dashboard.promotions untouched.
	/// </summary>
	public long NearestShopPromotionTime()
	{
		long nearestTime = 0;
		if (dashboard != null && dashboard.promotions != null && dashboard.promotions.Count > 0)
		{
		    List<ObjectValueBean<ActorShopPromotionVO>> promo = new List<ObjectValueBean<ActorShopPromotionVO>>(dashboard.promotions);
            promo.Sort(delegate(ObjectValueBean<ActorShopPromotionVO> x, ObjectValueBean<ActorShopPromotionVO> y) {
    		    return x.obj.promotion.endTime.CompareTo(y.obj.promotion.endTime);
            });
		    nearestTime = promo[0].obj.promotion.endTime;
		}
		return nearestTime;
	}

	/// <summary>
	/// Chooses between the crystal coupon expiry and the nearest shop promotion end, and returns an
	/// absolute time, not a remaining time. Example: now=1000, coupon=5000, shop=3000 gives both
	/// remainders &gt;= 0 and 4000 &gt;= 2000, so 3000 is returned. With no coupon the crystal time
	/// is 0, its remainder is negative, and the shop time is returned.
	/// </summary>
	public long NearestPromotionTime()
	{
		long crystalPromotionTime = GetCrystalePromotionTime() - TimeUtil.ServerMilliseconds;
		long shopPromotionTime = NearestShopPromotionTime() - TimeUtil.ServerMilliseconds;
		if (crystalPromotionTime >= 0 && shopPromotionTime >= 0)
			return crystalPromotionTime >= shopPromotionTime ? NearestShopPromotionTime() : GetCrystalePromotionTime();
		else
			return crystalPromotionTime < 0 ? NearestShopPromotionTime() : GetCrystalePromotionTime();
	}
	#endregion

	#region crystal promotion
	/// <summary>
	/// Active only while the coupon expiry is still ahead of server time; BuyCrystalEnd sets expiry
	/// to 0, which makes this false.
	/// </summary>
	public bool HasCrystalePromotion()
	{
		return dashboard != null && dashboard.coupon != null && dashboard.coupon.expireTime - TimeUtil.ServerMilliseconds > 0;
	}
	#endregion

	#region service
	/// <summary>
	/// Fetches the whole dashboard and replaces the one in GameData. showPanel=false skips the HUD,
	/// for background refreshes such as PromotionTimeOut callers.
	/// </summary>
	public void SendActorShopDashboardRequest(bool showPanel = true) {
		if (showPanel) {
			HUDView.Show();
		}
		GameService.ShopDashboard(delegate(ServiceResponse response) {
			if (showPanel) {
				HUDView.Remove();
			}
			if (GameUtil.CheckResponse(response)) {
				var result = response.message as Result<ActorShopDashboard>;
				GameData.initialBean.shopDashboard = result.result;
				dashboard.Notify("SHOP_DASHBOARD_CHANGED_HEAD");
				if (ShopRewardChanged != null) ShopRewardChanged();
				DispatchChange();
				superFunction.SuperFunction.Instance.DispatchEvent(APIGame.Instance().gameObject, REFRESH_MAINCITY_PROMOTION);
			}
		});
	}

	/// <summary>
	/// Walks backwards and stops at the first IAP-priced promotion whose price parses to iapId. It
	/// removes it only when it has no category; a categorized match still ends the search but stays
	/// in the list. Going backwards keeps the indices valid around the single removal.
	/// </summary>
	public void UpdateDashboardAfterBuyPromotion(int iapId) {
		if(dashboard.promotions == null) {
			return;
		}
		for(int i=dashboard.promotions.Count-1; i>=0; i--) {
			ObjectValueBean<ActorShopPromotionVO> p = dashboard.promotions[i];
			if(p.obj.promotion.priceType == "iap" 
				&& Utils.CheckInt(p.obj.promotion.price) == iapId) {
				if(string.IsNullOrEmpty(p.obj.promotion.category)) {
					dashboard.promotions.Remove(p);
				} 
				break;
			}
		}
	}

	/// <summary>
	/// Records the ids of uncategorized promotions as seen, under a key suffixed with the actor id,
	/// so HasNewPromotion compares against this set.
	/// </summary>
	public void SavePromotionPrefs()
	{
		if(dashboard.promotions == null || dashboard.promotions.Count == 0) {
			return;
		}
		List<int> newPromotions = new List<int>();
		foreach (ObjectValueBean<ActorShopPromotionVO> promotion in dashboard.promotions)
		{
			if(string.IsNullOrEmpty(promotion.obj.promotion.category)) {
			  newPromotions.Add(promotion.obj.promotion.id);
			}
		}
		// A JSON list of ints is stored, for example "[12,15]"; HasNewPromotion decodes it with
		// the same type.
		PlayerPrefs.SetString("PREFS_KEY_NEW_PROMOTION" + GameData.actor.id, JSON.Encode(newPromotions));
        if (ShopRewardChanged != null)
            ShopRewardChanged();
	}
	
	/// <summary>
	/// True when there are promotions and nothing saved yet, or when some uncategorized promotion
	/// id is absent from the saved list.
	/// </summary>
	public bool HasNewPromotion()
	{
		if(dashboard.promotions == null || dashboard.promotions.Count == 0) {
			return false;
		}

		string promo = PlayerPrefs.GetString("PREFS_KEY_NEW_PROMOTION" + GameData.actor.id);
		if (string.IsNullOrEmpty(promo))
			return true;
		List<int> promos = JSON.Decode<List<int>>(promo);
		foreach (ObjectValueBean<ActorShopPromotionVO> promotion in dashboard.promotions)
		{
		    if (string.IsNullOrEmpty(promotion.obj.promotion.category)) {
    			// List.Find returns default(int) 0 when no element matches, so a result of 0 is
    			// read as not yet seen.
    			int i = promos.Find(delegate(int x) {
    				return x == promotion.obj.promotion.id ;
    			});
    			if (i == 0) {
    				return true;
    			}
		    }
		}
		return false;
	}
	
	/// <summary>
	/// Same scheme as SavePromotionPrefs, but for promotions that do have a category, under a
	/// separate key.
	/// </summary>
	public void SaveCompareChestPrefs()
	{
		if(dashboard.promotions == null || dashboard.promotions.Count == 0) {
			return;
		}
		List<int> NewCompareChest = new List<int>();
		foreach (ObjectValueBean<ActorShopPromotionVO> promotion in dashboard.promotions)
		{
			if(!string.IsNullOrEmpty(promotion.obj.promotion.category)) {
			  NewCompareChest.Add(promotion.obj.promotion.id);
			}

		}
		PlayerPrefs.SetString("PREFS_KEY_NEW_COMPARECHEST" + GameData.actor.id, JSON.Encode(NewCompareChest));
		if (ShopRewardChanged != null)
			ShopRewardChanged();
	}
	
	/// <summary>
	/// With nothing saved, returns true only if at least one categorized promotion exists;
	/// otherwise a categorized id missing from the saved list counts as new.
	/// </summary>
	public bool HasNewCompareChest()
	{
		if(dashboard.promotions == null || dashboard.promotions.Count == 0) {
			return false;
		}
		
		string compareChest = PlayerPrefs.GetString("PREFS_KEY_NEW_COMPARECHEST" + GameData.actor.id);
		List<int> compareChests = new List<int>();
		if (!string.IsNullOrEmpty(compareChest))
			compareChests = JSON.Decode<List<int>>(compareChest);
		foreach (ObjectValueBean<ActorShopPromotionVO> promotion in dashboard.promotions)
		{
			if (!string.IsNullOrEmpty(promotion.obj.promotion.category)) {
			
				if (string.IsNullOrEmpty(compareChest)) {
					return true;
				}
				int i = compareChests.Find (delegate(int x) {
					return x == promotion.obj.promotion.id;
				});
				if (i == 0) {
					return true;
				}
			}
		}
		return false;
	}
	
	/// <summary>
	/// Always builds keys 1 to 3. ShopChestVO.Initialize is called even when GetShopSlotChest
	/// returns null for a slot.
	/// </summary>
	public Dictionary<int, ShopChestVO> GetChests () {
		Dictionary<int, ShopChestVO> chests = new Dictionary<int, ShopChestVO>();
		
		ShopChest chest1 = GetShopSlotChest(1);
		chests.Add(1, ShopChestVO.Initialize(chest1, 1));
		ShopChest chest2 = GetShopSlotChest(2);
		chests.Add(2, ShopChestVO.Initialize(chest2, 2));
		ShopChest chest3 = GetShopSlotChest(3);
		chests.Add(3, ShopChestVO.Initialize(chest3, 3));
		
		return chests;
	}
	
	/// <summary>
	/// Picks the highest-grade chest the actor's grade allows. Example: slot chests of grade 3, 2
	/// and 1 sort as 3,2,1; actor grade 2 skips 3 and takes 2. If every chest grade is above the
	/// actor grade, null is returned.
	/// </summary>
	public ShopChest GetShopSlotChest(int slot) {
		ShopChest chest = null;
		List<ShopChest> chests = DataHelper.GetShopChests(slot);
		if (chests != null && chests.Count > 0) {
			chests.Sort (delegate(ShopChest a, ShopChest b) {
				return - (a.grade - b.grade);
			});
			// Without a PvP dashboard the actor counts as grade 1.
			int grade = GameData.initialBean.pvpDashboard == null ? 1 : GameUtil.GetActorGrade(GameData.initialBean.pvpDashboard.score);
			foreach (ShopChest shopChest in chests)
			{
				if (grade < shopChest.grade)
				{
					continue;
				}
				chest = shopChest;
				break;
			}
		}
		return chest;
	}

	/// <summary>
	/// Collects special promotion chests in a fixed order (card replaceable, lucky, one of two) and
	/// skips any type with no matching promotion.
	/// </summary>
	public List<ShopPromotionSpecialVO> GetCRChest() {
		List<ShopPromotionSpecialVO> chests = new List<ShopPromotionSpecialVO>();
		ShopPromotionSpecialVO chest1 = GetPromotionCRChest(GameConstant.CHEST_TYPE_CARD_REPLACABLE);
		if (chest1 != null) {
			chests.Add(chest1);
		}
		ShopPromotionSpecialVO chest2 = GetPromotionCRChest(GameConstant.CHEST_TYPE_LUCKY);
		if (chest2 != null) {
			chests.Add(chest2);
		}
		ShopPromotionSpecialVO chest3 = GetPromotionCRChest(GameConstant.CHEST_TYPE_ONE_OF_TWO);
		if (chest3 != null) {
			chests.Add(chest3);
		}
		return chests;
	}

	/// <summary>
	/// Payment options keyed by IAP id, filled from the shop_dashboard_changed notice. When
	/// _thirdPartyProductes is non-empty it takes precedence over _supportOptions in every getter
	/// below.
	/// </summary>
	public Dictionary<int, List<PaymentIap>> _supportOptions;
	public Dictionary<int, List<PaymentIap>> _thirdPartyProductes;

	/// <summary>
	/// Builds crystal packs from the first PaymentIap of each map entry, keeps only IapMoney ones,
	/// and sorts by sn ascending. The third-party path also passes the product to the view object.
	/// </summary>
	public List<ShopCrystalVO> GetCrystales () {
		var kVs = new List<ShopCrystalVO>();

		if (Utils.IsEmpty(_thirdPartyProductes))
		{
			if (!Utils.IsEmpty(_supportOptions))
			{
				foreach (var pair in _supportOptions) {
					if(Utils.IsEmpty(pair.Value)) {
						continue;
					}
					var p = pair.Value[0];
					if (p.iapObject is IapMoney)
					{
						ShopCrystalVO vo = ShopCrystalVO.Initialize(p.iapObject as IapMoney, p.topupOption, dashboard.coupon);
						kVs.Add(vo);
					}
				}
			}
		}
		else
		{
			foreach (var pair in _thirdPartyProductes)
			{
				var p = pair.Value.Count <= 0 ? null : pair.Value[0];
				if (p != null && p.iapObject is IapMoney)
				{
					ShopCrystalVO vo = ShopCrystalVO.Initialize(p.iapObject as IapMoney, p.topupOption, p.product, dashboard.coupon);
					kVs.Add(vo);
				}
			}
		}

		kVs.Sort(delegate(ShopCrystalVO a, ShopCrystalVO b) {
			return a.sn - b.sn;
		});
		return kVs;
	}

	/// <summary>
	/// Returns uncategorized promotions of the given type. IAP-priced ones need a payment option
	/// keyed by their parsed price and are dropped when none exists; other promotions are added
	/// without payment data. The result is sorted by promotion sn.
	/// </summary>
	public List<ShopPromotionSpecialVO> GetPromotionSpecials(string type) {
		List<ShopPromotionSpecialVO> specials = new List<ShopPromotionSpecialVO>();

	    if (dashboard.promotions != null)
		{
			foreach (ObjectValueBean<ActorShopPromotionVO> promotion in dashboard.promotions)
			{
			    if (promotion.obj.promotion.type.Equals(type) && string.IsNullOrEmpty(promotion.obj.promotion.category))
			    {
			        if (promotion.obj.promotion.priceType.Equals("iap"))
			        {
						// The price field of an IAP promotion holds the IAP id, so it is parsed
						// with Utils.CheckInt and used as the key into whichever option map is
						// active.
						if (Utils.IsEmpty(_thirdPartyProductes))
						{
							if (!Utils.IsEmpty(_supportOptions) && _supportOptions.ContainsKey(Utils.CheckInt(promotion.obj.promotion.price)))
							{
								PaymentIap p = _supportOptions[Utils.CheckInt(promotion.obj.promotion.price)][0];
								specials.Add(ShopPromotionSpecialVO.Initialize(promotion.obj, (int)promotion.value, p.iapObject as IapPromotion, p.topupOption));
							}
						}
						else if (_thirdPartyProductes.ContainsKey(Utils.CheckInt(promotion.obj.promotion.price)))
						{
							PaymentIap p = _thirdPartyProductes[Utils.CheckInt(promotion.obj.promotion.price)][0];
							specials.Add(ShopPromotionSpecialVO.Initialize(promotion.obj, (int)promotion.value, 
							                                               p.iapObject as IapPromotion, p.topupOption, p.product));
						}

			        }
			        else
			        {
			            specials.Add(ShopPromotionSpecialVO.Initialize(promotion.obj, (int)promotion.value));
			        }
				}
			}
			specials.Sort(delegate(ShopPromotionSpecialVO a, ShopPromotionSpecialVO b) {
				return a.promotion.sn.CompareTo(b.promotion.sn);
			});
		}
		return specials;
	}
	
	/// <summary>
	/// Mirror of GetPromotionSpecials for categorized promotions of any type, with the same payment
	/// lookup and sort.
	/// </summary>
	public List<ShopPromotionSpecialVO> GetPromotionCompareSpecials() {
		List<ShopPromotionSpecialVO> specials = new List<ShopPromotionSpecialVO>();
		
	    if (dashboard.promotions != null)
		{
			foreach (ObjectValueBean<ActorShopPromotionVO> promotion in dashboard.promotions)
			{
			    if (!string.IsNullOrEmpty(promotion.obj.promotion.category))
			    {
			        if (promotion.obj.promotion.priceType.Equals("iap"))
			        {
						if (Utils.IsEmpty(_thirdPartyProductes))
						{
							if (!Utils.IsEmpty(_supportOptions) && _supportOptions.ContainsKey(Utils.CheckInt(promotion.obj.promotion.price)))
							{
								PaymentIap p = _supportOptions[Utils.CheckInt(promotion.obj.promotion.price)][0];
								specials.Add(ShopPromotionSpecialVO.Initialize(promotion.obj, (int)promotion.value, p.iapObject as IapPromotion, p.topupOption));
							}
						}
						else if (_thirdPartyProductes.ContainsKey(Utils.CheckInt(promotion.obj.promotion.price)))
						{
							PaymentIap p = _thirdPartyProductes[Utils.CheckInt(promotion.obj.promotion.price)][0];
							specials.Add(ShopPromotionSpecialVO.Initialize(promotion.obj, (int)promotion.value, 
							                                               p.iapObject as IapPromotion, p.topupOption, p.product));
						}
			        }
			        else
			        {
			            specials.Add(ShopPromotionSpecialVO.Initialize(promotion.obj, (int)promotion.value));
			        }
				}
			}
			specials.Sort(delegate(ShopPromotionSpecialVO a, ShopPromotionSpecialVO b) {
				return a.promotion.sn.CompareTo(b.promotion.sn);
			});
		}
		return specials;
	}

	/// <summary>
	/// Returns the first "special" promotion whose chest type matches, whatever its category, or
	/// null.
	/// </summary>
	public ShopPromotionSpecialVO GetPromotionCRChest(int type) {
	    if (dashboard.promotions != null)
		{
			foreach (ObjectValueBean<ActorShopPromotionVO> promotion in dashboard.promotions)
			{
			    if (promotion.obj.promotion.type.Equals("special") && promotion.obj.promotion.chest.type == type)
			    {
			        return ShopPromotionSpecialVO.Initialize(promotion.obj, (int)promotion.value);
			    }
			}
		}
		return null;
	}

	/// <summary>
	/// Returns the first IapMembership found while enumerating the active option map, or null.
	/// Unlike GetMembershipList, no sort decides which one is returned.
	/// </summary>
	public ShopMembershipVO GetMembership()
	{
		if (Utils.IsEmpty(_thirdPartyProductes))
		{
			if (!Utils.IsEmpty(_supportOptions))
			{
				foreach (var pair in _supportOptions) {
					var p = pair.Value[0];
					if (p.iapObject is IapMembership)
					{
						ShopMembershipVO vo = ShopMembershipVO.Initialize(p.iapObject as IapMembership, p.topupOption);
				    	return vo;
					}
				}
			}
		}
		else
		{
			foreach (var pair in _thirdPartyProductes)
			{
				var p = pair.Value[0];
				if (p.iapObject is IapMembership)
				{
					ShopMembershipVO vo = ShopMembershipVO.Initialize(p.iapObject as IapMembership, p.topupOption, p.product);
				    return vo;
				}
			}
		}
		return null;
	}
	
	/// <summary>
	/// Collects every membership in the active map and sorts them by sn descending, then logs a
	/// warning if none were found. An empty list is still returned.
	/// </summary>
	public List<ShopMembershipVO> GetMembershipList() {
		List<ShopMembershipVO> memberships = new List<ShopMembershipVO>();
		if (Utils.IsEmpty(_thirdPartyProductes))
		{
			if (!Utils.IsEmpty(_supportOptions))
			{
				foreach (var pair in _supportOptions) {
					var p = pair.Value[0];
					if (p.iapObject is IapMembership)
					{
						memberships.Add(ShopMembershipVO.Initialize(p.iapObject as IapMembership, p.topupOption));
					}
				}
			}
		}
		else
		{
			foreach (var pair in _thirdPartyProductes)
			{
				var p = pair.Value[0];
				if (p.iapObject is IapMembership)
				{
					memberships.Add(ShopMembershipVO.Initialize(p.iapObject as IapMembership, p.topupOption, p.product));
				}
			}
		}
	    memberships.Sort(delegate(ShopMembershipVO a, ShopMembershipVO b) {
			return a.iapMembership.sn.CompareTo(b.iapMembership.sn) * (-1);
		});
		if (Utils.IsEmpty(memberships))
		{
			Log.Warn("Error: GetMembershipList is Empty! count " + memberships.Count);
		}
		return memberships;
	}
	
	/// <summary>
	/// Absolute coupon expiry in server milliseconds, or 0 without a coupon.
	/// </summary>
	public long GetCrystalePromotionTime() {
		long time = 0;
		if (dashboard != null && dashboard.coupon != null) {
			time = dashboard.coupon.expireTime;
		}
		return time;
	}

    /// <summary>
    /// True when a live coupon's expiry differs from the one last stored by
    /// SaveNewCrystalPromotion, or when nothing is stored yet. An expired coupon is never new.
    /// </summary>
    public bool HasNewCrystalPromotion()
    {
        if (dashboard == null || dashboard.coupon == null) return false;
        if (dashboard.coupon.expireTime - TimeUtil.ServerMilliseconds < 0)
            return false;

        long expireTime = dashboard.coupon.expireTime;

        string p = PlayerPrefs.GetString("PREFS_KEY_LAST_DIAMOND_PROMOTION" + GameData.actor.id);

        if (string.IsNullOrEmpty(p))
            return true;

        return expireTime != Convert.ToInt64(p);
    }

    /// <summary>
    /// Stores the current coupon expiry as a string; HasNewCrystalPromotion parses it back with
    /// Convert.ToInt64.
    /// </summary>
    public void SaveNewCrystalPromotion()
    {
        if (dashboard == null || dashboard.coupon == null) return;

        long expireTime = dashboard.coupon.expireTime;

        PlayerPrefs.SetString("PREFS_KEY_LAST_DIAMOND_PROMOTION" + GameData.actor.id,
            expireTime.ToString());
    }

	/// <summary>
	/// Same lookup pattern as GetMembership, for the monthly card product.
	/// </summary>
	public ShopMonthlyCardVO GetMonthlyCard()
	{
		if (Utils.IsEmpty(_thirdPartyProductes))
		{
			if (!Utils.IsEmpty(_supportOptions))
			{
				foreach (var pair in _supportOptions) {
					var p = pair.Value[0];
					if (p.iapObject is IapMonthlyCard)
					{
						return ShopMonthlyCardVO.Initialize(p.iapObject as IapMonthlyCard, p.topupOption);
					}
				}
			}
		}
		else
		{
			foreach (var pair in _thirdPartyProductes)
			{
				var p = pair.Value[0];
				if (p.iapObject is IapMonthlyCard)
				{
					return ShopMonthlyCardVO.Initialize(p.iapObject as IapMonthlyCard, p.topupOption, p.product);
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Slot keys 1 to 3 are always added; a slot with no money config maps to null.
	/// </summary>
	public Dictionary<int, ShopSupportVO> GetSupportes () {
		Dictionary<int, ShopSupportVO> supportes = new Dictionary<int, ShopSupportVO>();
		
		ShopSupportVO support1 = GetShopSlotMoney(1);
		supportes.Add(1, support1);
		
		ShopSupportVO support2 = GetShopSlotMoney(2);
		supportes.Add(2, support2);
		
		ShopSupportVO support3 = GetShopSlotMoney(3);
		supportes.Add(3, support3);
		
		return supportes;
	}

	public ShopSupportVO GetShopSlotMoney(int slot) {
		ShopSupportVO vo = null;
		ShopMoney money = DataHelper.GetShopMoney(slot);
		if (money != null) {
			vo = ShopSupportVO.Initialize(money, slot);
		}
		return vo;
	}
	
	/// <summary>
	/// The ChestVO is built from the roster before the request, and the returned chest is applied
	/// to it afterwards with the caller's source.
	/// </summary>
	public void SendBuyChestRequest(int slot, string source) 
	{
		HUDView.Show();
		ChestVO chestVo = ChestVO.Initialize(GameData.actor.mercenaries);
		GameService.BuyChest(slot, delegate(ServiceResponse response) {
			HUDView.Remove();
			if (GameUtil.CheckResponse(response)) {
				var result = response.message as Result<ActorChest>;
				ActorChest actorChest = result.result;
				chestVo.Update(source, actorChest);
				APIGame.moduleManager.DispaterEventToModule("OpenChestModule", "OpenChestModule_show", chestVo);
			}
		});
	}
	/// <summary>
	/// A stateful chest in the changes opens the reselect or one-of-two module depending on its
	/// type; otherwise the plain chest module opens with the returned chest's animation.
	/// </summary>
	public void SendBuyCRChestRequest(int slot) 
	{
		HUDView.Show();
		ChestVO chestVo = ChestVO.Initialize(GameData.actor.mercenaries);
		GameService.BuyChest(slot, delegate(ServiceResponse response) {
			HUDView.Remove();
			if (GameUtil.CheckResponse(response)) {
				var result = response.message as Result<ActorChest>;
				ActorChest actorChest = result.result;
				if (result.changes != null && result.changes.statefulChest != null) {
					ActorStatefulChestVO statefulChest = result.changes.statefulChest;
					if (statefulChest.chest.type == GameConstant.CHEST_TYPE_CARD_REPLACABLE) {
                        chestVo.Update(statefulChest.chest.resource.animation, statefulChest);
						APIGame.moduleManager.DispaterEventToModule("OpenChestModule", "OpenReelectChestModule_show", chestVo);
					} else if (statefulChest.chest.type == GameConstant.CHEST_TYPE_ONE_OF_TWO) {
						chestVo.UpdateOneOfTwo(statefulChest);
						APIGame.moduleManager.DispaterEventToModule("OpenChestModule", "OpenOneOfTwoChestModule_show", chestVo);
					}
				} else {
                    chestVo.Update(actorChest.chest.resource.animation, actorChest);
                    APIGame.moduleManager.DispaterEventToModule("OpenChestModule", "OpenChestModule_show", chestVo);
                }
			}
		});
	}

    /// <summary>
    /// The caller's callback runs as soon as the response passes, before the money event is
    /// reported. The money acquisition is the one with targetType 4 and targetId 91; if none
    /// matches, Find gives null and that null is passed on.
    /// </summary>
    public void SendBuyCoinsRequest(int slot, Action callback)
    {
        HUDView.Show();
        GameService.BuyCoins(slot, delegate(ServiceResponse response)
        {
            HUDView.Remove();
            if (GameUtil.CheckResponse(response))
            {
                var result = response.message as Result<bool>;
                if (callback != null) callback();
                List<Acquisition> acquisitions = result.changes.acquisitions;
                if (!Utils.IsEmpty(acquisitions))
                {
                    Acquisition acquisition = acquisitions.Find(delegate(Acquisition entry)
                    {
                        return entry.targetType == 4 && entry.targetId == 91;
                    });
                    GameUtil.SendMoneyAcquiredEvent(acquisition, "acquire_from_shop", slot.ToString());
                }
            }
        });
    }

	public bool CheckGoldAmount(float amount) {
		return GameData.actor.CheckGold(amount);
	}
	
	/// <summary>
	/// Only the callback reports success; the returned daily value is not stored here.
	/// </summary>
	public void SendBuyFitness(Action callback)
	{
		HUDView.Show();
		GameService.BuyFitness(delegate(ServiceResponse response) {
			HUDView.Remove();
			if (GameUtil.CheckResponse(response)) {
				var result = response.message as Result<ActorDailyValue>;
				ActorDailyValue actorDaily = result.result;
				if (callback != null) callback();
			}
		});
	}

	/// <summary>
	/// The dashboard returned by the gift request replaces the local one, then the gift view object
	/// is dispatched to the shop view for its getGiftEvent handler.
	/// </summary>
	public void SendCollectFreeGiftRequest (ShopRewardCardVO _vo) {
		HUDView.Show();
		GameService.CollectFreeGift(delegate(ServiceResponse response) {
			HUDView.Remove();
			if (GameUtil.CheckResponse(response)) {
				var result = response.message as Result<ActorShopDashboard>;
				GameData.initialBean.shopDashboard = result.result;
				dashboard.Notify("SHOP_DASHBOARD_CHANGED_HEAD");
				if (ShopRewardChanged != null) ShopRewardChanged();
				DispatchChange();
				superFunction.SuperFunction.Instance.DispatchEvent(APIGame.viewManager.GetView<ShopTotalView>().gameObject,
				                                                   "getGiftEvent", _vo);
			}
		});
	}
	
	/// <summary>
	/// Builds a local ActorChanges for buying mercenary cards: plus amount of the mercenary, minus
	/// cost of money 91. An owned mercenary keeps its level and adds to its amount; a new one
	/// starts one level below its rarity's minimum level.
	/// </summary>
	private ActorChanges BuyCardChanges(int mercenaryId, int amount, int cost) {
		Mercenary mercenary = DataHelper.GetMercenary(mercenaryId);
		ActorChanges changes = new ActorChanges {
			acquisitions = new List<Acquisition>{
				new Acquisition{amount = amount, id = 0, targetId = mercenaryId, targetType = 1},
				new Acquisition{amount = -cost, id = 0, targetId = 91, targetType = 4}
			},
			mercenaries = new Dictionary<int, ActorMercenary>()
		};
		ActorMercenary actorMercenary = GameData.actor.GetActorMercenary(mercenaryId);
		if (actorMercenary != null) {
			changes.mercenaries.Add(mercenaryId, 
			                        new ActorMercenary{
				actorId = actorMercenary.actorId, 
				amount = actorMercenary.amount + amount, 
				level = actorMercenary.level, 
				mercenaryId = mercenaryId
			});
		} else {
			changes.mercenaries.Add(mercenaryId, 
			                        new ActorMercenary{
				actorId = GameData.actor.id, 
				amount = amount, 
				level = DataHelper.GetRarityMinLevel(mercenary.rarity).level - 1, 
				mercenaryId = mercenaryId
			});
		}
		
		changes.money = new Dictionary<int, long>();
		// Stores the resulting balance, not the delta. Example: a balance of 500 and a cost of 120
		// give 380.
		changes.money.Add(91, GameData.actor.GetMoney(91).amount - cost);
		return changes;
	}
	
	/// <summary>
	/// Stops when purchases are disabled, greys the crystal entry in an open shop view, and hands
	/// the matching top-up option to GameUtil.BuyCrystal.
	/// </summary>
	public void BuyCrystal(ShopCrystalVO crystalVo) {
		if (!GameUtil.CheckPurchaseEnabled()) {
			return;
		}
		ShopTotalView shopView = APIGame.viewManager.GetView<ShopTotalView>();
		if (shopView != null) {
			superFunction.SuperFunction.Instance.DispatchEvent(APIGame.viewManager.GetView<ShopTotalView>().gameObject,
					                                           "CRYSTAL_TO_GREY", crystalVo.iapId, true);
		}
		TopupOption option = Payment.topupOptionBoard.GetTopupOptionByOptionId(crystalVo.paymentMethod, crystalVo.optionId);
		GameUtil.BuyCrystal(option);
	}
	
	/// <summary>
	/// Takes the roster snapshot before payment starts, because the chest result arrives later
	/// through the ACTOR_BUY_IAP_PROMOTION_SUCCESS notice. The top-up option is looked up under the
	/// channel's first payment method.
	/// </summary>
	public void BuyPromotion(ShopPromotionSpecialVO promotionVo) {
		if (!GameUtil.CheckPurchaseEnabled()) {
			return;
		}
		ShopTotalView shopView = APIGame.viewManager.GetView<ShopTotalView>();
		if (shopView != null)
		{
		    superFunction.SuperFunction.Instance.DispatchEvent(APIGame.viewManager.GetView<ShopTotalView>().gameObject,
					                                           "PROMOTION_TO_GREY", promotionVo.promotion.id, true);
		}
		beforePromotionChestVO = ChestVO.Initialize(GameData.actor.mercenaries);
        string paymentMethod = Utils.First(GameConfig.Channel.paymentMethods);
        TopupOption option = Payment.topupOptionBoard.GetTopupOptionByOptionId(paymentMethod, promotionVo.optionId);
        GameUtil.BuyPromotion(option, promotionVo.name);
	}

	/// <summary>
	/// Depends on BuyPromotion(ShopPromotionSpecialVO) having set beforePromotionChestVO first, so
	/// it must only run after that purchase.
	/// </summary>
	public void BuyIapPromotionChestSuccess(ActorChest actorChest) {
		beforePromotionChestVO.Update(actorChest.chest.resource.animation, actorChest);
		APIGame.moduleManager.DispaterEventToModule("OpenChestModule", "OpenChestModule_show", beforePromotionChestVO);
	}

	/// <summary>
	/// Non-IAP promotion purchase. The entry is greyed before the request and un-greyed in the
	/// callback whether or not the response passed.
	/// </summary>
	public void BuyPromotion(ShopPromotion promotion) {
		HUDView.Show();
		ChestVO chestVo = ChestVO.Initialize(GameData.actor.mercenaries);
		superFunction.SuperFunction.Instance.DispatchEvent(APIGame.viewManager.GetView<ShopTotalView>().gameObject, "PROMOTION_TO_GREY", promotion.id, true);
		GameService.BuyPromotion(promotion.id, delegate(ServiceResponse response) {
			HUDView.Remove();
			if (GameUtil.CheckResponse(response)) {
				var result = response.message as Result<ActorShopPromotionPurchaseResult>;
				ActorShopPromotionPurchaseResult promotionResult = result.result;
				
				// The server returns a new dashboard with the purchase result, so the local one is
				// replaced instead of edited.
				GameData.initialBean.shopDashboard = promotionResult.dashboard;
				dashboard.Notify("SHOP_DASHBOARD_CHANGED_HEAD");
				if (promotionResult.chest != null) {
					ActorChest actorChest = promotionResult.chest as ActorChest;
                    chestVo.Update(actorChest.chest.resource.animation, actorChest);
				    APIGame.moduleManager.DispaterEventToModule("OpenChestModule", "OpenChestModule_show", chestVo);
		        } else {
					// A promotion with no chest shows its configured awards, starting the reward
					// walk at index 0 with a fresh list.
					IapBuyPromotionCardEnd(promotion.awards.Values.ToList(), 0, null);
		        }
				DispatchChange();
				if (ButIapPromotionEnd != null) {
					ButIapPromotionEnd(promotion.id);
				}
			}
			superFunction.SuperFunction.Instance.DispatchEvent(APIGame.viewManager.GetView<ShopTotalView>().gameObject, 
			                                                   "PROMOTION_TO_GREY", promotion.id, false);
		});
	}
	
	/// <summary>
	/// For lucky chests the response is checked with the second flag false, and failure is handled
	/// in the else branch with a toast. Every failure reloads the dashboard.
	/// </summary>
	public void BuyCRChestPromotion(ShopPromotion promotion, Action callback) {
		HUDView.Show();
		ChestVO chestVo = ChestVO.Initialize(GameData.actor.mercenaries);
		GameService.BuyPromotion(promotion.id, delegate(ServiceResponse response) {
			HUDView.Remove();
			if (GameUtil.CheckResponse(response, (promotion.chest.type != GameConstant.CHEST_TYPE_LUCKY))) {
				var result = response.message as Result<ActorShopPromotionPurchaseResult>;
				ActorShopPromotionPurchaseResult promotionResult = result.result;
				
				GameData.initialBean.shopDashboard = promotionResult.dashboard;
				dashboard.Notify("SHOP_DASHBOARD_CHANGED_HEAD");
				
				if (callback != null) callback();
				// The chest type decides the module: stateful chests open as reselect or one of
				// two, and a daily lucky chest opens the normal chest module.
				if (promotionResult.chest is ActorStatefulChestVO) {
					ActorStatefulChestVO statefulChest = promotionResult.chest as ActorStatefulChestVO;
					if (statefulChest.chest.type == GameConstant.CHEST_TYPE_CARD_REPLACABLE) {
                        chestVo.Update(statefulChest.chest.resource.animation, statefulChest);
						APIGame.moduleManager.DispaterEventToModule("OpenChestModule", "OpenReelectChestModule_show", chestVo);
					} else if (statefulChest.chest.type == GameConstant.CHEST_TYPE_ONE_OF_TWO) {
						chestVo.UpdateOneOfTwo(statefulChest);
						APIGame.moduleManager.DispaterEventToModule("OpenChestModule", "OpenOneOfTwoChestModule_show", chestVo);
					}
		        } else if (promotionResult.chest is ActorDailyLuckyChestVO) {
					ActorDailyLuckyChestVO dailyLuckyChest = promotionResult.chest as ActorDailyLuckyChestVO;
                    chestVo.Update(dailyLuckyChest.chest.resource.animation, dailyLuckyChest);
				    APIGame.moduleManager.DispaterEventToModule("OpenChestModule", "OpenChestModule_show", chestVo);
		        }
				DispatchChange();
				if (ButIapPromotionEnd != null) {
					ButIapPromotionEnd(promotion.id);
				}
			} else {
				if (promotion.chest.type == GameConstant.CHEST_TYPE_LUCKY) {
                    Toast.Show(APIGame.LOC_TEXT("SHOP_TEXT_86"), 2, UITextStyleType.BubleText);
                }

                RefreshDashboard();
			}
		});
	}
	
	/// <summary>
	/// Turns acquisitions into reward entries from index onward. When a hero is new, it shows the
	/// summon view and pauses; the eventClose listener resumes at i+1 with the same vos list. The
	/// paused entry is already added before the pause, so nothing is added twice. After the last
	/// entry it shows the item reward view and starts the product drop.
	/// </summary>
	public void IapBuyPromotionCardEnd(List<Acquisition> iapAcquisitions, int index, List<ItemRewardCustomVo> vos) {
		if (iapAcquisitions == null) {
			return;
		}
		if (vos == null) {
			vos = new List<ItemRewardCustomVo>();
		}
		for (int i = index; i < iapAcquisitions.Count; i++) {
			var acquisition = iapAcquisitions[i];
			ItemRewardCustomVo vo = new ItemRewardCustomVo();
			if (acquisition.targetType == 1) {
				vo.itemRewardCustomType = ItemRewardCustomType.hero;
				vo.mercenaryId = acquisition.targetId;
			} else if (acquisition.targetType == 4) {
				// Money id 91 is shown as gold; other money ids under target type 4 are shown as
				// diamonds. Entries of any other target type keep the default type.
				if (acquisition.targetId == 91)
                {
					vo.itemRewardCustomType = ItemRewardCustomType.gold;
				} else 
                {
					vo.itemRewardCustomType = ItemRewardCustomType.diamond;
				}
			}
			vo.amount = (int)acquisition.amount;
			vos.Add(vo);
					
			if (acquisition.targetType == 1 && GameUtil.CheckHeroIsNew(acquisition.targetId, acquisition.amount)) {
				superFunction.SuperFunction.SuperFunctionCallBack0 callBack = delegate(int _tmpIndex) {
					IapBuyPromotionCardEnd(iapAcquisitions, i + 1, vos);
				};
				
				superFunction.SuperFunction.Instance.AddOnceEventListener(APIGame.Instance().gameObject, 
				                                                          "eventClose", 
				                                                          callBack);
				APIGame.viewManager.ShowView<SummonHeroView>(StaticalCardVO.Initialize(DataHelper.GetMercenary(acquisition.targetId)));
				return;
			}
		}
       
        APIGame.moduleManager.DispaterEventToModule("MailModule", "MailModule_ItemReward_show", vos);
		ShopTotalView _view = APIGame.viewManager.GetView<ShopTotalView>();
		// The drop animation starts at the crystal being bought when the shop view has one,
		// otherwise at the main city view.
		Vector3 startPos = _view && _view.currentBuyCrystal ? _view.currentBuyCrystal.transform.position : APIGame.viewManager.GetView<MainCityView>().transform.position;
		GameData.actor.Notify("PRODUCT_DROP", new GamePruduct { startGO = startPos, data = vos });
	}

	/// <summary>
	/// Plays the product drop for IAP acquisitions, starting from the same position rule as
	/// IapBuyPromotionCardEnd.
	/// </summary>
	void IapBuyEnd(List<Acquisition> iapAcquisitions) {
		ShopTotalView _view = APIGame.viewManager.GetView<ShopTotalView>();
		Vector3 startPos = _view && _view.currentBuyCrystal ? _view.currentBuyCrystal.transform.position : APIGame.viewManager.GetView<MainCityView>().transform.position;
		GameData.actor.Notify("PRODUCT_DROP", new GamePruduct { startGO = startPos, data = iapAcquisitions });
	}

	/// <summary>
	/// Reloads the dashboard with the HUD shown, so expired promotions disappear.
	/// </summary>
	public void PromotionTimeOut() {
		SendActorShopDashboardRequest();
	}
	
	/// <summary>
	/// Zeroing the expiry ends the coupon locally, so HasCrystalePromotion and
	/// HasNewCrystalPromotion both turn false before any refresh.
	/// </summary>
	public void BuyCrystalEnd () {
		if(dashboard != null && dashboard.coupon != null) {
			dashboard.coupon.expireTime = 0;
		}

		if (BuyCrystalChanged != null) BuyCrystalChanged();
	}
	
	
	/// <summary>
	/// Announces the start of a purchase, then buys the first monthly card that GetMonthlyCard
	/// finds.
	/// </summary>
	public void BuyMonthlyCard() {
		NotificationCenter.GetInstance().Notify("NOTICE_START_BUY_MONTHLY_CARD", null);
		ShopMonthlyCardVO monthCard = GetMonthlyCard();
		GameUtil.GamePurchase(monthCard.topupOption);
	}
	
	/// <summary>
	/// Runs for both monthly card and membership changes.
	/// </summary>
	void BuyMonthlyCardEnd() {
		ShopTotalView viewShopTotalView = APIGame.viewManager.GetView<ShopTotalView>();
		if(viewShopTotalView) {
			viewShopTotalView.MonthlyCardChange();
		}
		CheckMonthlyCardTask();
	}

	/// <summary>
	/// Queues an award popup for each first-purchase task already completed. Each popup's callback
	/// calls QueueAction.Over, so the queue shows them one after another.
	/// </summary>
	public void CheckMonthlyCardTask() {
		ActorTask memberShipTask = GameData.actor.FirstMemberShipTask();
		ActorTask monthlyTask = GameData.actor.FirstBuyMonthlyCardTask();
		if(memberShipTask != null && memberShipTask.status == GameConstant.TASK_STATUS_COMPLETED) {
			Action showMemberShipTask = delegate {
				OpenTaskAward(memberShipTask);
			};
			QueueAction.Instance.Add(showMemberShipTask);
		}
		if(monthlyTask != null && monthlyTask.status == GameConstant.TASK_STATUS_COMPLETED) {
			Action showMonthlyShipTask = delegate {
				OpenTaskAward(monthlyTask);
			};
			QueueAction.Instance.Add(showMonthlyShipTask);
		}
	}
	
	
	/// <summary>
	/// Builds the reward list from the task awards and adds a credit entry, with only its amount
	/// set, when credit parses to a non-zero int.
	/// </summary>
	void OpenTaskAward(ActorTask actorTask) {
		TaskRewardView.TaskRewardViewVO vo = new TaskRewardView.TaskRewardViewVO();
		vo.title = actorTask.task.task.name;
		vo.rewardList = new List<Acquisition>();
		foreach(KeyValuePair<int, Acquisition> kvp in actorTask.task.awards.awards) {
			vo.rewardList.Add(kvp.Value);
		}
		// credit is held as a string and parsed with int.Parse.
		if(int.Parse(actorTask.task.task.credit) != 0) {
			Acquisition temAcquisition = new Acquisition();
			temAcquisition.amount = int.Parse(actorTask.task.task.credit);
			vo.rewardList.Add(temAcquisition);
		}
		vo.callBack = delegate {
			//飞图标的起始位置
			var cpos = APIGame.viewManager.GetView<MainCityView>().transform.position;
			APIGame.viewModelManager.taskViewModel.PickTaskAward(actorTask, cpos);
			QueueAction.Instance.Over();
		};
		
		APIGame.moduleManager.DispaterEventToModule("TaskModule", "TaskModule_TaskReward_show", vo);
	}
	
	/// <summary>
	/// Buys whichever membership GetMembership finds first; the overload below buys the one the
	/// caller chose.
	/// </summary>
	public void BuyMembership() {
		NotificationCenter.GetInstance().Notify("NOTICE_START_BUY_MONTHLY_CARD", null);
		ShopMembershipVO vo = GetMembership();
		GameUtil.GamePurchase(vo.topupOption);
	}

    public void BuyMembership(ShopMembershipVO vo)
    {
        NotificationCenter.GetInstance().Notify("NOTICE_START_BUY_MONTHLY_CARD", null);
        GameUtil.GamePurchase(vo.topupOption);
    }
	
	/// <summary>
	/// Milliseconds until the next 05:00 server time. At 03:20 the hour is truncated to 03:00;
	/// since 3&lt;5 no day is added, and +2 hours gives 05:00, so 100 minutes remain. At 14:45 a
	/// day is added and -9 hours gives the next 05:00, 14h15m away. At exactly 05:00 the result is
	/// a full 24 hours.
	/// </summary>
	public long CardRefreshtime(){
		DateTime serverDateTime = TimeUtil.ServerDate;
		long curMili = TimeUtil.DateToMilliseconds(serverDateTime);
		DateTime refreshTime = new DateTime(serverDateTime.Year,serverDateTime.Month,serverDateTime.Day,serverDateTime.Hour,0,0,0);
		refreshTime = refreshTime.AddDays(refreshTime.Hour<5 ? 0 : 1);
		refreshTime = refreshTime.AddHours(5-refreshTime.Hour);
		long refreshMili = TimeUtil.DateToMilliseconds(refreshTime);
		//长度=末尾-开头
		return refreshMili-curMili;
	}

	#endregion
	
	#region goods
	/// <summary>
	/// Returns the live list from the dashboard, or null when there is no goods data.
	/// </summary>
	public List<ActorGoodsDetailVO> GetGoodsDetails() {
		if(dashboard == null || dashboard.goods == null) {
			return null;
		}
		return dashboard.goods.details;
	}
	
	/// <summary>
	/// Linear search by goodsId; null when absent.
	/// </summary>
	public ActorGoodsDetailVO GetGoodsDetailVo(int goodsId) {
		if(dashboard == null || dashboard.goods == null || dashboard.goods.details == null) {
			return null;
		}
		foreach(ActorGoodsDetailVO vo in dashboard.goods.details) {
			if(vo.goodsId == goodsId) {
				return vo;
			}
		}
		return null;
	}

	/// <summary>
	/// Filters the payment top-up options again after top-up points change, then tells crystal
	/// listeners to redraw.
	/// </summary>
	public void UpdateTopupOptions()
	{
		Payment.FilterTopupOption();
		Utils.SafeInvoke(BuyCrystalChanged);
	}

	/// <summary>
	/// Sends the goods list's lastRefreshTime with the goods id. A result code of 0 means success,
	/// and only then is the goods list replaced and the events fired.
	/// </summary>
	public void BuyGoods(ActorGoodsDetailVO actorGoodsDetailVO, Action callback = null) {
		HUDView.Show();
		ChestVO chestVo = ChestVO.Initialize(GameData.actor.mercenaries);
		GameService.BuyGoods(actorGoodsDetailVO.goodsId, dashboard.goods.lastRefreshTime, delegate(ServiceResponse response) {
			HUDView.Remove();
			if (GameUtil.CheckResponse(response)) {
				var result = response.message as Result<GoodsPurchaseResult>;
				GoodsPurchaseResult goodsResult = result.result;
				if(goodsResult.code == 0) {
					dashboard.goods = goodsResult.goods;
					GameData.actor.Notify(ShopViewModel.GOODS_BUY_END);
					if(callback != null) {
						callback();
					}
					if (BuyDailyDealEnd != null) {
						BuyDailyDealEnd();
					}
					//如果是宝箱 弹框
					if(actorGoodsDetailVO.reward.targetType == 8) {
						// The chest is rebuilt from the acquisitions returned by the request and
						// the reward's target code.
						ActorChest actorChest = ActorChest.Initialize(result.changes.acquisitions, actorGoodsDetailVO.reward.targetCode);
						chestVo.Update(actorGoodsDetailVO.reward.resource.animation, actorChest);
						APIGame.moduleManager.DispaterEventToModule("OpenChestModule", "OpenChestModule_show", chestVo);
					}
				}
				// Money id 91 is the one IapBuyPromotionCardEnd shows as gold; its price is
				// reported as spent money. This check sits outside the code==0 branch.
				if(actorGoodsDetailVO.config.price.id == 91) {
					GameUtil.SendSpentMoneyEvent((int)actorGoodsDetailVO.config.price.value, "buyitem", actorGoodsDetailVO.goodsId.ToString());
				}
			}
		});
	}
	#endregion

	#region lucky bag
	/// <summary>
	/// Returns the dashboard's lucky bag, or null when there is none.
	/// </summary>
	public ActorLuckyBagVO GetLuckyBag() {
		if(dashboard == null || dashboard.luckyBag == null) {
			return null;
		}
		return dashboard.luckyBag;
	}

    /// <summary>
    /// The response is checked with the second flag false, and any failure reloads the whole
    /// dashboard. On success the returned bag replaces the local one before the callback and
    /// LuckyBagChange run.
    /// </summary>
    public void DrawLuckyBag(int bagId, int slot, Action<ActorLuckyBagVO, ActorChanges> callback = null)
    {
        HUDView.Show();
		ChestVO chestVo = ChestVO.Initialize(GameData.actor.mercenaries);
        GameService.DrawLuckyBag(bagId, slot, delegate(ServiceResponse response)
        {
            HUDView.Remove();
            if (GameUtil.CheckResponse(response, false))
            {
                var result = response.message as Result<ActorLuckyBagVO>;
                ActorLuckyBagVO vo = result.result;
                dashboard.luckyBag = vo;
                if (callback != null) callback(vo, result.changes);
                if (LuckyBagChange != null) LuckyBagChange();
            }
            else
            {
                RefreshDashboard();
            }
        });
    }
	
	/// <summary>
	/// Replaces the local bag with the reset result; failures do nothing here.
	/// </summary>
	public void ResetLuckyBag(int bagId, bool free, Action<ActorLuckyBagVO> callback = null)
	{
		HUDView.Show();
		GameService.ResetLuckyBag(bagId, free, delegate(ServiceResponse response) {
			HUDView.Remove();
			if (GameUtil.CheckResponse(response)) {
				var result = response.message as Result<ActorLuckyBagVO>;
				ActorLuckyBagVO vo = result.result;
				dashboard.luckyBag = vo;
				if (callback != null) callback(vo);
				if (LuckyBagChange != null) LuckyBagChange();
			}
		});
	}
	
	#endregion
	
	#region daily topup reward
	public ActorDailyTopupRewardRecordVO GetDailyTopupReward() {
		if(dashboard == null || dashboard.dailyTopupReward == null) {
			return null;
		}
		return dashboard.dailyTopupReward;
	}
	
	/// <summary>
	/// Returns 0 when there is no daily top-up record.
	/// </summary>
	public int GetTopupPoints() {
		if(dashboard == null || dashboard.dailyTopupReward == null) {
			return 0;
		}
		return dashboard.dailyTopupReward.topupPoints;
	}
	
	/// <summary>
	/// Fetches a fresh dashboard before showing the welfare view so it opens with current top-up
	/// data. No change events are raised.
	/// </summary>
	public void OpenDailyWelfare() {
        HUDView.Show();
        GameService.ShopDashboard(delegate(ServiceResponse response) {
            HUDView.Remove();
            if (GameUtil.CheckResponse(response)) {
				var result = response.message as Result<ActorShopDashboard>;
				GameData.initialBean.shopDashboard = result.result;
				APIGame.viewManager.ShowView<DailyWelfareView>(dashboard.dailyTopupReward);
			}
        });
	}
	/// <summary>
	/// Replaces only the daily top-up record and updates the head before calling the callback and
	/// the event.
	/// </summary>
	public void ClaimDailytopupReward(int sn, Action<ActorDailyTopupRewardRecordVO, ActorChanges>  callback = null) {
		HUDView.Show();
		GameService.ClaimDailytopupReward(sn, delegate(ServiceResponse response) {
			HUDView.Remove();
			if (GameUtil.CheckResponse(response)) {
				var result = response.message as Result<ActorDailyTopupRewardRecordVO>;
				dashboard.dailyTopupReward = result.result;
				dashboard.Notify("SHOP_DASHBOARD_CHANGED_HEAD");
				
				if (callback != null) callback(result.result, result.changes);
				if (DailyTopupRewardChange != null) DailyTopupRewardChange();
			}
		});
	}
	#endregion
	
	#region lottery
	/// <summary>
	/// Returns the dashboard's lottery, or null when there is none.
	/// </summary>
	public ActorLotteryVO GetLottery() {
		if(dashboard == null || dashboard.lottery == null) {
			return null;
		}
		return dashboard.lottery;
	}
	
	/// <summary>
	/// Stores the drawn reward in the lottery rewards by its sn. No lottery event is raised here;
	/// the callback gets the reward and the changes.
	/// </summary>
	public void DrawLottery(int lotteryId, bool useToken, Action<ActorLotteryRewardVO, ActorChanges> callback = null)
	{
		HUDView.Show();
		GameService.DrawLottery(lotteryId, useToken, delegate(ServiceResponse response) {
			HUDView.Remove();
			if (GameUtil.CheckResponse(response)) {
				var result = response.message as Result<ActorLotteryRewardVO>;
				ActorLotteryRewardVO vo = result.result;
				dashboard.lottery.rewards[vo.sn] = vo;
				
				if (callback != null) callback(vo, result.changes);
			}
		});
	}
	
	/// <summary>
	/// Replaces the whole lottery with the reset result and raises LotteryChange.
	/// </summary>
	public void ResetLottery(int lotteryId, Action<ActorLotteryVO> callback = null)
	{
		HUDView.Show();
		GameService.ResetLottery(lotteryId, delegate(ServiceResponse response) {
			HUDView.Remove();
			if (GameUtil.CheckResponse(response)) {
				var result = response.message as Result<ActorLotteryVO>;
				ActorLotteryVO vo = result.result;
				dashboard.lottery = vo;
				if (callback != null) callback(vo);
				if (LotteryChange != null) LotteryChange();
			}
		});
	}
	#endregion
	
	/// <summary>
	/// Reloads the dashboard and raises the lucky bag, daily top-up, lottery and promotion events,
	/// the last with id 0. ShopRewardChanged and DispatchChange are not raised here.
	/// </summary>
	public void RefreshDashboard() {
        HUDView.Show();
        GameService.ShopDashboard(delegate(ServiceResponse response) {
            HUDView.Remove();
            if (GameUtil.CheckResponse(response)) {
                var result = response.message as Result<ActorShopDashboard>;
                GameData.initialBean.shopDashboard = result.result;
				if(LuckyBagChange != null) LuckyBagChange();
				
				if(DailyTopupRewardChange != null) DailyTopupRewardChange();
				
				if(LotteryChange != null) LotteryChange();
				
				if (ButIapPromotionEnd != null) 
				{
					ButIapPromotionEnd(0);
				}
			}
        });
	}
	
	/// <summary>
	/// Entry that accepts an ActorChanges; null changes just runs the callback.
	/// </summary>
	public void CheckNewHero(ActorChanges changes, int index = 0, Action callback = null) {
		if (null == changes) {
			if (callback != null) callback();
			return;
		}
		CheckNewHero(changes.acquisitions, index, callback);
	}

	/// <summary>
	/// Walks acquisitions from index. When a hero is new, it shows the summon view and resumes at
	/// i+1 after eventClose. The callback runs once, after the last acquisition, or at once when
	/// the list is null.
	/// </summary>
	public void CheckNewHero(List<Acquisition> acquisitions, int index = 0, Action callback = null) {
		if (acquisitions == null) {
			if (callback != null) callback();
			return;
		}
		for (int i = index; i < acquisitions.Count; i++) {
			var acquisition = acquisitions[i];
			if (acquisition.targetType == 1 && GameUtil.CheckHeroIsNew(acquisition.targetId, acquisition.amount)) {
				superFunction.SuperFunction.SuperFunctionCallBack0 callBack = delegate(int _tmpIndex) {
					CheckNewHero(acquisitions, i + 1, callback);
				};
				
				superFunction.SuperFunction.Instance.AddOnceEventListener(APIGame.Instance().gameObject, 
				                                                          "eventClose", 
				                                                          callBack);
				APIGame.viewManager.ShowView<SummonHeroView>(StaticalCardVO.Initialize(DataHelper.GetMercenary(acquisition.targetId)));
				return;
			}
		}
		if (callback != null) callback();
	}

	/// <summary>
	/// Looks only at uncategorized "special" promotions. The chest type picks the detail view
	/// first, and rewardType "chest" picks the chest detail; anything else opens the time-limited
	/// card view.
	/// </summary>
	public void OpenPromotionChest(int promotionId) {
		List<ShopPromotionSpecialVO> promotions = GetPromotionSpecials("special");
		if (promotions == null || promotions.Count == 0)
			return;
		foreach (ShopPromotionSpecialVO promotion in promotions)
		{
			if (promotionId == promotion.promotion.id)
			{
				if (promotion.promotion.chest.type == GameConstant.CHEST_TYPE_CARD_REPLACABLE || promotion.promotion.chest.type == GameConstant.CHEST_TYPE_ONE_OF_TWO) {
			        APIGame.viewManager.ShowView<ShopReplaceChestDetailView>(promotion);					
				} else if (promotion.promotion.chest.type == GameConstant.CHEST_TYPE_LUCKY) {
						APIGame.viewManager.ShowView<ShopLuckyChestDetailView>(promotion);
				} else if (promotion.promotion.rewardType == "chest") {	
			        APIGame.viewManager.ShowView<ShopPromotionChestDetail>(promotion);					
				} else {
					APIGame.viewManager.ShowView<ShopBuyTimeLimittedCardView>(promotion);
				}
				break;
			}
		}
	}

	#region subscription
	/// <summary>
	/// Values are tied to the perk entries built in GetRights.
	/// </summary>
	public enum RightsType {
		NONE = 0,
		RAPID_GET_RES = 1,
		RAPID_FINISH_DAY_TASH = 2,
		ENJOY_VIP = 3
	}

	/// <summary>
	/// Builds the three perk tiers once. The localized texts are resolved at this point and reused
	/// by later GetSubscriptWelfare calls.
	/// </summary>
	private void GetRights() {
		_lowRights = new List<Tuple<string, string, RightsType>>();
		_advancedRights = new List<Tuple<string, string, RightsType>>();
		_superRights = new List<Tuple<string, string, RightsType>>();
		
		_lowRights.Add(Tuple.Create("member_award_10", APIGame.LOC_TEXT("SHOP_SUBSCRIPTION_LOW_04", 200), RightsType.RAPID_GET_RES));
		_lowRights.Add(Tuple.Create("member_award_03", APIGame.LOC_TEXT("SHOP_SUBSCRIPTION_LOW_06"), RightsType.RAPID_GET_RES));
		_lowRights.Add(Tuple.Create("member_award_11", APIGame.LOC_TEXT("SHOP_SUBSCRIPTION_LOW_07"), RightsType.RAPID_FINISH_DAY_TASH));
		_lowRights.Add(Tuple.Create("member_award_02", APIGame.LOC_TEXT("SHOP_SUBSCRIPTION_LOW_02"), RightsType.ENJOY_VIP));
		_lowRights.Add(Tuple.Create("member_award_05", APIGame.LOC_TEXT("SHOP_SUBSCRIPTION_LOW_03"), RightsType.RAPID_GET_RES));
		_lowRights.Add(Tuple.Create("member_award_01", APIGame.LOC_TEXT("SHOP_SUBSCRIPTION_LOW_05"), RightsType.RAPID_FINISH_DAY_TASH));
        _lowRights.Add(Tuple.Create("member_award_16", APIGame.LOC_TEXT("SHOP_SUBSCRIPTION_LOW_08"), RightsType.ENJOY_VIP));

		_advancedRights.Add(Tuple.Create("member_award_15", APIGame.LOC_TEXT("SHOP_SUBSCRIPTION_ADVANCED_10"), RightsType.NONE));
		_advancedRights.Add(Tuple.Create("member_award_12", APIGame.LOC_TEXT("SHOP_SUBSCRIPTION_ADVANCED_05"), RightsType.RAPID_GET_RES));
		_advancedRights.Add(Tuple.Create("member_award_04", APIGame.LOC_TEXT("SHOP_SUBSCRIPTION_ADVANCED_03"), RightsType.RAPID_GET_RES));
		_advancedRights.Add(Tuple.Create("member_award_07", APIGame.LOC_TEXT("SHOP_SUBSCRIPTION_ADVANCED_07"), RightsType.ENJOY_VIP));
		_advancedRights.Add(Tuple.Create("member_award_08", APIGame.LOC_TEXT("SHOP_SUBSCRIPTION_ADVANCED_08"), RightsType.ENJOY_VIP));
		_advancedRights.Add(Tuple.Create("member_award_14", APIGame.LOC_TEXT("SHOP_SUBSCRIPTION_ADVANCED_04"), RightsType.ENJOY_VIP));
		_advancedRights.Add(Tuple.Create("member_award_09", APIGame.LOC_TEXT("SHOP_SUBSCRIPTION_ADVANCED_09"), RightsType.ENJOY_VIP));
		_advancedRights.Add(Tuple.Create("member_award_06", APIGame.LOC_TEXT("SHOP_SUBSCRIPTION_ADVANCED_06"), RightsType.ENJOY_VIP));
        _advancedRights.Add(Tuple.Create("member_award_17", APIGame.LOC_TEXT("SHOP_SUBSCRIPTION_ADVANCED_11", 1), RightsType.ENJOY_VIP));

		_superRights.Add(Tuple.Create("member_award_18", APIGame.LOC_TEXT("SHOP_SUBSCRIPTION_SUPER_ADVANCED_08"), RightsType.NONE));
		_superRights.Add(Tuple.Create("member_award_03", APIGame.LOC_TEXT("SHOP_SUBSCRIPTION_SUPER_ADVANCED_02"), RightsType.RAPID_GET_RES));
		_superRights.Add(Tuple.Create("member_award_10", APIGame.LOC_TEXT("SHOP_SUBSCRIPTION_SUPER_ADVANCED_03", 300), RightsType.RAPID_GET_RES));
		_superRights.Add(Tuple.Create("member_award_04", APIGame.LOC_TEXT("SHOP_SUBSCRIPTION_SUPER_ADVANCED_04"), RightsType.RAPID_GET_RES));
        _superRights.Add(Tuple.Create("member_award_17", APIGame.LOC_TEXT("SHOP_SUBSCRIPTION_ADVANCED_11", 10), RightsType.ENJOY_VIP));
        _superRights.Add(Tuple.Create("member_award_19", APIGame.LOC_TEXT("SHOP_SUBSCRIPTION_SUPER_ADVANCED_07", 10000), RightsType.RAPID_GET_RES));
	}

	/// <summary>
	/// Lists perks for tier 3, 2 or 1; other levels give an empty list. Higher tiers add the lower
	/// tiers after a separator entry with an empty icon name. bHighlightFirstLine is true when a
	/// first-purchase bonus line was put at the top.
	/// </summary>
	public List<Tuple<string, string, RightsType>> GetSubscriptWelfare(int level, out bool bHighlightFirstLine) {

		// Lazy initialisation: the tier lists are built on first use only.
		if (_lowRights == null || _advancedRights == null || _superRights == null) {
			this.GetRights();
		}

		bool bHighlight = false;
		List<Tuple<string, string, RightsType>> rights = new List<Tuple<string, string, RightsType>>();
		if (level == 3) {
			if (GameData.actor.FirstSuperMemberShip()) {
				bHighlight = true;
				rights.Add(Tuple.Create("member_award_13", APIGame.LOC_TEXT("SHOP_SUBSCRIPTION_SUPER_ADVANCED_01", 5000), RightsType.NONE));
			}
			rights.AddRange(_superRights);
			rights.Add(Tuple.Create(string.Empty, APIGame.LOC_TEXT("SHOP_SUBSCRIPTION_31"), RightsType.NONE));
			rights.AddRange(_advancedRights);

			rights.AddRange(_lowRights);
		} else if (level == 2) {
			if (GameData.actor.FirstMemberShip()) {
				bHighlight = true;
				rights.Add(Tuple.Create("member_award_13", APIGame.LOC_TEXT("SHOP_SUBSCRIPTION_ADVANCED_01", 500), RightsType.NONE));
			}
			rights.AddRange(_advancedRights);
			rights.Add(Tuple.Create(string.Empty, APIGame.LOC_TEXT("SHOP_SUBSCRIPTION_24"), RightsType.NONE));

			rights.AddRange(_lowRights);
		} else if (level == 1) {
			if (GameData.actor.FirstBuyMonthlyCard()) {
				bHighlight = true;
				// The list is still empty here, so inserting at 0 has the same effect as the Add
				// used by the other tiers.
				rights.Insert(0, Tuple.Create("member_award_13", APIGame.LOC_TEXT("SHOP_SUBSCRIPTION_LOW_01", 500), RightsType.NONE));
			}
			rights.AddRange(_lowRights);
		}
		bHighlightFirstLine = bHighlight;
		return rights;
	}
	#endregion
}
