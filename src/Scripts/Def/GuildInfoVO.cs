/// <summary>
/// 公会基本信息
/// </summary>
public class GuildInfoVO
{
/// <summary>
/// GuildInfoVO的无参数构造函数。
/// </summary>
public GuildInfoVO()
{
}

/// <summary>
/// GuildInfoVO的构造函数。
/// </summary>
/// <param name="id">公会ID</param>
/// <param name="name">公会名称</param>
/// <param name="iconId">公会图标ID</param>
public GuildInfoVO(int id, string name, int iconId)
{
this.id = id;
this.name = name;
this.iconId = iconId;
}

///<summary>公会ID</summary>
public int id { get; set; }
///<summary>公会名称</summary>
public string name { get; set; }
///<summary>公会图标ID</summary>
public int iconId { get; set; }
///<summary>公会图标</summary>
public GuildIcon GuildIcon { get { return DataHelper.GetGuildIcon(Utils.CheckInt(iconId)); } }

/// <summary>
/// 通过公会构造GuildInfoVO对象
/// </summary>
/// <param name="guild">公会</param>
public static GuildInfoVO Initialize(Guild guild)
{
// guild and guild.preference must both be non-null. The icon id comes from the guild's preference,
// not from the guild itself.
return new GuildInfoVO(guild.id, guild.name, guild.preference.iconId);
}
}
