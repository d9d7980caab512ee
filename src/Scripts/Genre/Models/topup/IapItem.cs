/*
 * Purchasable top-up option. Its IAP item and type are fetched together from DataHelper by
 * gameOptionId the first time either getter is called, then reused. It also gives the currency as
 * a standard code and reports subscriptions.
 */
using System.Collections.Generic;

public class TopupOption
{
	private IapItemBase _iapItem;
	private IapType _iapType;

	public TopupOption() {}
	public int id { get; set; }
	public int gameId { get; set; }
	public string gameCode { get; set; }
	public string paymentGateway { get; set; }
	public string paymentMethod { get; set; }
	public string currency { get; set; }
	public float amount { get; set; }
	public int money { get; set; }
	public int moneyToken { get; set; }
	public Dictionary<string, string> gateway { get; set; }
	public string productId { get; set; }
	public int gameOptionId { get; set; }
	public string displayText { get; set; }
	public int type { get; set; }

	private void InitIapItemAndType()
	{
		// The type and item are set together, so checking the item alone is enough to skip the
		// lookup; if the lookup returns a null item, it runs again on the next call.
		if (_iapItem != null) {
			return;
		}

		// 由iap.db中配置的iapId获取IapItem和类型（普通、会员类型或者vigor类型）
		Tuple<IapType, IapItemBase> tuple = DataHelper.GetIapItem(gameOptionId);
		_iapType = tuple.First;
		_iapItem = tuple.Second;
	}

	public IapItemBase GetIapItem()
	{
		InitIapItemAndType();
		return _iapItem;
	}

	public IapType GetIapType()
	{
		InitIapItemAndType();
		return _iapType;
	}

	public string CurrencyISO4217
	{
		get {
			// Example: "Rmb" becomes "CNY", while "usd" stays "usd"; a null currency throws.
			return currency.ToUpper() == "RMB" ? "CNY" : currency;
		}
	}

	public bool IsSubscription()
	{
		// A type of 1 marks a subscription; every other value does not.
		return type == 1;
	}
}
