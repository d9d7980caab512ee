/// <summary>
/// 公会查询条件
/// </summary>
public class GuildSearchOptionVO
{
/// <summary>
/// GuildSearchOptionVO的无参数构造函数。
/// </summary>
public GuildSearchOptionVO()
{
}

///<summary>区域</summary>
public string region { get; set; }
///<summary>区域</summary>
public string[] regions { get; set; }
///<summary>成员范围下限值</summary>
public int minMemberCount { get; set; }
///<summary>成员范围上限值</summary>
public int maxMemberCount { get; set; }
///<summary>仅可以直接加入的公会</summary>
public bool joinable { get; set; }
}
