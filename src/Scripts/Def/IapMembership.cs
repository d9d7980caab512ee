/// <summary>
/// 订阅物品
/// </summary>
public class IapMembership : IapItem
{
/// <summary>
/// IapMembership的无参数构造函数。
/// </summary>
public IapMembership()
{
}

}
