/// <summary>
/// 战斗结果角色
/// </summary>
public class CombatResultRole
{
	public CombatResultRole ()
	{
	}

	/// <summary>
	/// Prototype id and level identify each role in the result.
	/// </summary>
	public int prototypeId {
		get;
		set;
	}

	public int level {
		get;
		set;
	}
}
