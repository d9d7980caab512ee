/*
 * Setup data for a pvp game: match result, both teams, a pre-drawn list of random numbers and the
 * map id.
 */
using System.Collections.Generic;

public class CombatInitPvpDataVO
{
		public long gameId;
		public long actorId;
		public PvpMatchResultVO match;
		public CombatInitPvpTeamVO attacker;
		public CombatInitPvpTeamVO defender;
		public List<float> randomNumbers;
		public int mapId;

		public CombatInitPvpDataVO ()
		{
				
		}
}
