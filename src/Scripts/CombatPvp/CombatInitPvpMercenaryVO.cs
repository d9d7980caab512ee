/// <summary>
/// Pvp team entry naming a mercenary prototype and its level.
/// </summary>
public class CombatInitPvpMercenaryVO
{
		public int prototypeId;
		public int level;

		public CombatInitPvpMercenaryVO ()
		{
				
		}
}
