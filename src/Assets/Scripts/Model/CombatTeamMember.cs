/// <summary>
/// 战斗小队雇佣兵
/// </summary>
public class CombatTeamMember : CModel
{
	public CombatTeamMember ()
	{
		
	}

	public int teamId {
		get; set;
	}

	public int instanceId {
		get; set;
	}

	public int monsterId {
		get; set;
	}

	public int x {
		get; set;
	}

	public int y {
		get; set;
	}

	/// <summary>
	/// Looks up the monster by monsterId through DataHelper on every read; nothing is cached.
	/// </summary>
	public Monster monster {
		get {
			return DataHelper.GetMonster (monsterId);
		}
	}
}
