/*
 * Holds the dashboard: the player's state, opponents, upgrade and downgrade limits, and chest. The
 * constants name the dashboard-changed and report-closed events.
 */
using System.Collections.Generic;


public class ActorSegPvpDashboard : Model
{
    public const string SEG_DASHBOARD_CHANGED = "seg_dashboard_changed";
    public const string MINE_COMBAT_REPORT_CLOSED = "mine_combat_report_closed";

    public ActorSegPvpStateVO actorState { get; set; }
    
    public List<ActorSegPvpStateVO> opponents { get; set; }

    public int upgradeLimit { get; set; }

    public int downgradeLimit { get; set; }

    public ActorChest chest { get; set; }
}
