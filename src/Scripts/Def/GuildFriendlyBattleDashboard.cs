/*
 * Holds a guild's friendly-battle state. Init, called after the lists are filled, gives each
 * finished combat a FriendlyBattleMode and builds availableModes from availableDuels. Both go
 * through GetFriendlyBattleMode, whose subtype-3 case reads pvpEvents via GetPvpEvent, so
 * pvpEvents should be filled first.
 */
using System.Collections.Generic;///<summary>公会好友战看板</summary>
public class GuildFriendlyBattleDashboard : Model
{
///<summary>公会好友战看板变化</summary>
public const string GUILD_FRIENDLY_BATTLE_DASHBOARD_CHANGED = "GUILD_FRIENDLY_BATTLE_DASHBOARD_CHANGED";
/// <summary>
/// GuildFriendlyBattleDashboard的无参数构造函数。
/// </summary>
public GuildFriendlyBattleDashboard()
{
}

///<summary>活动事件 活动ID=>活动事件数据</summary>
public Dictionary<string, PvpEventVO> pvpEvents { get; set; }
///<summary>可以进行的友谊战列表</summary>
public List<PvpActivityBean> availableDuels { get; set; }
///<summary>等待中的比赛</summary>
public List<GuildFriendlyBattleMatch> matches { get; set; }
///<summary>匹配结果</summary>
public List<GuildFriendlyBattleResult> finishedCombats { get; set; }
///<summary>正在进行的比赛</summary>
public PvpGameBean game { get; set; }
///<summary>可匹配的好友战模式</summary>
public List<FriendlyBattleMode> availableModes { get; private set; }
///<summary>盘面初始化</summary>
public void Init()
{
// When availableDuels is empty, Init stops before setting the finished-combat modes, and
// availableModes keeps its earlier value.
if (Utils.IsEmpty(availableDuels))
{
return;
}
if (!Utils.IsEmpty(finishedCombats))
{
foreach (var finishedCombat in finishedCombats)
{
finishedCombat.mode = GetFriendlyBattleMode(finishedCombat.subtype, finishedCombat.activityId);
}
}
availableModes = new List<FriendlyBattleMode>();
foreach (var pvpActivity in availableDuels)
{
availableModes.Add(GetFriendlyBattleMode(pvpActivity.subtype, pvpActivity.activityId));
}
}
/// <summary>
/// 获取赛事详情
/// </summary>
/// <param name="activityId">活动ID</param>
/// <returns></returns>
public PvpEventVO GetPvpEvent(string activityId)
{
PvpEventVO pvpEvent = null;
var result = pvpEvents == null ? null : pvpEvents.TryGetValue(activityId, out pvpEvent) ? pvpEvent : null;
return result;
}
///<summary>根据subtype类型生成对应的好友战类型</summary>
public FriendlyBattleMode GetFriendlyBattleMode(int subtype, string activityId)
{
// Subtypes 1 and 2 build a mode from the subtype alone. Subtype 3 builds one from event data,
// which is null when activityId is absent from pvpEvents. Any other subtype returns null, and that
// null then goes into availableModes.
if (subtype == 2 || subtype == 1)
{
return new FriendlyBattleMode(subtype, activityId);
}
else if (subtype == 3)
{
return new FriendlyBattleMode(GetPvpEvent(activityId), activityId);
}
return null;
}
}
