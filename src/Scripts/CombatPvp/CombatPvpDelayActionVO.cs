/// <summary>
/// Pvp action request carrying game and actor ids with an action string.
/// </summary>
public class CombatPvpDelayActionVO
{
		public int gameId;
		public int actorId;
		public string action;

		public CombatPvpDelayActionVO ()
		{
				
		}
}
