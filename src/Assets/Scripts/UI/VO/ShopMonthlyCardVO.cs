/// <summary>
/// Purchase data for an in-app monthly card. It holds the card plus the store option's currency,
/// product id, option id and payment method, and a price text for display.
/// </summary>
public class ShopMonthlyCardVO {

    public ShopMonthlyCardVO() {
    }

    public IapMonthlyCard iapMonthlyCard;
    public string costType;
    public string displayText;

    public string productId;
    public int optionId;
    public string paymentMethod;
    public TopupOption topupOption;
    public int iapId;

    public static ShopMonthlyCardVO Initialize(IapMonthlyCard iapMonthlyCard, TopupOption topupOption) {
        ShopMonthlyCardVO monthlyCardVO = new ShopMonthlyCardVO();
        monthlyCardVO.iapMonthlyCard = iapMonthlyCard;
        monthlyCardVO.topupOption = topupOption;
        monthlyCardVO.costType = topupOption.currency;
        monthlyCardVO.displayText = topupOption.displayText;
        monthlyCardVO.productId = topupOption.productId;
        monthlyCardVO.optionId = topupOption.id;
        monthlyCardVO.paymentMethod = topupOption.paymentMethod;
        return monthlyCardVO;
    }

    /// <summary>
    /// Differs from the first overload only in displayText, which comes from the price argument
    /// instead of topupOption.displayText.
    /// </summary>
    public static ShopMonthlyCardVO Initialize(IapMonthlyCard iapMonthlyCard, TopupOption topupOption, string price) {
        ShopMonthlyCardVO vo = new ShopMonthlyCardVO();
        vo.iapMonthlyCard = iapMonthlyCard;
        vo.topupOption = topupOption;
        vo.costType = topupOption.currency;
        vo.displayText = price;
        vo.productId = topupOption.productId;
        vo.optionId = topupOption.id;
        vo.paymentMethod = topupOption.paymentMethod;
        return vo;
    }
}
