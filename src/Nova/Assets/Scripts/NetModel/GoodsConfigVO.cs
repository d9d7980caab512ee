
/// <summary>
/// Goods price config; currency reads price.id, cast to int, with no null check on price.
/// </summary>
public class GoodsConfigVO : Model
{
	public GoodsConfigVO()
	{
	}

	public int sn { get; set; }

	public IdValue<long, long> price { get; set; }

	public string rewardString { get; set; }

	public Currency currency {
		get {
			return DataHelper.GetCurrency((int)price.id);
		}
	}
}
