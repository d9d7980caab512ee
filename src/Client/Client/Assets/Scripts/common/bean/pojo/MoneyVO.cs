/// <summary>
/// Amount tagged by currency id; currency resolves the Currency row on each read.
/// </summary>
public class MoneyVO : Model
{
    public int currencyId { get; set; }
    public long amount { get; set; }

    public Currency currency
    {
        get { return DataHelper.GetCurrency(currencyId); }
    }
}
