/// <summary>
/// Shop chest offer; chest looks up its Chest by chestCode on every read.
/// </summary>
public class ShopChest : ShopItem
{
    /// <summary>
    /// 1 - 4
    /// </summary>
    public int slot { get; set; }

    public int grade { get; set; }

    public string chestCode { get; set; }

    public Chest chest
    {
        get { return DataHelper.GetChest(chestCode); }
    }
}
