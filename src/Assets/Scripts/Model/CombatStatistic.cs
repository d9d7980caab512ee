/*
 * Per-key kill counts for a combat, each wrapped in a nested Kills object.
 */
using System.Collections.Generic;

/// <summary>
/// 战斗统计
/// </summary>
public class CombatStatistic
{
	public CombatStatistic ()
	{
	}

	public Dictionary<string, Kills> data {
		get;
		set;
	}

	public class Kills
	{
		public Kills ()
		{
		}

		public int kills {
			get;
			set;
		}
	}
}
