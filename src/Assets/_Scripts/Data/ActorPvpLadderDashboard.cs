/*
 * Holds the player's ladder dashboard: seasons, score, ranking, chest codes, daily kill counter
 * and predefined chests. The constants name change and report-closed events.
 */
using System;
using System.Collections.Generic;


public class ActorPvpLadderDashboard : Model
{
	public const string LADDER_DASHBOARD_CHANGED = "ladder_dashboard_changed";
	public const string LADDER_COMBAT_REPORT_CLOSED = "ladder_combat_report_closed";

	public long actorId { get; set; }
	
	public PvpSeason currentSeason { get; set; }
	
    public PvpSeason actorSeason { get; set; }
    
	public double score { get; set; }
	
	public int ranking { get; set; }
	
	public int seasonCombatCount { get; set; }
	
	public long settleLeftTime { get; set; }
	
	public string seasonChestCode { get; set; }
	
	public string dailyChestCode { get; set; }
	
	public string groupChestCode { get; set; }
	
	public int siteId { get; set; }

	public int status { get; set; }

	public TimeValueBean dailyKillCount { get; set; }

	public PvpCombatGame combatGame { get; set; }

	public Dictionary<String,ActorPredefinedChestVO> dailyPredefinedChests { get; set; }

	public int tutorialStep { get; set; }

	public int GetSiteId() {
		// Only a tutorialStep of exactly -1 uses the stored siteId. Any other value, including 0,
		// reads siteId from that tutorial step's row.
		if (tutorialStep != -1)
		{
			return DataHelper.GetLadderToturial(tutorialStep).siteId;
		}else{
			return siteId;
		}
	}
}
