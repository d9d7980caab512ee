/// <summary>
/// 公会友谊战结果
/// </summary>
public class GuildFriendlyBattleResult
{
/// <summary>
/// GuildFriendlyBattleResult的无参数构造函数。
/// </summary>
public GuildFriendlyBattleResult()
{
}

///<summary>当前游戏Id</summary>
public string gameId { get; set; }
///<summary>比赛时间</summary>
public long time { get; set; }
///<summary>类型</summary>
public int subtype { get; set; }
///<summary>赛事(阶段)ID</summary>
public string activityId { get; set; }
///<summary>挑战者信息</summary>
public RaceActor attacker { get; set; }
///<summary>守卫者信息</summary>
public RaceActor defender { get; set; }
///<summary>挑战者</summary>
public CombatResultTeam attackerTeam { get; set; }
///<summary>守卫者</summary>
public CombatResultTeam defenderTeam { get; set; }
///<summary>战斗数据统计</summary>
public string combatStatistic { get; set; }
///<summary>战斗胜者</summary>
public long winnerId { get; set; }
/// <summary>
/// 好友战模式
/// </summary>
public FriendlyBattleMode mode { get; set; }
}
