/// <summary>
/// Server reply for a pvp game: code, message, result, client data, plus a delayed action (delay
/// and action) and a stored action tagged by sequence number.
/// </summary>
public class CombatPvpResponseVO
{
		public int code;
		public int gameId;
		public int actorId;
		public string message;
		public CombatPvpCombatResultVO combatResult;
		public DelayActionVO delayAction;
		public StoreActionVO storeAction;
		public string clientData;
		
		public CombatPvpResponseVO ()
		{
				
		}
}

public class DelayActionVO
{
		public int delay;
		public string action;

		public DelayActionVO ()
		{
				
		}
}

public class StoreActionVO
{
		public int sn;
		public string action;
		
		public StoreActionVO ()
		{
				
		}
}
