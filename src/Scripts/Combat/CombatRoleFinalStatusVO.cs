/// <summary>
/// Final hit points and action points of one role after a combat.
/// </summary>
public class CombatRoleFinalStatusVO
{
		public int id;
		public int prototypeId;
		public int hp;
		public int ap;
		public int maxHp;

		public CombatRoleFinalStatusVO ()
		{
				
		}
}
