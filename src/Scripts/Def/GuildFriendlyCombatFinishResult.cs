/// <summary>
/// 公会友谊战比赛结果
/// </summary>
public class GuildFriendlyCombatFinishResult : PvpResponseMessageVO
{
/// <summary>
/// GuildFriendlyCombatFinishResult的无参数构造函数。
/// </summary>
public GuildFriendlyCombatFinishResult()
{
}

///<summary>战斗胜者</summary>
public long winnerId { get; set; }
///<summary>公会天梯赛游戏</summary>
public PvpGameBean game { get; set; }
///<summary>公会天梯赛匹配对战结果</summary>
public GuildFriendlyBattleMatch match { get; set; }
///<summary>公会天梯赛战斗结果</summary>
public PvpCombatGame combatGame { get; set; }
///<summary>挑战者</summary>
public RaceActor rivaler { get; set; }
///<summary>被挑战者</summary>
public RaceActor challenger { get; set; }
///<summary>战斗初始数据</summary>
public CombatInitDataVO combatInitDataVo { get; set; }
}
