/// <summary>
/// The kind of a shop item (ShopSupportVO.type).
/// </summary>
public enum ShopType
{
    support
}
