/*
 * Holds a data string with its md5 and reads single fields out of data, which is treated as
 * "key=value" pairs joined by "&". The three getters share the same scan: split on "&", split each
 * pair on "=", and return the value of the first pair whose key matches, or null when none does.
 * The constants are request keys.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;
/// <summary>
/// 验证MD5
/// </summary>
public class MD5DataBean : Model
{
///<summary>处理重新链接的请求Key</summary>
public const string LADDER_COMBAT_CONTINUE = "ladder_combat_continue";
///<summary>处理重新链接的活动赛请求Key</summary>
public const string LADDER_PVP_EVENT_COMBAT_CONTINUE = "ladder_pvp_event_combat_continue";
///<summary>处理战斗结果反推的请求Key</summary>
public const string LADDER_COMBAT_DEDUCE = "ladder_combat_deduce";
///<summary>处理重新链接的好友战请求Key</summary>
public const string FRIENDLY_BATTLE_COMBAT_CONTINUE = "friendly_battle_combat_continue";

/// <summary>
/// MD5DataBean的无参数构造函数。
/// </summary>
public MD5DataBean()
{
// Both start as empty strings, so the getters can split data even when nothing was assigned.
this.data = string.Empty;
this.md5 = string.Empty;
}

///<summary>data</summary>
public string data { get; set; }
///<summary>md5</summary>
public string md5 { get; set; }
/// <summary>
/// 获取战斗的GameId
/// </summary>
/// <returns>GameId</returns>
public string GetCombatGameId()
{
string gameid = null;
string[] paramList = Regex.Split(data, "&");
foreach (var param in paramList)
{
string[] properties = Regex.Split(param, "=");
// For "gameId=42&seasonId=7", this matches the first pair and returns "42".
if (properties[0] == "gameId")
{
gameid = properties[1];
Debug.Log("gameId ====>" + Int64.Parse(properties[1]));
break;
}
}
return gameid;
}
/// <summary>
/// 获取赛季Id
/// </summary>
/// <returns>赛季Id</returns>
public string GetSeasonId()
{
string seasonid = null;
string[] paramList = Regex.Split(data, "&");
foreach (var param in paramList)
{
string[] properties = Regex.Split(param, "=");
if (properties[0] == "seasonId")
{
seasonid = properties[1];
Debug.Log("seasonId ====>" + Int64.Parse(properties[1]));
break;
}
}
return seasonid;
}
/// <summary>
/// 获取活动Id
/// </summary>
/// <returns>活动Id</returns>
public string GetEventId()
{
string eventid = null;
string[] paramList = Regex.Split(data, "&");
foreach (var param in paramList)
{
string[] properties = Regex.Split(param, "=");
if (properties[0] == "eventId")
{
eventid = properties[1];
Debug.Log("eventId ====>" + Int64.Parse(properties[1]));
break;
}
}
return eventid;
}
}
