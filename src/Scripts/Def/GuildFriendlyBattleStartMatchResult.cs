/// <summary>
/// 开始挑战公会友谊战.
/// 如果挑战失败:公共接口中返回的信息,公共界面会强制弹出提示
/// </summary>
public class GuildFriendlyBattleStartMatchResult : PvpResponseMessageVO
{
/// <summary>
/// GuildFriendlyBattleStartMatchResult的无参数构造函数。
/// </summary>
public GuildFriendlyBattleStartMatchResult()
{
}

///<summary>返回匹配结果</summary>
public GuildFriendlyBattleMatch match { get; set; }
///<summary>战斗</summary>
public PvpCombatGame combatGame { get; set; }
}
