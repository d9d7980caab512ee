/*
 * Builds the list of purchasable top-up products by matching server top-up options to local IAP
 * config, then attaches store product data. InitPaymentList fetches the option board for the
 * channel gateway and, on success, rebuilds supportPaymentIap from regular items, promotions and
 * memberships, keyed by game option id. FilterThirdPartyTopupOption then asks each allowed method
 * for its product list through GetThirdPartyProductList, which caches results per method in
 * methodsProductList, and reports the full map plus the subset that has store products. The
 * filters need the maps created by InitPaymentList, and because FilterTopupOption removes existing
 * entries for each option id it sees, running it after the other filters would drop what they
 * added for those ids.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

// 计费步骤
public class ThirdPartyProductList {
	public string method{ get; set; }
	/// <summary>
	/// Store product id mapped to a product string, which is copied into PaymentIap.product for
	/// matching entries.
	/// </summary>
	public Dictionary<string,string> productList;

	/// <summary>
	/// When true, FilterThirdPartyTopupOption skips matching for this method but still reports
	/// through its callback.
	/// </summary>
	public bool noData{ get; set; }
	public ThirdPartyProductList (string method){
		this.method = method;
	}
}

public class MethodsProductList {
	public Dictionary<string, ThirdPartyProductList> data{ get; set; }

	public MethodsProductList(){
		data = new Dictionary<string, ThirdPartyProductList> ();
	}
}

/// <summary>
/// One way to buy one game option: the payment method, the server option, the local config item,
/// and the store product string once it is known.
/// </summary>
public class PaymentIap {
	public string method;
	public TopupOption topupOption;
	public string product;
	public IapItemBase iapObject;
}

public static class Payment
{
	public static TopupOptionBoard topupOptionBoard { get; set; }

	private static MethodsProductList methodsProductList { get; set; }
	private static Dictionary<int,List<PaymentIap>> supportPaymentIap { get; set; }

	public static void InitPaymentList (Action _callBack)
	{
		// With a list already loaded, the callback runs right away; the fetch below still runs and
		// invokes it again when it completes.
		if (methodsProductList != null && _callBack != null) {
			_callBack ();
		}
		
		GameService.TopupOptions(GameConfig.Channel.paymentGateway, GameData.actor.user.id, (ServiceResponse response) =>{
			if (GameUtil.CheckResponse(response))
			{
				topupOptionBoard = response.message as TopupOptionBoard;
				if (topupOptionBoard == null || topupOptionBoard.options.IsEmpty ()) {
					Log.Warn ("Topup options is null!");
				} else {
					// Both maps are replaced only when the board is non-empty, so a failed or
					// empty fetch keeps earlier data, including cached store lists.
					methodsProductList = new MethodsProductList ();
					supportPaymentIap= new Dictionary<int, List<PaymentIap>> ();

					FilterTopupOption ();
					FilterPromotionTopupOption ();
					FilterTopupOptionMemberShip();
				}
			}else{
				APIGame.ddnaManager.SendGameFlow("GAMEFLOW_SERVER_FAIL", "5", response.error == null ? string.Empty : response.error.ToString(), string.Empty);
				Log.Warn ("TopupOptions error:",response.error);
			}
			// Runs on both success and failure, so callers must check topupOptionBoard or
			// GetProductIds themselves.
			if (_callBack != null) {
				_callBack ();
			}
		});
	}

	public static void FilterTopupOption ()
	{
		if (topupOptionBoard == null || topupOptionBoard.options.IsEmpty ()) {
			Log.Warn ("topupOptionBoard is null!");
			return;
		}
		var moneyList = DataHelper.GetIapMonies ();
		// Only local money items whose CheckActive returns true can be matched.
		moneyList = moneyList.Where (entry => entry.CheckActive ()).ToList ();
		string [] allowedMethods = GameConfig.Channel.paymentMethods;
		if (allowedMethods == null) {
			return;
		}
		foreach (string method in allowedMethods) {
			List<TopupOption> entryList = null;
			topupOptionBoard.options.TryGetValue (method, out entryList);
			if (entryList == null) {
				continue;
			}

			// 清除之前的支付方式，替换最新支付方式
			foreach (var entry in entryList) {
				// The clearing runs once per method, so an option listed by several methods keeps
				// only the entry from the last method in allowedMethods that lists it.
				if (supportPaymentIap.ContainsKey (entry.gameOptionId)) {
					supportPaymentIap.Remove (entry.gameOptionId);
				}
			}

			foreach (var entry in entryList) {
				foreach (var value in moneyList) {
					// The break pairs each server option with at most the first matching local
					// item, so one method adds at most one entry per option id.
					if (entry.gameOptionId == value.id) {
						PaymentIap paymentIap = new PaymentIap{ 
							method = method, 
							topupOption = entry, 
							iapObject = value
						}; //这里获取本地商店配置的 商品价格

						if (!supportPaymentIap.ContainsKey(entry.gameOptionId)) {
							supportPaymentIap [entry.gameOptionId] = new List<PaymentIap> ();
						}
						supportPaymentIap [entry.gameOptionId].Add (paymentIap);
						break;
					}
				}
			}
		}
	}

	public static void FilterPromotionTopupOption ()
	{
		if (topupOptionBoard == null || topupOptionBoard.options.IsEmpty ()) {
			Log.Warn ("topupOptionBoard is null!");
			return;
		}
		var promotionList = DataHelper.GetIapPromotions ();
		string gateway = GameConfig.Channel.paymentGateway; //这个渠道从后台获取
		string [] allowedMethods = GameConfig.Channel.paymentMethods;
		if (allowedMethods == null) {
			return;
		}
		foreach (string method in allowedMethods) {
			List<TopupOption> entryList = null;
			topupOptionBoard.options.TryGetValue (method, out entryList);
			if (entryList == null) {
				continue;
			}

			// Nothing is cleared here, so a promotion listed under two methods gets two entries.
			foreach (var entry in entryList) {
				foreach (var value in promotionList) {
					if (entry.gameOptionId == value.id) {
						PaymentIap paymentIap = new PaymentIap{ 
							method = method, 
							topupOption = entry, 
							iapObject = value
						}; //这里获取本地商店配置的 商品价格

						if (!supportPaymentIap.ContainsKey(entry.gameOptionId)) {
							supportPaymentIap [entry.gameOptionId] = new List<PaymentIap> ();
						}
						supportPaymentIap [entry.gameOptionId].Add (paymentIap);
						break;
					}
				}
			}
		}
	}

	public static void FilterTopupOptionSubscription() {
		if (topupOptionBoard == null || topupOptionBoard.options.IsEmpty ()) {
			Log.Warn ("topupOptionBoard is null!");
			return;
		}

		var monthlyCard = DataHelper.GetIapMonthlyCard ();
		string gateway = GameConfig.Channel.paymentGateway; //这个渠道从后台获取

		string [] allowedMethods = GameConfig.Channel.paymentMethods;
		if (allowedMethods == null) {
			return;
		}
		foreach (string method in allowedMethods) {
			List<TopupOption> entryList = null;
			topupOptionBoard.options.TryGetValue (method, out entryList);
			if (entryList == null) {
				continue;
			}

			foreach (var entry in entryList) {

				// The break stops at the first option matching the monthly card, so each method
				// adds at most one entry.
				if (entry.gameOptionId == monthlyCard.id) {
					PaymentIap paymentIap = new PaymentIap{
						method = method, 
						topupOption = entry, 
						iapObject = monthlyCard
					}; //这里获取本地商店配置的 商品价格
				
					if (!supportPaymentIap.ContainsKey(entry.gameOptionId)) {
						supportPaymentIap [entry.gameOptionId] = new List<PaymentIap> ();
					}
					supportPaymentIap [entry.gameOptionId].Add (paymentIap);
					break;
				}
			}
		}
	}

	public static void FilterTopupOptionMemberShip() {
		if (topupOptionBoard == null || topupOptionBoard.options.IsEmpty ()) {
			Log.Warn ("topupOptionBoard is null!");
			return;
		}

		string gateway = GameConfig.Channel.paymentGateway; //这个渠道从后台获取

		string [] allowedMethods = GameConfig.Channel.paymentMethods;
		if (allowedMethods == null) {
			return;
		}
		foreach (string method in allowedMethods) {
			List<TopupOption> entryList = null;
			topupOptionBoard.options.TryGetValue (method, out entryList);
			if (entryList == null) {
				continue;
			}

			foreach (var entry in entryList) {
				// Every option with a membership config becomes an entry, and there is no break,
				// so one method can add several membership entries.
				var iapMembership = DataHelper.GetIapMembership (entry.gameOptionId);
				if (iapMembership != null) {
					PaymentIap paymentIap = new PaymentIap{
						method = method, 
						topupOption = entry, 
						iapObject = iapMembership
					}; //这里获取本地商店配置的 商品价格
				
					if (!supportPaymentIap.ContainsKey(entry.gameOptionId)) {
						supportPaymentIap [entry.gameOptionId] = new List<PaymentIap> ();
					}
					supportPaymentIap [entry.gameOptionId].Add (paymentIap);
				}
			}
		}
	}

	/// <summary>
	/// Flattens every entry's productId and skips empty ones; an id shared by several entries
	/// appears more than once.
	/// </summary>
	public static List<string> GetProductIds (){
		var ret = new List<string> ();
		if (supportPaymentIap != null) {
			foreach (var keyvalue in supportPaymentIap) {
				foreach (var obj in keyvalue.Value) {
					if (!string.IsNullOrEmpty (obj.topupOption.productId)) {
						ret.Add (obj.topupOption.productId);
					}
				}
			}
		}
		Log.Debug("GetProductIds", JSON.Encode(ret));
		return ret;
	}

	public static void FilterThirdPartyTopupOption (Action<Dictionary<int,List<PaymentIap>> , Dictionary<int,List<PaymentIap>>> callback = null) {

		var supportThirdPaymentIap = new Dictionary<int,List<PaymentIap>> ();

		Log.Debug("supportPaymentIapsupportPaymentIap", JSON.Encode(supportPaymentIap));
		// 请求三方支付方式
		if (supportPaymentIap == null || supportPaymentIap.Count == 0) {
			if (callback != null) {
				callback (null, null);
			}
			return;
		}
		string [] allowedMethods = GameConfig.Channel.paymentMethods;
		// Sends one request per method. The callback fires once for each method that answers, each
		// time with the accumulated supportThirdPaymentIap, so callers can see partial results
		// before the last method responds.
		foreach (string method in allowedMethods) {
			GetThirdPartyProductList (method, GetProductIds (), (ServiceResponse response) => {
				ThirdPartyProductList tPartyProductList = response.message as ThirdPartyProductList;

				if (!GameUtil.CheckResponse (response)) {
					if (callback != null) {
						callback (null, null);
					}
					Log.Warn ("TopupOptions error:",response.error);
					return;
				}
				if (tPartyProductList != null) {
					if(!tPartyProductList.noData){
						if (tPartyProductList.productList == null || tPartyProductList.productList.IsEmpty ()) {
							Log.Warn ("topupOptionBoard is null!");
							if (callback != null) {
								callback (null, null);
							}
							return;
						}
						foreach (var product in tPartyProductList.productList) {
							foreach (var keyvalue in supportPaymentIap) {
								foreach (var obj in keyvalue.Value) {
									// Matches on both product id and method so a product from one
									// store is attached only to that store's entries; the break
									// stops after the first match in each option's list.
									if (product.Key == obj.topupOption.productId && method == obj.method) {
										obj.product = product.Value;
										// Keyed by iapObject.id, which equals the gameOptionId the
										// entry was filed under.
										int gameOptionId = obj.iapObject.id;
										if (!supportThirdPaymentIap.ContainsKey (gameOptionId)) {
											supportThirdPaymentIap [gameOptionId] = new List<PaymentIap> ();
										}
										supportThirdPaymentIap [gameOptionId].Add (obj);
										break;
									}
								}
							}
						}
					}

					Log.Debug ("supportPaymentIap:", supportPaymentIap.Count);
					Log.Debug ("+++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++");
					foreach (var keyvalue in supportThirdPaymentIap) {
						Log.Debug(JSON.Encode (keyvalue.Value));
					}
					if (callback != null) {
						callback (supportPaymentIap, supportThirdPaymentIap);
					}
				}
			});
		}
	}

	public static void GetThirdPartyProductList (string method, List<string> productIds, Action<ServiceResponse> callback) {
		var ret = new ServiceResponse ();

		// A cached list is returned synchronously; otherwise the list is fetched and stored, after
		// which ThirdPartyProductListIsReady returns true. methodsProductList must already exist,
		// which means InitPaymentList must have succeeded.
		ThirdPartyProductList tpList = methodsProductList.data.SafeGet (method);
		if (tpList != null) {
			
			ret.ok = true;
			ret.message = tpList;
			if (callback != null) {
				callback (ret);
			}
		} else {
			// "steam" uses its own loader instead of the payment SDK.
			if (method == "steam") {
				SteamProductListProcess (new Action<ThirdPartyProductList> (steamProductList => {
					methodsProductList.data ["steam"] = steamProductList;
					ret.ok = true;
					ret.message = steamProductList;
					if (callback != null) {
						callback (ret);
					}
				}));
				return;
			}
			// The method is not passed to the SDK; the result is stored under whichever method
			// made the request.
			APIGame.paymentSdk.ProductList (productIds, (SDKResult sdkResult) => {
				Log.Debug ("ThirdPartyProductList", JSON.Encode (sdkResult));
				if (sdkResult.IsOK) {
					tpList = sdkResult.result as ThirdPartyProductList;
					methodsProductList.data [method] = tpList;

					ret.ok = true;
					ret.message = tpList;
					int productCount = tpList.productList.Count ();
					Log.Debug ("productCount:", productCount);
					if (productCount > 0) {
						foreach (var item in tpList.productList) {
							Log.Debug ("Product:", item.Key, item.Value);
						}
					}
					if (callback != null) {
						callback (ret);
					}
				} else {
					Log.Debug ("Get product list failed!", sdkResult.error);
					ret.ok = false;
					// Failures are not cached, so a later call fetches again.
					ret.error = new ServiceError (sdkResult.error.code, sdkResult.error.message);
					if(callback != null){
						callback (ret);
					}
				}
			});
		}
	}

	private static void SteamProductListProcess(Action<ThirdPartyProductList> callback) {
		Log.Debug ("SteamProductListProcess...");
		
	}

	/// <summary>
	/// True once any list for the method has been cached, even an empty one.
	/// </summary>
	public static bool ThirdPartyProductListIsReady (string method) {
		if (methodsProductList != null) {
			if (methodsProductList.data != null) {
				ThirdPartyProductList tpList;
				return methodsProductList.data.TryGetValue (method, out tpList);
			}
		}
		return false;
	}

	/// <summary>
	/// True if any membership config maps to a top-up option that IsSubscription reports as a
	/// subscription; false before the board has loaded.
	/// </summary>
	public static bool MembershipIsSubscription () {
		if (topupOptionBoard == null) {
			return false;
		}
		var oRet = DataHelper.GetIapMemberships ().Any (val => {
			var tmpTopup = topupOptionBoard.GetTopupOptionByIapId (val.id);
			return tmpTopup != null && tmpTopup.IsSubscription ();
		});
		return oRet;
	}

	// iap_membership.membership_id of the membership levels.
	public enum MembershipID {
		Mambership = 1,
		HigherMambership = 2
	}

	// TopupOption.type of a store subscription (TopupOption.IsSubscription).
	public enum SubscribeType {
		Appstore = 1
	}
}
