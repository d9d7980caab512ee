/*
 * Segment PvP dashboard: own state, opponents, upgrade and downgrade limits, and fightable count.
 */
using System.Collections.Generic;

public class SegPVPDashBoardVO
{
    public ActorState actorState { get; set; }
    public List<ActorState> opponents { get; set; }
    public int upgradeLimit { get; set; }
    public int downgradeLimit { get; set; }
    public int fightableNum { get; set; }
}
