using System;
/// <summary>
/// 内购物品
/// </summary>
public class IapItemBase : CModel
{
/// <summary>
/// IapItemBase的无参数构造函数。
/// </summary>
public IapItemBase()
{
}

///<summary>Id</summary>
public int id { get; set; }
///<summary>编号</summary>
public int sn { get; set; }
///<summary>名称</summary>
public string name { get; set; }
/// <summary>
/// 获取总金额
/// </summary>
/// <returns>总金额</returns>
public virtual Int64 GetTotalAmount()
{
// The base total is always 1. Subclasses such as IapMoney override it with real amounts.
return 1;
}
}
