/// <summary>
/// 公会勋章
/// </summary>
public class GuildIcon : CModel
{
/// <summary>
/// GuildIcon的无参数构造函数。
/// </summary>
public GuildIcon()
{
}

///<summary>编号</summary>
public int id { get; set; }
///<summary>资源编号</summary>
public string resourceCode { get; set; }
///<summary>名称</summary>
public string icon
{
get
{
// Falls back to an empty string when no resource matches resourceCode.
return DataHelper.GetResource(resourceCode) != null ? DataHelper.GetResource(resourceCode).icon : string.Empty;
}
}
}
