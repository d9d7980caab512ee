/// <summary>
/// Resource loading message carrying one role's CombatRoleVO.
/// </summary>
public class CombatActionLoadResourceVO : CombatActionVO
{
	public CombatRoleVO role;

	public CombatActionLoadResourceVO()
	{
	}
}
