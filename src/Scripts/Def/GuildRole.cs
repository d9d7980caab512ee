/// <summary>
/// 公会角色
/// </summary>
public class GuildRole : IdName
{
/// <summary>
/// GuildRole的无参数构造函数。
/// </summary>
public GuildRole()
{
}

///<summary>层级</summary>
public int level { get; set; }
///<summary>修改公会设定</summary>
public int changeGuildSettings { get; set; }
///<summary>解散公会</summary>
public int dismissGuild { get; set; }
///<summary>限制提升该角色权限的申请公会的层级</summary>
public int promoteLevelLimit { get; set; }
///<summary>限制降低该角色权限的申请公会的层级</summary>
public int demoteLevelLimit { get; set; }
///<summary>邀请成员</summary>
public int addMember { get; set; }
///<summary>踢出成员</summary>
public int kickMember { get; set; }
///<summary>自动副本退出</summary>
public int quitMember { get; set; }
///<summary>公会邮件</summary>
public int guildMail { get; set; }
}
