/// <summary>
/// 内购资格
/// </summary>
public class IapMembershipVO
{
/// <summary>
/// IapMembershipVO的无参数构造函数。
/// </summary>
public IapMembershipVO()
{
}

///<summary>编号</summary>
public int id { get; set; }
///<summary>描述</summary>
public string misc { get; set; }
}
