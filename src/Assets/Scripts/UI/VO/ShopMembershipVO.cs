/// <summary>
/// Pairs an in-app membership with its store option. It keeps the option's type as subscribeType
/// and holds a price text to show.
/// </summary>
public class ShopMembershipVO {

    public ShopMembershipVO() {
    }
    public IapMembership iapMembership;
    public TopupOption topupOption;
    public int subscribeType;
    public string displayText;
    public int iapId;


    /// <summary>
    /// price defaults to null, which leaves displayText null. A call with only two arguments binds
    /// to the overload below, because C# prefers a candidate that needs no default argument.
    /// </summary>
    public static ShopMembershipVO Initialize(IapMembership iapMembership, TopupOption topupOption, string price = null) {
        ShopMembershipVO vo = new ShopMembershipVO();
        vo.topupOption = topupOption;
        vo.iapMembership = iapMembership;
        vo.displayText = price;
        vo.subscribeType = topupOption.type;
        return vo;
    }

    public static ShopMembershipVO Initialize(IapMembership iapMembership, TopupOption topupOption) {
        ShopMembershipVO vo = new ShopMembershipVO();
        vo.topupOption = topupOption;
        vo.iapMembership = iapMembership;
        vo.displayText = topupOption.displayText;
        vo.subscribeType = topupOption.type;
        return vo;
    }
}
