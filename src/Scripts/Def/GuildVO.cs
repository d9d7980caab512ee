/// <summary>
/// 公会
/// </summary>
public class GuildVO : CModel
{
/// <summary>
/// GuildVO的无参数构造函数。
/// </summary>
public GuildVO()
{
}

///<summary>公会编号</summary>
public string id { get; set; }
///<summary>公会名</summary>
public string name { get; set; }
///<summary>公会图标</summary>
public string icon { get; set; }
}
