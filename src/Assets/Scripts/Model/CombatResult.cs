/// <summary>
/// 战斗结果
/// </summary>
public class CombatResultTeam
{
	public CombatResultTeam ()
	{
	}

	/// <summary>
	/// Members listed as starting, kept apart from summonedMembers.
	/// </summary>
	public CombatResultRole[] startingMembers {
		get;
		set;
	}

	public CombatResultRole[] summonedMembers {
		get;
		set;
	}
}
