/*
 * Combat outcome: whether it is over, its status, rounds used, and each team's final role states.
 */
using System.Collections.Generic;

public class CombatStatusVO
{
		public bool over;
		public int status;
		public int roundUsed;
		public List<CombatRoleFinalStatusVO> attackTeam;
		public List<CombatRoleFinalStatusVO> defenseTeam;
		
		public CombatStatusVO ()
		{
				
		}
}
