/// <summary>
/// Price conversions for the analytics events.
/// </summary>
public static class CurrencyExtensions
{
    /// <summary>
    /// Yuan per US dollar: a fixed rate (nothing in the game's data gives one).
    /// </summary>
    public const float CNY_PER_USD = 7f;

    /// <summary>
    /// A price in yuan as US dollars, to the cent.
    /// </summary>
    public static float CNY2USD(this float cny)
    {
        return (float)System.Math.Round(cny / CNY_PER_USD, 2);
    }
}
