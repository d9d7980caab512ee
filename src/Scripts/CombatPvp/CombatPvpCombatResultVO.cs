/// <summary>
/// Pvp combat result giving the winner id and the reason the combat ended.
/// </summary>
public class CombatPvpCombatResultVO
{
		public CombatPvpCombatResultVO ()
		{
				
		}

		public int winnerId { get; set; }
		public CombatOverReason reason { get; set; }
}
