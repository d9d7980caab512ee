/// <summary>
/// Single user action string sent for one actor in a pvp game.
/// </summary>
public class CombatPvpUserActionVO
{
		public int gameId;
		public int actorId;
		public string action;
		
		public CombatPvpUserActionVO ()
		{
				
		}
}
