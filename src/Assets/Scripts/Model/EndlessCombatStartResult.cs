/*
 * Endless-war combat start result, holding only the list of random values.
 */
using System.Collections.Generic;

/// <summary>
/// 无限战争战斗开始结果
/// </summary>
public class EndlessCombatStartResult
{
	public EndlessCombatStartResult ()
	{
	}

	public List<float> randomValues {
		get; set;
	}
}
