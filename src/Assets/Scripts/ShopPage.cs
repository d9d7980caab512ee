/// <summary>
/// The shop's pages, as GameUtil.OpenShop takes them: the index of the shop's tab (TabBtnBar.ChangeIndex).
/// </summary>
public enum ShopPage
{
    SHOP_PAGE_MONTH = 3,
    SHOP_PAGE_DIAMOND = 6,
    SHOP_PAGE_GOLD = 7
}
