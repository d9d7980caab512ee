/*
 * A configuration row for a weighted reward type and code at a guild boss reward level within a
 * season.
 */
using System;

public class BossRewardMatrix : CModel {
    public int guildBossRewardLevel { get; set; }
	
	public String rewardType { get; set; }

	public String rewardCode { get; set; }

	public int weight { get; set; }

	public int seasonId { get; set; }
}
