using System.Collections.Generic;

/// <summary>
/// 战斗开始前需要准备的数据
/// </summary>
public class CombatStartData
{
	/// <summary>
	/// 唯一id
	/// </summary>
	public long combatId {
		get; set;
	}

	/// <summary>
	/// 所在关卡
	/// </summary>
	/// <value>The site.</value>
	public Site site {
		get; set;
	}

	public CombatInitDataVO combatInitData {
		get; set;
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="CombatStartData"/> class.
	/// </summary>
	public CombatStartData ()
	{
	}

	public SiteMap siteMap {
		get {
			// Requires site to be set first; otherwise this throws a NullReferenceException.
			return site.siteMap;
		}
	}

	public bool showHint {
		get;
		set;
	}

	/// <summary>
	/// 掉落的雇佣兵
	/// </summary>
	public Dictionary<string, MonsterDropping> droppings;
}
