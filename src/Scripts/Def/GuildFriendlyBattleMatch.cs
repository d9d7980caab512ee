/// <summary>
/// GuildFriendBattleMatch
/// </summary>
public class GuildFriendlyBattleMatch
{
/// <summary>
/// GuildFriendlyBattleMatch的无参数构造函数。
/// </summary>
public GuildFriendlyBattleMatch()
{
}

///<summary>当前匹配时间</summary>
public long time { get; set; }
///<summary>类型</summary>
public int subtype { get; set; }
///<summary>赛事(阶段)ID</summary>
public string activityId { get; set; }
///<summary>地图id</summary>
public int mapId { get; set; }
///<summary>挑战者</summary>
public RaceActor actor { get; set; }
///<summary>匹配时间</summary>
public long requestTime { get; set; }
///<summary>被邀请者基本信息</summary>
public RaceActor opponentInfo { get; set; }
///<summary>当前游戏</summary>
public PvpGameBean game { get; set; }
///<summary>超时时间</summary>
public long finishTime { get; set; }
///<summary>状态</summary>
public int status { get; set; }
}
