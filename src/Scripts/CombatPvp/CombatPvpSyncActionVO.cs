/*
 * Batch of action strings synced for one actor in a pvp game.
 */
using System.Collections.Generic;

public class CombatPvpSyncActionVO
{
		public int gameId;
		public int actorId;
		public List<string> actions;

		public CombatPvpSyncActionVO ()
		{

		}
}
