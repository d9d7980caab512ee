/// <summary>
/// Trap on the field: owner team, code, facing direction and enemy visibility.
/// </summary>
public class CombatTrapVO
{
		public int id;
		public int teamType;
		public string code;
		public bool visibleToEnemy;
		public RoleDirection direction;

		public CombatTrapVO ()
		{
				
		}
}
