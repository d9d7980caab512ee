/// <summary>
/// Move effect carrying the target x and y coordinates.
/// </summary>
public class CombatMoveEffectVO : CombatEffectListVO
{
		public int x;
		public int y;

		public CombatMoveEffectVO ()
		{
				
		}
}
