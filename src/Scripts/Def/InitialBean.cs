/*
 * Carries the server's initial login payload: actor, session, time values, per-feature dashboards
 * and a key-to-URL map. GetUrl and the URL properties read that map and return an empty string for
 * absent keys. SelectUrls rewrites the entries for a fixed list of keys. Each entry starts as a
 * saved PlayerPrefs value or a language-based pick from its comma-separated list, and is later
 * replaced by whatever CheckUrlsAccessSpeed reports, which is also saved. The URL properties
 * return whatever SelectUrls last wrote.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

///<summary>服务器初始数据</summary>
public class InitialBean
{
/// <summary>
/// InitialBean的无参数构造函数。
/// </summary>
public InitialBean()
{
}

///<summary>玩家</summary>
public Actor actor { get; set; }
///<summary>会话令牌</summary>
public string sessionId { get; set; }
///<summary>排队人数</summary>
public int waitting { get; set; }
///<summary>时区</summary>
public Int64 timeZone { get; set; }
///<summary>服务器当前时间</summary>
public Int64 systemTime { get; set; }
///<summary>下次全服刷新时间</summary>
public Int64 nextServerRefreshTime { get; set; }
///<summary>身份认证状态</summary>
public int authStatus { get; set; }
///<summary>地理位置的国家</summary>
public string geoCountry { get; set; }
///<summary>设备Token</summary>
public string deviceToken { get; set; }
/// <summary>
/// 是否是中国
/// </summary>
public bool IsCN()
{
return geoCountry == "CN" || GameConfig.Channel.loveAndPeace;
}
///<summary>跨服</summary>
public ActorPvpLadderDashboard pvpDashboard { get; set; }
///<summary>跨服亡灵竞技场测试</summary>
public ActorPvpLadderDashboard pvpTestDashboard { get; set; }
///<summary>跨服活动赛</summary>
public ActorPvpEventDashboard pvpEventDashboard { get; set; }
///<summary>商店</summary>
public ActorShopDashboard shopDashboard { get; set; }
///<summary>试炼台</summary>
public ActorTrialDashboard trialDashboard { get; set; }
///<summary>残界</summary>
public ActorEndlessDashboard endlessDashboard { get; set; }
///<summary>委托任务</summary>
public ActorEntrustTaskDashboard entrustTaskDashboard { get; set; }
///<summary>公会</summary>
public ActorGuildDashboard guildDashboard { get; set; }
///<summary>公共活动</summary>
public List<ActorEvent> events { get; set; }
///<summary>佣兵巡游视角</summary>
public List<MercenaryVideo> mercenaryVideos { get; set; }
///<summary>佣兵</summary>
public IntJsonMap<MercenaryVO> mercenaries { get; set; }
///<summary>Url</summary>
public Dictionary<string, string> urls { get; set; }
///<summary>脸谱更新</summary>
public IntJsonMap<FaceVO> faces { get; set; }
///<summary>商店购买内容</summary>
public AutoChestState autoChestState { get; set; }
///<summary>内购资格</summary>
public IntJsonMap<IapMembershipVO> iapMemberships { get; set; }
/// <summary>
/// 获取Url
/// </summary>
/// <param name="key">键值</param>
/// <returns>Url</returns>
public string GetUrl(string key)
{
var url = string.Empty;
// urls must already be set. A missing key gives an empty string, not null.
return urls.TryGetValue(key, out url) ? url : string.Empty;
}

///<summary>pvpMaster Url</summary>
public string pvpMasterUrl { get { return GetUrl("pvpMaster"); } }
///<summary>message Url</summary>
public string messageUrl { get { return GetUrl("message"); } }
///<summary>pvpMatch Url</summary>
public string pvpMatchUrl { get { return GetUrl("pvpMatch"); } }
///<summary>pvp Url</summary>
public string pvpServerUrl { get { return GetUrl("pvp"); } }
///<summary>messageSocketUrl Url</summary>
public string messageSocketUrl { get { return GetUrl("messageSocket"); } }
/// <summary>
/// 通过编号获取佣兵对象
/// </summary>
/// <param name="id">编号</param>
/// <returns>佣兵</returns>
public MercenaryVO GetMercenaryVo(int id)
{
MercenaryVO mercenaryVo = null;
if (mercenaries != null)
{
// Returns null when mercenaries is null or has no entry for the id.
mercenaries.TryGetValue(id, out mercenaryVo);
}
return mercenaryVo;
}
/// <summary>
/// 选取服务器Url
/// </summary>
/// <param name="callback">回调</param>
public void SelectUrls(Action callback = null)
{
// With no urls, this returns without ever invoking the callback.
if (Utils.IsEmpty(urls))
return;
var keynames = new string[] { "pvp", "pvpSocket", "pvpMatch", "message", "pvpGLBoard", "pvpMasterMatch", "pvpMaster", "chessMaster", "chessMatch", "chessBattle" };
foreach (var key in keynames)
{
var urlstr = GetUrl(key);
// The raw entry is split on commas and each part trimmed, so "a, b" becomes ["a","b"].
var urllist = FieldTransform.StringArrayTransform(urlstr, ',');
urllist = urllist.Select(url => url.Trim()).ToArray();
var defurl1 = PlayerPrefs.GetString(key, string.Empty);
// A previously saved choice for this key wins over the language-based selection. After this line,
// urls holds a single URL for the key instead of the comma-separated list.
urls[key] = !string.IsNullOrEmpty(defurl1) ? defurl1 : GameUtil.SelectServerUrlByLanguage(urllist);
// The callback may run later, overwriting urls[key] with the chosen URL and persisting it. The
// value written just above can therefore change after SelectUrls returns.
NetworkUtils.CheckUrlsAccessSpeed(urllist.ToList(), url =>
{
urls[key] = url;
PlayerPrefs.SetString(key, url);
PlayerPrefs.Save();
});
}
foreach (var item in urls)
{
Log.Debug("URL:", item.Key, item.Value);
}
if (callback != null)
{
// The callback is queued onto the main thread via Loom rather than invoked inline.
Loom.QueueOnMainThread(callback);
}
}
}
