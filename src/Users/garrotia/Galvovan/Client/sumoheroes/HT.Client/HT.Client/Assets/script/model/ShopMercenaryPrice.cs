/// <summary>
/// Adds rarity and index to the price parsing inherited from ShopItem.
/// </summary>
public class ShopMercenaryPrice : ShopItem
{
    /// <summary>
    /// 稀有度
    /// </summary>
    public int rarity { get; set; }

    /**
	 * 傭兵序列
	 */
    public int index { get; set; }
}
