/// <summary>
/// 内购货币 
/// </summary>
public class IapItem : IapItemBase
{
/// <summary>
/// IapItem的无参数构造函数。
/// </summary>
public IapItem()
{
}

///<summary>资源编号</summary>
public string resourceCode { get; set; }
///<summary>资源编号</summary>
public string description { get; set; }
///<summary>开启条件</summary>
public string openCondition { get; set; }
///<summary>开启条件检查</summary>
public string openCheck { get; set; }
///<summary>图标</summary>
public Resource resource { get { return DataHelper.GetResource(resourceCode); } }
///<summary>vip价值</summary>
public int vipValue { get; set; }
///<summary>持续日数</summary>
public int duration { get; set; }
///<summary>资格</summary>
public int membershipId { get; set; }
///<summary>多语言备注</summary>
public string nameDescription { get; set; }

/// <summary>
/// 物品是否激活，通过openCheck来检查
/// </summary>
public bool CheckActive()
{
// A null or empty openCheck counts as active. Otherwise the checker decides, with no data passed.
return string.IsNullOrEmpty(openCheck) || CheckerFactory.Check(openCheck, null);
}
}
