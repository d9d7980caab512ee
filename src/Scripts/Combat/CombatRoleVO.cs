/// <summary>
/// Description of one combat role: team, prototype, level, stats, rarity, ultimate skill id, and
/// whether it is summoned or hidden.
/// </summary>
public class CombatRoleVO
{
		public int id;
		public int teamType;
		public int roleType;
		public int prototypeId;
		public int level;
		public int hp;
		public int maxHp;
		public int maxAp;
		public int ap;
		public int rarity;
		public bool summoned;
		public bool hidden;
		public int skillUltId;
		
		public CombatRoleVO ()
		{
				
		}
}
