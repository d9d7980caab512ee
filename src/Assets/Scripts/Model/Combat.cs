using System.Collections.Generic;

public class Combat
{
	public Combat ()
	{
	}

	/// <summary>
	/// 唯一id
	/// </summary>
	public long id {
		get; set; 
	}

	/// <summary>
	/// 战斗种类
	/// </summary>
	public int type {
		get; set;
	}

	/// <summary>
	/// 进攻方演员
	/// </summary>
	public long attackerId {
		get; set;
	}

	/// <summary>
	/// 防守方演员
	/// </summary>
	public long defenderId {
		get; set;
	}

	/// <summary>
	/// 战斗经过
	/// </summary>
	public string report {
		get; set;
	}

	/// <summary>
	/// 战斗时间
	/// </summary>
	public long combatTime {
		get; set;
	}

	/// <summary>
	/// 掉落的怪物
	/// </summary>
	public Dictionary<int, MonsterDropping> droppings {
		// Keyed by int here, while CombatStartData and CombatStartResult key droppings by string.
		get; set;
	}

	/// <summary>
	/// 战斗结果奖励
	/// </summary>
	public List<Acquisition> rewards {
		get;set;
	}

	public CombatReportVO ReportVo {
		get {
			// Decodes report on every read, so keep the result when it is used more than once.
			return JSON.Decode<CombatReportVO>(report);
		}
	}
}
