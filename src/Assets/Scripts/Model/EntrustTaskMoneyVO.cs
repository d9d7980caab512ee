/// <summary>
/// 委托任务金钱vo 
/// </summary>
public class EntrustTaskMoneyVO
{
	public EntrustTaskMoneyVO ()
	{
	}

	public string code {
		get; set;
	}

	public int sn {
		get; set;
	}

	public int currencyId {
		get; set;
	}

	public int amount {
		get; set;
	}

	/// <summary>
	/// Looks up the Currency for currencyId through DataHelper on each read; nothing is cached.
	/// </summary>
	public Currency currency {
		get {
			return DataHelper.GetCurrency (currencyId);
		}
	}
}
