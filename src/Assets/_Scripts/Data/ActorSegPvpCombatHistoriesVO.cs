/*
 * Holds combat histories: the player's state, game summaries and a chest.
 */
using System.Collections.Generic;


public class ActorSegPvpCombatHistoriesVO
{
    public ActorSegPvpStateVO actorState;

    public List<SegPvpGameSummaryVO> combatRecords;

    public ActorChest chest;
}
