/// <summary>
/// Currency ids of the config data (Currency.id, Money.currency.id).
/// </summary>
public enum CurrencyType
{
    GOLD = 91,
    DIAMOND = 92,
    CURRENCY_DIAMOND = 92
}
