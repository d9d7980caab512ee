/// <summary>
/// 公会好友战匹配结果
/// </summary>
public class GuildFriendlyBattleMatchResult
{
/// <summary>
/// GuildFriendlyBattleMatchResult的无参数构造函数。
/// </summary>
public GuildFriendlyBattleMatchResult()
{
}

///<summary>基本匹配信息</summary>
public PvpMatchResultVO pvpMatch { get; set; }
///<summary>公会好友战匹配基本信息</summary>
public GuildFriendlyBattleMatch friendlyMatch { get; set; }
///<summary>匹配成功的玩法所需的类型</summary>
public int siteId { get; set; }
///<summary>战斗数据</summary>
public PvpCombatGame combatGame { get; set; }
}
