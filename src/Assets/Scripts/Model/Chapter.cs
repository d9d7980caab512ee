using System.Collections.Generic;
using UnityEngine;
using System.Linq;

/// <summary>
/// 章节
/// </summary>
public class Chapter : IdName
{
	//章节特殊类型（0：普通章节）
	public int type {
		get; set;
	}
	//排序 
	public int sn {
		get; set;
	}
	//解锁需要等级
	public int requiredLevel {
		get; set;
	}
	//背景资源代码
	public string resourceCode {
		get; set;
	}
	//地图贴图类型
	public int hintType {
		get; set;
	}
	/// <summary>
	/// Fetched through DataHelper on every read. The lowest and highest keys of this map pick the
	/// first and last site.
	/// </summary>
	public Dictionary<int, Site> sites {
		get {
			return DataHelper.GetChapterSites (id);
		}
	}

	public Resource resource {
		get {
			return DataHelper.GetResource (resourceCode);
		}
	}

	/// <summary>
	/// 获取上一个章节
	/// </summary>
	/// <returns>The previous.</returns>
	public Chapter GetPrevious ()
	{
		Chapter chapter;
		// Neighbours are the chapters of the same type whose sn is one less or one more. A gap in
		// the numbering gives null.
		return DataHelper.GetChapters (type).TryGetValue (sn - 1, out chapter) ? chapter : null;
	}

	/// <summary>
	/// 获取下一个章节
	/// </summary>
	/// <returns>The next.</returns>
	public Chapter GetNext ()
	{
		Chapter chapter;
		return DataHelper.GetChapters (type).TryGetValue (sn + 1, out chapter) ? chapter : null;
	}

	private Site _firstSite;

	/// <summary>
	/// 获取第一个关卡
	/// </summary>
	/// <returns>The first site.</returns>
	public Site GetFirstSite ()
	{
		// Cached for the life of this instance, so later changes to the site table are not seen.
		if (_firstSite != null) {
			return _firstSite;
		}

		// Needs at least one site, because Min throws on an empty key set. A missing entry leaves
		// the cache null, so the lookup runs again on the next call.
		var keys = sites.Keys;
		var minSN = keys.Min ();
		Log.Debug ("minSN:", minSN);
		return sites.TryGetValue (minSN, out _firstSite) ? _firstSite : null;
	}

	private Site _lastSite;

	/// <summary>
	/// 获取最后一个关卡
	/// </summary>
	/// <returns>The last site.</returns>
	public Site GetLastSite ()
	{
		if (_lastSite != null) {
			return _lastSite;
		}

		// Same rules as GetFirstSite, but using the highest key.
		var keys = sites.Keys;
		var maxSN = keys.Max ();
		Log.Debug ("maxSN:", maxSN);
		return sites.TryGetValue (maxSN, out _lastSite) ? _lastSite : null;
	}

	/// <summary>
	/// 获取宝箱
	/// </summary>
	/// <returns>The campaign chests.</returns>
	public List<CampaignChest> GetCampaignChests ()
	{
		return DataHelper.GetCampaignChests (id);
	}
}
