/*
 * A configuration row for a guild boss reward level with its level-up requirement, name and
 * resource.
 */
using System;

public class BossReward : CModel {
    public int guildBossRewardLevel { get; set; }

    public int levelUpRequirement { get; set; }

	public String name { get; set; }

	public String resourceCode { get; set; }
}
