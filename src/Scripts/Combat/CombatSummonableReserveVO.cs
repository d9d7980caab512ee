/*
 * Reserve members that can be summoned, each with a summonable flag, plus the tiles open for
 * summoning.
 */
using System.Collections.Generic;

public class CombatSummonableReserveVO
{
		public CombatSummonableReserveVO ()
		{
				
		}

		public List<CombatSummonableReserveMemberVO> reserveMembers { get; set; }
		public List<ICoord> availableTiles { get; set; }
}

public class CombatSummonableReserveMemberVO
{
		public int id;
		public bool summonable;

		public CombatSummonableReserveMemberVO ()
		{
				
		}
}
