/// <summary>
/// Currency ids, as the keys of Chest.money.
/// </summary>
public static class GoodsType
{
    public const int GOLD = 91;
}
