/// <summary>
/// Top-up payment order. It records the user, game, server and player, the amount and currency, the
/// in-game money granted, the order and transaction times, the gateway and method, and status codes
/// for the transaction, the notification (with retry count) and order creation. CurrencyISO4217
/// turns the currency into a standard code.
/// </summary>
[JsonFx.Json.JsonOptIn]
[JsonFx.Json.JsonName("id", Ignore = true)]
[JsonFx.Json.JsonName("data", Ignore = true)]
public class TopupOrder
{
	public TopupOrder() {}
	public long id { get; set; }
	public int type { get; set; } // 1:INITIATED 2:COMPLETED 3:FAILED
	public long userId { get; set; }
	public int gameId { get; set; }
	public int serverId { get; set; }
	public long playerId { get; set; }
	public float amount { get; set; }
	public string currency { get; set; }
	public int gameMoney { get; set; }
	public int optionId { get; set; }
	public long orderTime { get; set; }
	public long transactionTime { get; set; }
	public long lastNotifyTime { get; set; }
	public int notifyStatus { get; set; } // 0:NOT_NOTIFY 1:NOTIFY_SUCCESS 2:NOTIFY_FAILED
	public int notifyRetryTimes { get; set; }
	public int orderStatus { get; set; } // 0:CREATE_SUCCESS 1:CREATE_FAILED
	public string paymentGateway { get; set; }
	public string paymentMethod { get; set; }
	public string transactionId { get; set; }
	public int transactionStatus { get; set; }
	public string data { get; set; }

	public string CurrencyISO4217
	{
		get {
			// The comparison ignores case, so "rmb" or "RMB" gives "CNY"; any other code is
			// returned with its own casing, and a null currency throws.
			return currency.ToUpper() == "RMB" ? "CNY" : currency;
		}
	}
}
