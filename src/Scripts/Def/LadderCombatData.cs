///<summary>天梯赛战斗数据</summary>
public class LadderCombatData
{
///<summary>site地图</summary>
public SiteMap siteMap { get { return site.siteMap; } }
/// <summary>
/// LadderCombatData的无参数构造函数。
/// </summary>
public LadderCombatData()
{
}

///<summary>战斗类型</summary>
public int combatType { get; set; }
///<summary>战斗比赛编号</summary>
public long combatId { get; set; }
///<summary>场次编号</summary>
public Site site { get; set; }
///<summary>攻击者编号(攻击战时用)</summary>
public int attackerId { get; set; }
///<summary>守卫者编号</summary>
public int defenderId { get; set; }
///<summary>战斗初始数据</summary>
public CombatInitDataVO combatInitData { get; set; }
}
