/*
 * Pvp team. formation is the semicolon-separated "prototypeId|x|y" string parsed by
 * CombatInitTeamVO.CreateCombatTeam.
 */
using System.Collections.Generic;

public class CombatInitPvpTeamVO
{
		public long actorId;
		public string displayName = string.Empty;
		public List<CombatInitPvpMercenaryVO> members;
		public string formation;
		public List<CombatInitPvpMercenaryVO> reserveMembers;
		
		public CombatInitPvpTeamVO ()
		{
				
		}
}
