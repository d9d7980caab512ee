/*
 * Snapshot of a role's hit points, action points, position, visibility and active buffs, keyed by
 * buff name.
 */
using System.Collections.Generic;

public class CombatRoleStatusVO
{
		public int id;
		public int hp;
		public int ap;
		public int maxHp;
		public int maxAp;
		public int x;
		public int y;
		public bool invisible;
		public Dictionary<string, bool> buffs;

		public CombatRoleStatusVO ()
		{
				
		}
}
