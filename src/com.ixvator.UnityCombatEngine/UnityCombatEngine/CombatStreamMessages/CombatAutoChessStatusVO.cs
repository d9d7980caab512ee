/// <summary>
/// One role's hp, ap, maxHp and board position for auto-chess status.
/// </summary>
public class CombatAutoChessRoleStatusVO
{
	public int id;
	public int hp;
	public int ap;
	public int maxHp;
	public int x;
	public int y;

	public CombatAutoChessRoleStatusVO(){
	}
}
