/*
 * A configuration row for boss display text: frame id, title, name, info, resource code and tips.
 */
using System;

public class BossInfo : CModel {
    public int bossFrameId { get; set; }

    public String bossTitle { get; set; }

	public String bossName { get; set; }

	public String bossInfo { get; set; }

	public String resourceCode { get; set; }

	public String tips { get; set; }
}
