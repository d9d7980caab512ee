/*
 * Serializable combat state for one role; SetData copies only position, facing, invisibility and
 * buffs from another instance, leaving id, team, stats and hp/ap as they were.
 */
using System;
using System.Collections.Generic;

    [Serializable]
	public class CombatRoleData
	{
		public CombatRoleData()
        {
            // Starting with an empty map means buff lookups work before any SetData call.
            buffs = new Dictionary<string, bool>();
        }

		public int id { get; set; }
		public int teamType { get; set; }
		public int roleType { get; set; }
		public int prototypeId { get; set; }
		public int level { get; set; }
		public int rarity { get; set; }
		public bool summoned { get; set; }
		public bool hidden { get; set; }
		public int hp { get; set; }
		public int ap { get; set; }
		public int maxHp { get; set; }
		public int maxAp { get; set; }
		public int x { get; set; }
		public int y { get; set; }
		public int skillUltId { get; set; }
		public RoleDirection direction { get; set; }
		public bool invisible { get; set; }
		public Dictionary<string,bool> buffs;

		public void SetData(CombatRoleData roleData)
		{
			this.x = roleData.x;
			this.y = roleData.y;
			this.direction = roleData.direction;
			this.invisible = roleData.invisible;
            // This assigns the source's dictionary reference instead of copying entries, so later
            // buff changes made through either object show in both.
            this.buffs = roleData.buffs;
		}
	}
