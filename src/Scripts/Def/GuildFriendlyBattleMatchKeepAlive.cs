/// <summary>
/// 保活接口 针对掉线重连 需要返回当前玩家是否在当前频道中
/// </summary>
public class GuildFriendlyBattleMatchKeepAlive : PvpResponseMessageVO
{
/// <summary>
/// GuildFriendlyBattleMatchKeepAlive的无参数构造函数。
/// </summary>
public GuildFriendlyBattleMatchKeepAlive()
{
}

///<summary>游戏</summary>
public PvpGameBean game { get; set; }
///<summary>战斗</summary>
public PvpCombatGame combatGame { get; set; }
}
