/*
 * Auto-chess status message listing each role's hp, ap, maxHp and position.
 */
using System.Collections.Generic;

public class CombatActionAutoChessStatusVO : CombatActionVO
{
	public List<CombatAutoChessRoleStatusVO> roles;
	public CombatActionAutoChessStatusVO()
	{
	}
}
