/// <summary>
/// Guild aggregates: member count and summed actor and mercenary levels.
/// </summary>
public class GuildMemberStatistic
{
	public GuildMemberStatistic()
	{
	}

	public int count { get; set; }

	public int totalActorLevel { get; set; }

	public int totalMercenaryLevel { get; set; }
}
