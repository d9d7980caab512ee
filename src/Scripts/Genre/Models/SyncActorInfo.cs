
/// <summary>
/// Snapshot of another player's public profile: face, title, levels, PvP duel and ladder results,
/// region, channel, server, guild, last login time and online flag.
/// </summary>
[JsonFx.Json.JsonOptIn]
public class SyncActorInfo : IdName
{
	public SyncActorInfo() {}
	public int faceId { get; set; }
	public int titleId { get; set; }
	public int level { get; set; }
	public int mercenaryLevels { get; set; }
	public int pvpDualVictories { get; set; }
	public double pvpLadderScores { get; set; }
	public int pvpLadderSeasonId { get; set; }
	public string country { get; set; }
	public string locale { get; set; }
	public string channel { get; set; }
	public IdName server { get; set; }
	public GuildInfoVO guild { get; set; }
	public long lastLoginTime { get; set; }
	public bool online { get; set; }
}
