/// <summary>
/// 市场组合内购
/// </summary>
public class IapPromotion : IapItemBase
{
/// <summary>
/// IapPromotion的无参数构造函数。
/// </summary>
public IapPromotion()
{
}

}
