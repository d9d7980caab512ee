/*
 * Pairs a Currency with an amount and converts to and from the text "currencyId|amount". Parsing
 * resolves the id through DataHelper, and formatting writes 0 when currency is null.
 */
using System;

public class Money
{
    public Currency currency { get; set; }
    public long amount { get; set; }

    public Money() : this(null, 0L){}

    public Money(Currency currency, long amount)
    {
        this.currency = currency;
        this.amount = amount;
    }

    /// <summary>
    /// For example, "3|500" gives currency 3's row and an amount of 500.
    /// </summary>
    public Money(String price)
    {
        String[] priceStr = price.Split('|');
        this.currency = DataHelper.GetCurrency(Utils.CheckInt(priceStr[0]));
        this.amount = Utils.CheckInt(priceStr[1]);
    }

    public override string ToString()
    {
        int currencyId = currency == null ? 0 : currency.id;
        return string.Format("{0}|{1}", currencyId, amount);
    }
}
